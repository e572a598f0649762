/*
 * Moves a parent to the average world position of its direct children without moving the children
 * in the world.
 */
using UnityEngine;
using System.Linq;

public static class TransformExtensions
{
    public static void CenterOnChildred(this Transform aParent)
    {
        var children = aParent.Cast<Transform>().ToList();

        var center = Vector3.zero;
        foreach (var child in children)
        {
            center += child.position;
            // Detaching the children first keeps the parent's move from dragging them along.
            child.parent = null;
        }
        center /= children.Count;

        aParent.position = center;
        foreach (var child in children)
        {
            child.parent = aParent;
        }
    }
}
