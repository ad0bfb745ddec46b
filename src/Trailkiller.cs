/*
 * Drops a copy of trailSegmentPrefab at Spawner every spawnInterval seconds and destroys each copy
 * after trailSegmentLifetime seconds. When this object's trigger touches anything tagged
 * TrailSegment, it calls Die on the PlayerController on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Trailkiller : MonoBehaviour
{
    public GameObject trailSegmentPrefab;
    public Transform Spawner;
    public float trailSegmentLifetime = 180f;

    public float spawnInterval = 0.2f;
    private float lastSpawnTime;
    public Animator animator;

    private PlayerController playerController;
    List<GameObject> activeTrailSegments = new List<GameObject>();

    void Start()
    {
        playerController = GetComponent<PlayerController>();
    }

    void Update()
    {
        if (Time.time > lastSpawnTime + spawnInterval)
        {
            SpawnTrailSegment();
            lastSpawnTime = Time.time;

        }

        // Walks backwards so RemoveAt does not shift entries not yet visited. Segments destroyed
        // by their timer compare equal to null and are dropped here.
        for (int i = activeTrailSegments.Count - 1; i >= 0; i--)
        {
            if (activeTrailSegments[i] == null)
            {
                activeTrailSegments.RemoveAt(i);
            }
        }
    }

    void SpawnTrailSegment()
    {
        // Placed in world space with no rotation, unparented.
        GameObject segment = Instantiate(trailSegmentPrefab, Spawner.position, Quaternion.identity);
        Destroy(segment, trailSegmentLifetime);

        activeTrailSegments.Add(segment);


    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("TrailSegment"))
        {

            // Relies on a PlayerController being on this same object, fetched in Start.
            playerController.Die();
        }
    }
}
