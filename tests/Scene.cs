using UnityEngine;
using XboxCtrlrInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty scene, and builds its objects as a scene does.
/// </summary>
public abstract class Scene
{
    protected Scene()
    {
        PlayerLoop.Clear();
        XCI.SetAxis(XboxAxis.LeftStickX, 0);
        XCI.SetAxis(XboxAxis.LeftStickY, 0);
    }

    protected static T Add<T>(float x = 0, float y = 0, int layer = 0) where T : Component, new()
    {
        var Obj = new GameObject(typeof(T).Name);
        Obj.transform.position = new Vector3(x, y, 0);
        Obj.layer = layer;
        return Obj.GetComponent<T>() ?? Obj.AddComponent<T>();
    }

    protected static CircleCollider2D AddCircle(float x, float y, float radius, int layer)
    {
        var Col = Add<CircleCollider2D>(x, y, layer);
        Col.radius = radius;
        return Col;
    }
}
