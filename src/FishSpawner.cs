/*
 * Populates the scene once at start. For each configured entry it draws a count between the
 * entry's minimum and maximum, then instantiates that many copies of the prefab at random points
 * of the entry's zone, parented to the zone's transform.
 */
using System.Collections.Generic;
using UnityEngine;


public class FishSpawner : MonoBehaviour
{
    [System.Serializable]
    public class FishData
    {
        public GameObject fishPrefab; 
        public Collider2D spawnZone; 
        public int minFishCount = 1; 
        public int maxFishCount = 10; 
    }

    [SerializeField] public List<FishData> fishDataList; 

    private void Start()
    {
        
        foreach (var fishData in fishDataList)
        {
            // Integer Random.Range excludes its maximum, so the +1 makes maxFishCount reachable:
            // the defaults 1 and 10 give 1 to 10 fish.
            int fishCount = Random.Range(fishData.minFishCount, fishData.maxFishCount + 1);
            for (int i = 0; i < fishCount; i++)
            {
                SpawnFish(fishData);
            }
        }
    }

    private void SpawnFish(FishData fishData)
    {
        
        Vector3 spawnPosition = GetRandomPositionWithinBounds(fishData.spawnZone);

        
        Instantiate(fishData.fishPrefab, spawnPosition, Quaternion.identity, fishData.spawnZone.transform);
    }

    
    private Vector3 GetRandomPositionWithinBounds(Collider2D spawnZone)
    {
        // Samples the collider's axis-aligned bounds box, not the collider's own shape.
        Bounds bounds = spawnZone.bounds;
        float x = Random.Range(bounds.min.x, bounds.max.x);
        float y = Random.Range(bounds.min.y, bounds.max.y);
        float z = Random.Range(bounds.min.z, bounds.max.z);
        return new Vector3(x, y, z);
    }

}
