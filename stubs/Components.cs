// Stand-in of the Unity engine: physics, camera, sprites, animation, audio and the old and new GUI.
// It renders and plays nothing: each component keeps the state the game sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        internal abstract void Bounds(out Vector3 min, out Vector3 max);
    }

    // An axis-aligned box: center and size times the object's scale.
    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(center, s);
            var half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            min = c - half;
            max = c + half;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public sealed class Collision
    {
        internal Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct Ray
    {
        internal Vector3 origin, direction;
        /// <summary>
        /// Keeps the direction as given, unlike Unity, whose Ray normalizes it; Raycast measures
        /// distance in multiples of direction, so a non-unit direction scales maxDistance.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Mask -1 includes every layer, unlike Unity's default mask, which leaves out the
            // Ignore Raycast layer.
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);
        }

        // Hits the nearest box the ray enters within the distance, on the layers of the mask.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            foreach (var c in Engine.Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Bounds(out Vector3 min, out Vector3 max);
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) exit = float.NegativeInfinity; continue; }
                    float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (enter <= exit && enter >= 0 && enter <= best) { best = enter; hitInfo.collider = c; }
            }
            return hitInfo.collider != null;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2) { Engine.ignored.Add((collider1, collider2)); }
    }

    // Orthographic: the screen maps onto the world around the camera, orthographicSize world units
    // above and below its centre; rays point along +z.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                var g = Engine.objects.Find(o => o.tag == "MainCamera" && Engine.Live(o) && o.GetComponent<Camera>() != null);
                return g == null ? null : g.GetComponent<Camera>();
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            return new Ray(new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z), new Vector3(0, 0, 1));
        }
    }

    public class Texture : Object { }
    public sealed class Texture2D : Texture { }
    public sealed class Sprite : Object { }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public sealed class AnimationState
    {
        public float speed = 1;
    }

    public sealed class Animation : Behaviour
    {
        [NonSerialized] Dictionary<string, AnimationState> states;
        [NonSerialized] string playing;

        public AnimationState this[string name]
        {
            get
            {
                if (states == null) states = new Dictionary<string, AnimationState>();
                if (!states.ContainsKey(name)) states[name] = new AnimationState();
                return states[name];
            }
        }

        /// <summary>
        /// Always returns true and reports the name as playing until another Play; Unity returns
        /// false when no such clip exists and stops reporting it once the clip ends.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public bool IsPlaying(string name) { return playing == name; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop; in Unity it also turns false when a non-looping clip
        /// finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class GUIElement : Behaviour
    {
        public virtual bool HitTest(Vector3 screenPosition) { return false; }
    }

    // Its rectangle on the screen is its pixelInset, moved by its position in screen fractions.
    public sealed class GUITexture : GUIElement
    {
        public Rect pixelInset;
        public Texture texture;

        public override bool HitTest(Vector3 p)
        {
            float x = transform.position.x * Screen.width + pixelInset.x, y = transform.position.y * Screen.height + pixelInset.y;
            return p.x >= x && p.x < x + pixelInset.width && p.y >= y && p.y < y + pixelInset.height;
        }
    }

    public sealed class GUIText : GUIElement
    {
        public Vector2 pixelOffset;
        public int fontSize;
    }
}

namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text;
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
