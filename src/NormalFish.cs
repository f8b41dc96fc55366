using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Fish that roams random points in its parent's box and flees to a far point when the player comes
/// near.
/// </summary>
public class NormalFish : FishController
{

    private Transform fishPlace;
    /// <summary>
    /// The flee point is sought more than this far from the fish, taken from bounds scaled by 3.
    /// </summary>
    [SerializeField] private float runAwayDistance = 7.0f;
    [SerializeField] private float runAwayVelocity;
    [SerializeField] private float playerDetectionRadius = 8f;
    /// <summary>
    /// Fleeing stays on until the player is beyond this distance, which is larger than the
    /// detection radius, so the fish does not flip between states at one edge.
    /// </summary>
    [SerializeField] private float fleeStopDistance = 10f;

    [SerializeField] private float distanceToPlayer;
    [SerializeField] private float distance;

    private Vector2 waypoint;
    private BoxCollider2D col2D;

    private bool isFleeing;


    

    void Start()
    {
        // GetComponentInParent starts at this object, so this gives the direct parent, the spawn
        // zone set by FishSpawner.
        fishPlace = GetComponentInParent<Transform>().parent;

        col2D = fishPlace.GetComponent<BoxCollider2D>();

        waypoint = RandomPointInBounds(col2D.bounds, 1);
    }

    void Update()
    {      
       // This Update hides FishController's, so it flips the sprite itself.
       RotateSprite();

       // A new coroutine starts every frame, so many can wait at once, and each picks a new
       // roaming point when the path ends.
       StartCoroutine(GenerateWaypoints());
    }

    private void OnDrawGizmos()
    {

        Gizmos.color = Color.green;
        if (col2D == null)
        {
            return;
        }
        Gizmos.DrawWireCube(fishPlace.position, col2D.bounds.size);
    }

    private Vector2 RandomPointInBounds(Bounds bounds,float scale)
    {
        return new Vector2(
            Random.Range(bounds.min.x * scale, bounds.max.x * scale),
            Random.Range(bounds.min.y * scale, bounds.max.y * scale));
    }

    public IEnumerator GenerateWaypoints()
    {
        distanceToPlayer = Vector2.Distance(transform.position, player.position);

        

        if (distanceToPlayer <= playerDetectionRadius && !isFleeing)
        {
            isFleeing = true;

            distance = 0;

            aI.SearchPath();

            // The loop keeps sampling until a point is far enough, at most 100 times, as the
            // scaled bounds may hold no such point.
            for (int tries = 0; distance <= runAwayDistance && tries < 100; tries++)
            {
                waypoint = RandomPointInBounds(col2D.bounds, 3);

                distance = Vector2.Distance(transform.position, waypoint);

                aI.maxSpeed = runAwayVelocity;

                Debug.Log("MeCAGO");
            }

            

        }
        else if (distanceToPlayer > fleeStopDistance)
        {
            isFleeing = false;
            aI.maxSpeed = speed;
        }
        
        aI.destination = waypoint;

        // Waits until the path is computed and its end is reached before picking the next roaming
        // point.
        while(aI.pathPending || !aI.reachedEndOfPath)
        {
            yield return null;
        }



        waypoint = RandomPointInBounds(col2D.bounds, 1);



    }
}
