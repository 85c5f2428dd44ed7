/*
 * Extension methods that replace only the x of a transform's world or local position, keeping y
 * and z.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetPosX(this Transform transform, float x)
    {
        Vector3 pos = transform.position;
        transform.position = new Vector3(x, pos.y, pos.z);
    }

    public static void SetLocalPosX(this Transform transform, float x)
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(x, pos.y, pos.z);
    }
}
