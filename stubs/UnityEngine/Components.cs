// A stand-in for the Unity engine, the game's host, which is not rebuilt here: the values,
// components, input, preferences and physics that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    /// <summary>Holds the Euler angles it was made from; eulerAngles gives them between 0 and 360.</summary>
    public struct Quaternion
    {
        Vector3 euler;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { euler = new Vector3(x, y, z) };
        public Vector3 eulerAngles => new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
        public static float Round(float f) => (float)Math.Round(f);
    }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host sets the touches of each frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    /// <summary>The host sets the size.</summary>
    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>
        /// PlayerPrefs here live only in this dictionary for the run, so nothing is kept between
        /// runs, unlike Unity, which saves them on the device.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class HideInInspector : Attribute { }

    public class Sprite : Object { }

    public class Material
    {
        public Color color;
    }

    public class MeshRenderer : Behaviour
    {
        public Material material = new Material();
    }

    /// <summary>Taken as a sphere of radius 1 around its object, a bottle's size.</summary>
    public class MeshCollider : Behaviour { }

    public class Animator : Behaviour { }

    public class ParticleSystem : Component
    {
        public Color startColor;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// Play here only sets isPlaying and writes the object's name to the console; no clip is
        /// played. isPlaying is a field anyone can set, while in Unity it is read-only and reflects
        /// the actual playback.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("(sound) " + gameObject.name);
        }

        public void Stop() => isPlaying = false;
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition, sizeDelta;
    }

    public class Camera : Behaviour
    {
        /// <summary>At depth 0 every point of the view is the camera's position.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.localPosition;
    }

    public struct RaycastHit
    {
        public MeshCollider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object that the sphere meets along the ray.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float reach = (1 + radius) * (1 + radius), nearest = maxDistance;
            foreach (MeshCollider collider in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MeshCollider>())
            {
                Vector3 toCollider = collider.transform.localPosition - origin;
                float along = Vector3.Dot(toCollider, direction);
                if (collider.enabled && along >= 0 && along <= nearest && Vector3.Dot(toCollider, toCollider) - along * along <= reach)
                {
                    nearest = along;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void RemoveAllListeners() => listeners.Clear();
            public void Invoke() => listeners.ToList().ForEach(call => call());
        }
    }
}
