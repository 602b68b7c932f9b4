// Stand-in for the Unity engine's built-in components (renderers, particles, animator, audio, camera, 2D physics).
// They hold their values; nothing is drawn, heard, simulated or collided by itself (an audio source with Play On Awake
// starts its clip when enabled and active, as in Unity).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }
        public int sortingOrder;
        public Material material = new Material() { name = "Default" };
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> points = new List<Vector3>();
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get => points.Count; set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); } }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        /// <summary>
        /// SetPositions here also resizes the line to the array's length, while Unity's keeps
        /// positionCount as it was and expects it to be set first.
        /// </summary>
        public void SetPositions(Vector3[] positions) { positionCount = positions.Length; for (int i = 0; i < positions.Length; i++) points[i] = positions[i]; }
        public Vector3 GetPosition(int index) => points[index];
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        /// <summary>
        /// Clear does nothing here, since no trail points are kept; Unity's removes every point of
        /// the trail.
        /// </summary>
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startRotation;
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public bool loop = true;
        [SerializeField] bool playing = true;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Play(bool withChildren) => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren) => playing = false;
        public void Pause() => playing = false;
        public void Clear() { }
        /// <summary>
        /// Simulate neither advances nor restarts anything here; in Unity it fast-forwards the
        /// particles by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set, in order (the stand-in plays no animation).</summary>
        public readonly List<string> Triggers = new List<string>();
        public float speed = 1f;
        public void SetTrigger(string name) => Triggers.Add(name);
        /// <summary>
        /// The value is dropped here, so no integer parameter can be read back; Unity's Animator
        /// stores it.
        /// </summary>
        public void SetInteger(string name, int value) { }
        public void Play(string stateName) => Triggers.Add(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Triggers.Add(stateName);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float time;
        [SerializeField] bool playing;
        public bool isPlaying => playing;
        /// <summary>Every clip this source was asked to play (nothing is heard).</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();
        public void Play() { playing = true; Played.Add(clip); }
        /// <summary>
        /// The delay is ignored and the clip starts at once; Unity waits that many samples first.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void PlayOneShot(AudioClip c) => Played.Add(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => Played.Add(c);
        // Play On Awake: enabled and active with a clip, the source plays; disabled or deactivated, it stops
        internal void Enabled(bool on) { if (!on) playing = false; else if (playOnAwake && clip != null) Play(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float depth;
        public RenderTexture targetTexture;
        public float aspect => (float)Screen.width / Screen.height;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The camera tagged MainCamera; a blank one where the scene has none.</summary>
        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                // Where no object is tagged MainCamera, one named "Main Camera" is tagged and
                // used; Unity looks only at the tag and gives null.
                if (go == null) { go = GameObject.Find("Main Camera"); if (go == null) return null; go.tag = "MainCamera"; }
                return go.GetComponent<Camera>();
            }
        }

        // orthographic: orthographicSize world units are half the screen height
        float UnitsPerPixel => orthographicSize * 2f / Screen.height;
        /// <summary>
        /// Every camera is taken as an unrotated orthographic view that fills the screen; Unity's
        /// conversion also takes in rotation, the viewport rect and perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }

    // ---- 2D physics: values only ----
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float drag;
        public float mass = 1f;
        public bool isKinematic;
        public bool simulated = true;
        public RigidbodyType2D bodyType { get => isKinematic ? RigidbodyType2D.Kinematic : staticBody ? RigidbodyType2D.Static : RigidbodyType2D.Dynamic; set { isKinematic = value == RigidbodyType2D.Kinematic; staticBody = value == RigidbodyType2D.Static; } }
        [SerializeField] bool staticBody;
        [SerializeField] bool sleeping;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        /// <summary>
        /// Velocity changes at once, as there is no physics step; Unity applies the force in its
        /// next step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) { if (!isKinematic && !staticBody) velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass; }
        /// <summary>
        /// Torque is divided by mass here; Unity divides by the body's rotational inertia.
        /// </summary>
        public void AddTorque(float torque) { if (!isKinematic && !staticBody) angularVelocity += torque * Time.fixedDeltaTime / mass; }
        public void WakeUp() => sleeping = false;
        public void Sleep() => sleeping = true;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public bool OverlapPoint(Vector2 point) => Physics2D.Contains(this, point);
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class PolygonCollider2D : Collider2D { }
    public class EdgeCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; }
    public class Collider : Behaviour { public bool isTrigger; }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Vector3 center; }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        /// <summary>Stand-in's own: the collision that the engine would report, with `other` as the collider hit.</summary>
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
        public Collision2D(Collider2D other)
        {
            collider = other;
            if (other != null) contacts = new[] { new ContactPoint2D { point = other.transform.position } };
        }
        public Collision2D() { }
    }

    public struct ContactPoint2D { public Vector2 point; }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); } else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static bool Contains(Collider2D c, Vector2 p)
        {
            var t = c.transform; var s = t.lossyScale; var center = (Vector2)t.position + c.offset;
            // Polygon, edge and any other collider never contain a point here, and boxes ignore
            // rotation; Unity tests each shape as placed.
            if (c is CircleCollider2D cc) return (p - center).magnitude <= cc.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            if (c is BoxCollider2D bc) return Math.Abs(p.x - center.x) <= bc.size.x * Math.Abs(s.x) / 2 && Math.Abs(p.y - center.y) <= bc.size.y * Math.Abs(s.y) / 2;
            return false;
        }

        /// <summary>Colliders (enabled, on active objects) whose area holds the origin: a ray of length zero, as taps are cast here.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && Contains(c, origin))
                .Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        }
        public static Collider2D OverlapPoint(Vector2 point) => Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && Contains(c, point));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); set { anchoredPosition = value; localPosition.z = value.z; } }
        public Vector2 sizeDelta;
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
    }
}
