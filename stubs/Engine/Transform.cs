// Stand-in for Unity's engine (not the real UnityEngine): Transform, the place of an object in the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Only Self is defined here; Unity's Space also has World.
/// </summary>
public enum Space
{
    Self,
}

// Local values are relative to the parent; world values go through the parent chain.
public partial class Transform : Component, IEnumerable
{
    private Quaternion localRot = Quaternion.identity;
    private Transform parentTransform;
    internal readonly List<Transform> children = new();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
        set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
        set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value.Normalized();
    }

    // The product of the local scales up the chain.
    public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
    public Transform parent { get => parentTransform; set => SetParent(value); }
    public Transform root => parentTransform == null ? this : parentTransform.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => index >= 0 && index < children.Count ? children[index] : throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");

    // Over a copy, so children may be moved or destroyed meanwhile.
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    // Under an active parent the object wakes; under an inactive one its coroutines stop.
    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        SetParentRaw(parent, worldPositionStays);
        gameObject.Refresh();
    }

    internal void SetParentRaw(Transform parent, bool worldPositionStays)
    {
        if (parent == null)
        {
            parent = null;
        }
        if (ReferenceEquals(parent, parentTransform))
        {
            return;
        }
        for (Transform t = parent; t != null; t = t.parentTransform)
        {
            if (ReferenceEquals(t, this))
            {
                Debug.LogError("Cannot make '" + name + "' a child of itself.");
                return;
            }
        }
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        Vector3 worldScale = lossyScale;
        parentTransform?.children.Remove(this);
        parentTransform = parent;
        if (parent != null)
        {
            parent.children.Add(this);
            if (parent.gameObject.IsTemplate)
            {
                gameObject.Tree().ForEach(g => g.IsTemplate = true);
            }
        }
        if (worldPositionStays)
        {
            position = worldPosition;
            rotation = worldRotation;
            localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
        }
    }

    /// <summary>
    /// relativeTo is ignored in this stub, so the turn is always about the local axes, while Unity
    /// turns about the world axes when given Space.World.
    /// </summary>
    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => localRotation = localRot * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    /// <summary>
    /// relativeTo is dropped here as well, so this overload also turns about the local axes only.
    /// </summary>
    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle));
    public void Translate(float x, float y, float z) => position += TransformDirection(new Vector3(x, y, z));

    // Turns forward toward the target, up as near world up as it can.
    public void LookAt(Transform target)
    {
        Vector3 direction = target.position - position;
        if (direction.sqrMagnitude > 1e-12f)
        {
            rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

    // From this transform's local space to world space.
    public Vector3 TransformPoint(Vector3 point)
    {
        Vector3 inParent = localRot * Vector3.Scale(localScale, point) + localPosition;
        return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
    }

    /// <summary>
    /// Private in this stub, while Unity's Transform offers InverseTransformPoint as a public
    /// method.
    /// </summary>
    private Vector3 InverseTransformPoint(Vector3 point)
    {
        Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
        return Divide(Quaternion.Inverse(localRot) * (inParent - localPosition), localScale);
    }

    private static Vector3 Divide(Vector3 a, Vector3 b) => new(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
}
