/*
 * Controls the player's swimming and dash-catch. Input System callbacks store the move vector and
 * drive the shoot stages. FixedUpdate turns the move vector into acceleration unless a charge or
 * dash is in progress, and Update steers rotation, runs the dash cooldown and grows the charge.
 * Releasing a charge applies an impulse along the facing and opens a short window in which a Fish
 * trigger is counted against the quest slots in GameManager and Mission; an Enemy trigger loses
 * the game.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

public class PlayerMovement : MonoBehaviour
{

    [SerializeField] private Vector2 movementInput;
    private float movementMagnitude;

    
    [SerializeField] private float playerVelocity;
    [SerializeField] private float playerRotationVelocity;
    

    private Vector2 lookDir;
    private float angle;
    private float targetAngle;

    private Quaternion targetRotation;
    private Quaternion currentQuaternion;

    /// <summary>
    /// Cooldown after a dash. The counter is set to this value on release and counts down in scaled
    /// time until canAttack returns.
    /// </summary>
    [SerializeField] private float unCoyoteTime = 0.3f; 
    [SerializeField] private float unCoyoteTimerCounter;

    /// <summary>
    /// Dash impulse strength: it starts at 5, grows while charging and is reset to 5 on release.
    /// </summary>
    [SerializeField] private float impulseShoot = 5;
    [SerializeField] private bool canAttack = true;
    /// <summary>
    /// Shoot stage: 0 is idle, 1 pressed, 2 charging. OnShoot only advances from the matching
    /// stage.
    /// </summary>
    public int attackCounter;
    [SerializeField] private GameObject attackDirection;
    private Vector2 mousePos; 

    public CinemachineVirtualCamera cM_vC;

    /// <summary>
    /// True from the start of a charge until 0.6 s after release; while it is set, FixedUpdate
    /// skips input acceleration.
    /// </summary>
    [SerializeField] private bool moving;
    [SerializeField] private bool chargingAttack;
    /// <summary>
    /// Catch window, set when the impulse fires and cleared after 0.6 s or by a trigger contact.
    /// </summary>
    [SerializeField] private bool canCatch;

    public float slowMotionTimeScale;

    private float startTimeScale;
    private float startFixedDeltaTime;


    public ParticleSystem bubblesParticles;
    public ParticleSystem bubblesParticlesImpulse;
    public ParticleSystem catchParticles;

    private Animator anim;

    private Rigidbody2D rB;



    void Start()
    {

        // Captured before any slow motion so that StopSlowMotion can restore them.
        startTimeScale = Time.timeScale;
        startFixedDeltaTime = Time.fixedDeltaTime;

        rB = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();

        attackDirection.SetActive(false);
       
    }

    void Update()
    {
        UnCoyoteTimer();
        RotateInDirection();

        if (chargingAttack)
        {
            // A new coroutine starts on each charging frame; AttackEffect describes how their
            // growth adds up.
            StartCoroutine(AttackEffect());
        }
    }

    private void FixedUpdate()
    {
        if (moving) { return; }

        Movement();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (canCatch && collision.tag == "Fish")
        {

            Debug.Log("pezon");
            Instantiate(catchParticles, collision.transform.position, Quaternion.identity, this.transform);

            FishController fC = collision.GetComponent<FishController>();



            if (fC != null)
            {
                // Slots are tried in order 0, 1, 2 and the first matching fish type wins. Reaching
                // slot 2 indexes questTypes[2], so the list needs three entries.
                if (fC.fish == Mission.instance.questTypes[0].fishtypes)
                {
                    // A full slot clamps the count to its target and returns without destroying or
                    // counting the fish.
                    if (GameManager.instance.items[0] >= GameManager.instance.questItemsGet[0])
                    {
                        GameManager.instance.items[0] = GameManager.instance.questItemsGet[0];
                        Debug.Log("fuera1");
                        return;
                    }
                    GameManager.instance.items[0]++;
                    Mission.instance.remainingFish--;
                    Mission.instance.questTypes[0].text.text = GameManager.instance.items[0].ToString();
                    Destroy(collision.gameObject);
                }
                else if (fC.fish == Mission.instance.questTypes[1].fishtypes)
                {
                    if (GameManager.instance.items[1] >= GameManager.instance.questItemsGet[1])
                    {
                        GameManager.instance.items[1] = GameManager.instance.questItemsGet[1];
                        Debug.Log("fuera2");
                        return;
                    }

                    GameManager.instance.items[1]++;
                    Mission.instance.remainingFish--;
                    Mission.instance.questTypes[1].text.text = GameManager.instance.items[1].ToString();

                    Destroy(collision.gameObject);
                }
                else if (fC.fish == Mission.instance.questTypes[2].fishtypes)
                {
                    if (GameManager.instance.items[2] >= GameManager.instance.questItemsGet[2])
                    {
                        GameManager.instance.items[2] = GameManager.instance.questItemsGet[2];
                        Debug.Log("fuera3");
                        return;
                    }

                    GameManager.instance.items[2]++;
                    Mission.instance.remainingFish--;
                    Mission.instance.questTypes[2].text.text = GameManager.instance.items[2].ToString();

                    Destroy(collision.gameObject);
                }
            }


        }
        // Every contact that doesn't hit a full slot ends the catch window, so each dash counts at
        // most one fish.
        canCatch = false;

        if (collision.tag == "Enemy")
        {
            Debug.Log("meurte");
            GameManager.instance.Loose();
        }

    }
    public void OnMoveInput(InputAction.CallbackContext context)
    {
        // On release the action reports zero, which stops acceleration and movement-driven
        // turning.
        movementInput = context.ReadValue<Vector2>();

    }

    public void OnShoot(InputAction.CallbackContext context)
    {
        if (canAttack)
        {
            // The shoot action advances in stages: started begins the charge with slow motion and
            // zoom, performed starts growing the charge, and canceled releases the dash.
            // attackCounter enforces this order. No charge starts while a menu has stopped time.
            if (context.started && attackCounter == 0 && Time.timeScale > 0)
            {
                anim.SetBool("ImpulseCharge", true);
                StartSlowMotion();
                attackCounter = 1;
                attackDirection.SetActive(true);
                attackDirection.transform.localScale = new Vector3(0, 0, 0);
                moving = true;
                cM_vC.m_Lens.OrthographicSize = 5;

            }
            else if (context.performed && attackCounter == 1)
            {
                attackCounter = 2;
                chargingAttack = true;
            }
            else if (context.canceled && attackCounter == 2)
            {
                // The integer range excludes 8, so one of clips 4 to 7 plays.
                SoundsManager.instance.audioSource.PlayOneShot(SoundsManager.instance.audios[Random.Range(4, 8)]);
                bubblesParticlesImpulse.Play();
                bubblesParticles.Play();
                chargingAttack = false;

                anim.SetBool("ImpulseCharge", false);

                anim.SetBool("Impulse", true);


                // The coroutine applies the impulse before its first yield, so the force lands
                // before StopSlowMotion runs below.
                StartCoroutine(AfterImpulse());

                cM_vC.m_Lens.OrthographicSize = 8;

                attackDirection.SetActive(false);
                canAttack = false;
                // Starts the cooldown; UnCoyoteTimer restores canAttack once it runs out.
                unCoyoteTimerCounter = unCoyoteTime;
                attackCounter = 0;
                impulseShoot = 5;
                StopSlowMotion();
            }



        }
    }


    public void Movement()
    {

        // Accelerates each physics step: with input (1, 0), playerVelocity 10 and a 0.02 s step,
        // velocity.x grows by 0.2 per step.
        rB.velocity += movementInput * playerVelocity * Time.fixedDeltaTime;

        // The larger axis drives the blend, so input (0.6, -0.8) gives 0.8.
        movementMagnitude = Mathf.Max(Mathf.Abs(movementInput.x), Mathf.Abs(movementInput.y));

        anim.SetFloat("Blend", movementMagnitude);

        if(anim.GetFloat("Blend") <= 0)
        {
            bubblesParticles.gameObject.SetActive(false);
        }
        else
        {
            bubblesParticles.gameObject.SetActive(true);
        }

        // Runs only when not dashing, so the impulse bubbles stop as soon as normal movement
        // resumes.
        bubblesParticlesImpulse.Stop();
    }


    public void RotateInDirection()
    {
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // While charging, the player turns toward the mouse using the raw factor per frame;
        // otherwise it turns toward the move input with the factor scaled by frame time.
        if (chargingAttack)
        {
            lookDir = mousePos - rB.position;

            angle = Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg;
            targetRotation = Quaternion.AngleAxis(angle, Vector3.forward);

            currentQuaternion = Quaternion.Slerp(transform.rotation, targetRotation, playerRotationVelocity);

            rB.rotation = currentQuaternion.eulerAngles.z;


        }
        else if (movementInput != Vector2.zero)
        {
            targetAngle = Mathf.Atan2(movementInput.y, movementInput.x) * Mathf.Rad2Deg;
            targetRotation = Quaternion.AngleAxis(targetAngle, Vector3.forward);

            currentQuaternion = Quaternion.Slerp(transform.rotation, targetRotation, playerRotationVelocity * Time.deltaTime);

            rB.rotation = currentQuaternion.eulerAngles.z;




        }

        // localRotation.z is sin(θ/2) of the quaternion: about 0.65 at 81° and 1 for a 180°
        // AngleAxis. Past that point the flipped y scale keeps the sprite upright while facing
        // left.
        if (transform.localRotation.z > 0.65f)
        {
            transform.localScale = new Vector3(1, -1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void UnCoyoteTimer()
    {
        // A counter at or below zero re-enables attacks, and it only counts down while attacks are
        // disabled. With unCoyoteTime at 0.3, the next charge is possible 0.3 scaled seconds after
        // release.
        if (unCoyoteTimerCounter <= 0f)
        {
            canAttack = true;
        }
        else if (!canAttack)
        {
            unCoyoteTimerCounter -= Time.deltaTime;
        }

        
    }

    public void StartSlowMotion()
    {
        Time.timeScale = slowMotionTimeScale;
        // Scaling fixedDeltaTime keeps physics steps as frequent in real time: a scale of 0.2 with
        // a 0.02 s step gives 0.004.
        Time.fixedDeltaTime = startFixedDeltaTime * slowMotionTimeScale;
    }
    public void StopSlowMotion()
    {
        // A release behind an open menu leaves time stopped; the menu restarts it.
        if (Time.timeScale > 0) { Time.timeScale = startTimeScale; }
        Time.fixedDeltaTime = startFixedDeltaTime;
    }

    /// <summary>
    /// Started every frame while charging, so each finishes 0.1 s later and adds its growth while the
    /// charge lasts, by the frame's time (0.04 zoom at 60 fps and 0.2 scale), whatever the frame rate.
    /// Growth stops once the zoom passes 8, from 5.
    /// </summary>
    public IEnumerator AttackEffect()
    {

        yield return new WaitForSeconds(0.1f);
        if (chargingAttack && cM_vC.m_Lens.OrthographicSize <= 8)
        {
            cM_vC.m_Lens.OrthographicSize = cM_vC.m_Lens.OrthographicSize + 12 * Time.deltaTime;
            impulseShoot = impulseShoot + 90 * Time.deltaTime;

            attackDirection.transform.localScale = attackDirection.transform.localScale + new Vector3(6 * Time.deltaTime, 0, 0);
        }


    }

    public IEnumerator AfterImpulse()
    {
        // Pushes along the facing set by RotateInDirection, with the strength built up in
        // impulseShoot.
        rB.AddForce(this.transform.right * impulseShoot, ForceMode2D.Impulse);
        canCatch = true;
        yield return new WaitForSeconds(0.6f);
        moving = false;
        canCatch = false;
        anim.SetBool("Impulse", false);
    }






}
