using UnityEngine;

/// <summary>
/// Extension methods for transforms.
/// </summary>
public static class Transforms
{
    /// <summary>
    /// Removes all game objects attached to the children of this transform.
    /// </summary>
    /// <param name="t">The transform to be processed.</param>
    /// <param name="destroyImmediately">If this value is true, the children will be destroyed immediately. Otherwise the children are destroyed at the end of the frame or update().</param>
    public static void DestroyChildren(this Transform t, bool destroyImmediately = false)
    {
        for (int i = t.childCount - 1; i >= 0; i--)   //from the last, so an immediate destroy skips none
        {
            Transform child = t.GetChild(i);
            if(destroyImmediately)
            {
                MonoBehaviour.DestroyImmediate(child.gameObject);
            }
            else
            {
                MonoBehaviour.Destroy(child.gameObject);
            }
        }
    }
}
