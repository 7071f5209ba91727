// Stand-in for the Unity engine, which is not on these machines: only what the game's scripts call,
// plus the player loop that the host (a test or the example) runs in place of the editor. No
// rendering, audio or physics engine: lines keep their points, colliders are circles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything in a scene; false as a bool once destroyed.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool m_Destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            return (original as GameObject).Clone() as T;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.m_ToDestroy.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return PlayerLoop.m_Objects.Where(Obj => Obj.activeSelf).SelectMany(Obj => Obj.m_Components.OfType<T>()).ToArray();
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.m_Destroyed;
        }
    }

    /// <summary>
    /// An object of the scene and its components, the first of which is its Transform.
    /// </summary>
    public class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        public Transform transform;
        public int layer;
        bool m_Active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.m_Objects.Add(this);
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public void SetActive(bool value)
        {
            m_Active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var Comp = new T();
            Comp.gameObject = this;
            m_Components.Add(Comp);
            Comp.Call("Awake");
            return Comp;
        }

        /// <summary>
        /// Copies as Unity copies by what it serializes: a behaviour takes the public fields, and a
        /// reference into the original points to the clone's own part.
        /// </summary>
        internal GameObject Clone()
        {
            var Copy = new GameObject(name + "(Clone)");
            Copy.layer = layer;
            Copy.m_Active = m_Active;
            Copy.m_Components = m_Components.Select(Comp => Comp.CopyFor(Copy)).ToList();
            Copy.transform = (Transform)Copy.m_Components[0];
            foreach (var Comp in Copy.m_Components.OfType<MonoBehaviour>())
            {
                foreach (var Field in Comp.GetType().GetFields())
                {
                    var Value = Field.GetValue(Comp);
                    if (Value == this)
                    {
                        Field.SetValue(Comp, Copy);
                    }
                    else if (Value is Component Part && Part.gameObject == this)
                    {
                        Field.SetValue(Comp, Copy.m_Components[m_Components.IndexOf(Part)]);
                    }
                }
            }
            foreach (var Comp in Copy.m_Components)
            {
                Comp.Call("Awake");
            }
            return Copy;
        }
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CopyFor(GameObject owner)
        {
            var Copy = (Component)MemberwiseClone();
            Copy.gameObject = owner;
            return Copy;
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// A component that can be switched off.
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A script: Awake, Start and Update are found by name and called by the player loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_StartDone;

        /// <summary>
        /// Runs to the first yield now; the rest resumes at the end of each frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                PlayerLoop.m_Coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            }
        }

        internal override Component CopyFor(GameObject owner)
        {
            var Copy = (MonoBehaviour)Activator.CreateInstance(GetType());
            foreach (var Field in GetType().GetFields())
            {
                Field.SetValue(Copy, Field.GetValue(this));
            }
            Copy.gameObject = owner;
            return Copy;
        }
    }

    /// <summary>
    /// Runs the frames, as the engine does: the host calls RunFrame once a frame.
    /// </summary>
    public static class PlayerLoop
    {
        internal static List<GameObject> m_Objects = new List<GameObject>();
        internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> m_Coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static HashSet<Object> m_ToDestroy = new HashSet<Object>();

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            Input.NextFrame();
            var Behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(Comp => Comp.enabled).ToList();
            foreach (var Comp in Behaviours.Where(Comp => !Comp.m_StartDone))
            {
                Comp.m_StartDone = true;
                Comp.Call("Start");
            }
            foreach (var Body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                Vector3 Pos = Body.transform.position;
                Pos.x += Body.velocity.x * deltaTime;
                Pos.y += Body.velocity.y * deltaTime;
                Body.transform.position = Pos;
            }
            foreach (var Comp in Behaviours.Where(Comp => Comp.gameObject.activeSelf))
            {
                Comp.Call("Update");
            }
            foreach (var Routine in m_Coroutines.ToList())
            {
                if (Routine.Key.gameObject.m_Destroyed || !Routine.Value.MoveNext())
                {
                    m_Coroutines.Remove(Routine);
                }
            }
            foreach (var Obj in m_ToDestroy)
            {
                Obj.m_Destroyed = true;
                if (Obj is GameObject Target)
                {
                    Target.m_Components.ForEach(Comp => Comp.m_Destroyed = true);
                    m_Objects.Remove(Target);
                }
            }
            m_ToDestroy.Clear();
        }

        /// <summary>
        /// Empties the scene and releases the keys.
        /// </summary>
        public static void Clear()
        {
            m_Objects.Clear();
            m_Coroutines.Clear();
            m_ToDestroy.Clear();
            Input.m_Held.Clear();
            Input.NextFrame();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2})";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        LeftArrow, RightArrow, UpArrow, DownArrow, Q, A, D, Z, W, S, F12
    }

    /// <summary>
    /// Keys as the host holds them; a key is down in the first frame it is held.
    /// </summary>
    public static class Input
    {
        internal static HashSet<KeyCode> m_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> m_HeldBefore = new HashSet<KeyCode>();
        static HashSet<KeyCode> m_Down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return m_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return m_Down.Contains(key);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                m_Held.Add(key);
            }
            else
            {
                m_Held.Remove(key);
            }
        }

        internal static void NextFrame()
        {
            m_Down = new HashSet<KeyCode>(m_Held.Except(m_HeldBefore));
            m_HeldBefore = new HashSet<KeyCode>(m_Held);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>
    /// Keeps the parameters it is given; a trigger reads back as a set bool.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            m_Bools[name] = true;
        }

        public bool GetBool(string name)
        {
            return m_Bools.GetValueOrDefault(name);
        }
    }

    public class Material
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_Colors.GetValueOrDefault(name);
        }
    }

    /// <summary>
    /// A polyline: it keeps its points, and draws nothing.
    /// </summary>
    public class LineRenderer : Component
    {
        List<Vector3> m_Points = new List<Vector3>();
        public Material material = new Material();
        public float widthMultiplier = 1f;
        public bool enabled = true;

        public int numPositions
        {
            get { return m_Points.Count; }
            set
            {
                m_Points.RemoveRange(Math.Min(value, m_Points.Count), Math.Max(m_Points.Count - value, 0));
                m_Points.AddRange(new Vector3[Math.Max(value - m_Points.Count, 0)]);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Points[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Points[index];
        }

        internal override Component CopyFor(GameObject owner)
        {
            var Copy = (LineRenderer)base.CopyFor(owner);
            Copy.m_Points = new List<Vector3>(m_Points);
            return Copy;
        }
    }

    public class Collider2D : Component
    {
    }

    /// <summary>
    /// A circle centred on its transform.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// The colliders of active objects on a layer of the mask whose circle meets the given one.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            return Object.FindObjectsOfType<CircleCollider2D>().Where(Col => (layerMask & (1 << Col.gameObject.layer)) != 0
                && Math.Pow(Col.transform.position.x - point.x, 2) + Math.Pow(Col.transform.position.y - point.y, 2) <= Math.Pow(Col.radius + radius, 2)).ToArray();
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// The layer's number in ProjectSettings/TagManager.asset, copied beside the assemblies, or
        /// -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            var Lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"));
            var Layers = Lines.SkipWhile(Line => Line.Trim() != "layers:").Skip(1).TakeWhile(Line => Line.Trim().StartsWith("-"));
            return Layers.Select(Line => Line.Trim().TrimStart('-').Trim()).ToList().IndexOf(layerName);
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Application
    {
        /// <summary>
        /// There is no renderer: writes an empty file of that name in the current folder.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new byte[0]);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
