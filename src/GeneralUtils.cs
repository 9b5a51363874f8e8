/*
 * Helpers for transform hierarchies and mesh size. Traversal visits a transform and then all its
 * descendants, depth-first, parent before children. Each CalculateMaxDistance overload finds the
 * largest distance between any two vertices of a shared mesh by comparing every pair.
 */
using System;
using UnityEngine;

public class GeneralUtils
{
    public static void Traversal(Transform root, Action<Transform> action)
    {
        // A null action is skipped, but recursion still walks every child.
        if (action != null)
        {
            action(root);
        }

        for (int i = 0; i < root.childCount; i++)
        {
            Traversal(root.GetChild(i), action);
        }
    }

    public static float CalculateMaxDistance(MeshFilter meshFilter)
    {
        float maxDistance = 0f;
        // Reads the shared mesh's vertices, so no mesh instance is made for this filter.
        Vector3[] vs = meshFilter.sharedMesh.vertices;
        // This checks all n*(n-1) ordered pairs, so each pair is measured twice and cost grows
        // with the square of the vertex count. A mesh with fewer than two vertices returns 0.
        for (int i = 0; i < vs.Length; i++)
        {
            var v = vs[i];
            for (int j = 0; j < vs.Length; j++)
            {
                if (i != j)
                {
                    var v1 = vs[j];
                    var distance = (v - v1).magnitude;
                    if (maxDistance < distance)
                    {
                        maxDistance = distance;
                    }
                }
            }
        }

        return maxDistance;
    }
    
    public static float CalculateMaxDistance(SkinnedMeshRenderer meshRenderer)
    {
        float maxDistance = 0f;
        // Same pairwise search as the MeshFilter overload, on the vertices stored in the
        // renderer's shared mesh.
        Vector3[] vs = meshRenderer.sharedMesh.vertices;
        for (int i = 0; i < vs.Length; i++)
        {
            var v = vs[i];
            for (int j = 0; j < vs.Length; j++)
            {
                if (i != j)
                {
                    var v1 = vs[j];
                    var distance = (v - v1).magnitude;
                    if (maxDistance < distance)
                    {
                        maxDistance = distance;
                    }
                }
            }
        }

        return maxDistance;
    }
}
