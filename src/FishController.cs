/*
 * Drives a fish along an A* path. Awake caches the AIPath on this object and the player's
 * transform, and Start then copies speed into the path follower's max speed. Every frame it
 * records the vector to the player and mirrors the sprite toward the path's horizontal heading.
 */
using Pathfinding;
using TMPro;
using UnityEngine;

public class FishController : MonoBehaviour
{
    [SerializeField] protected float speed;

    public fishType fish;

    protected Transform player;
    protected AIPath aI;
    private Vector3 direction;

    private PlayerMovement playerMovement;



    void Awake()
    {
        aI = GetComponent<AIPath>();
        playerMovement = FindObjectOfType<PlayerMovement>();
        player = playerMovement.transform;
    }

    private void Start()
    {
        aI.maxSpeed = speed;

    }

    void Update()
    {
        CalculateDirectionOfPlayer();
        RotateSprite();

    }

    private void OnDrawGizmos()
    {

        if (player == null)
        {
            return;
        }
        Gizmos.color = Color.red;
        Vector3 dirToPlayer = (player.position - transform.position).normalized;
        Gizmos.DrawLine(transform.position, transform.position + dirToPlayer);
    }

    public void CalculateDirectionOfPlayer()
    {
        direction = player.position - transform.position;
    }

    public void RotateSprite()
    {

        // The 0.01 dead zone keeps the last facing while horizontal velocity is near zero. A
        // desiredVelocity.x of -2 gives scale (-1, 1, 1), which overwrites any other scale.
        if (Mathf.Abs(aI.desiredVelocity.x) > 0.01f)
        {
            transform.localScale = new Vector3(Mathf.Sign(aI.desiredVelocity.x), 1, 1);
        }
    }
}
