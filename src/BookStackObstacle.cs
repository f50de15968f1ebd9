/*
 * Obstacle made of a random stack of book prefabs. Its footprint is a fixed width and depth rather
 * than a size read from a collider.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BookStackObstacle : Obstacle
{
    public int MinHeight = 4;
    public int MaxHeight = 8;

    public List<Obstacle> BookObstaclePrefabs = new List<Obstacle>();

    public override List<Obstacle> Instantiate(Transform parent, Vector3 position)
    {
        // Random.Range with integers excludes the upper bound, so the +1 makes MaxHeight
        // reachable; the defaults give 4 to 8 books.
        int height = UnityEngine.Random.Range(MinHeight, MaxHeight + 1);

        List<Obstacle> result = new List<Obstacle>();

        float currentHeight = 0;
        for (int index = 0; index < height; index++)
        {
            // BookObstaclePrefabs must not be empty.
            int prefabIndex = UnityEngine.Random.Range(0, BookObstaclePrefabs.Count);

            Vector3 pos = position + new Vector3(0, currentHeight, 0);
            GameObject o = (GameObject)Instantiate(BookObstaclePrefabs[prefabIndex].gameObject, pos, Quaternion.identity);
            o.transform.parent = parent;

            Obstacle obstacle = o.GetComponent<Obstacle>();
            // Each book sits on the one below. For example, books 0.1 tall land at heights 0, 0.1
            // and 0.2.
            currentHeight += obstacle.Collider.bounds.extents.y * 2;

            result.Add(obstacle);
        }

        return result;
    }

    /// <summary>
    /// A fixed 0.5-wide footprint centered on the stack, not derived from the books.
    /// </summary>
    public override float GetExtentLeft()
    {
        return -0.25f;
    }

    public override float GetExtentRight()
    {
        return 0.25f;
    }

    public override float GetDepth()
    {
        return 0.5f;
    }
}
