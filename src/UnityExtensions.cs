/*
 * Appends the instance ID to the object's name, so "Cat" with ID 42 becomes "Cat42".
 */
using UnityEngine;

public static class UnityExtensions
{
    public static void ReNameWithID(this UnityEngine.Object obj)
    {
        obj.name = string.Format("{0}{1}", obj.name, obj.GetInstanceID());
    }
}
