// Stand-in for the Unity engine's built-in components and services that hold state the game's
// scripts read back: renderers and materials, camera, light, audio (no sound), colliders,
// Rigidbody, CharacterController over a flat ground, Terrain, Canvas and UI images, Screen,
// Application, Debug, coroutine yield types and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Color color = Color.white;

        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0;
        public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
        public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 v) ? v : new Vector2(0, 0);
        public override string ToString() => "color " + color + ", floats " + string.Join(" ", floats) + ", offsets " + string.Join(" ", offsets);
    }

    public class Renderer : Component
    {
        Material ownMaterial;
        public bool enabled { get; set; } = true;
        public Material material
        {
            get => ownMaterial ?? (ownMaterial = new Material { name = name + " (Instance)" });
            set => ownMaterial = value;
        }
        // Seen by an enabled camera: within its far plane and its field of view.
        public bool isVisible => enabled && gameObject.activeInHierarchy &&
            Engine.LiveObjects().SelectMany(g => g.components).OfType<Camera>().Any(c => c.Sees(transform.position));

        internal override Component CloneFor(GameObject owner)
        {
            var r = (Renderer)base.CloneFor(owner);
            r.ownMaterial = null;
            return r;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float farClipPlane = 1000;

        internal bool Sees(Vector3 point)
        {
            Vector3 to = point - transform.position;
            double halfWidth = Math.Atan(Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * Screen.width / Screen.height) * Mathf.Rad2Deg;
            return isActiveAndEnabled && to.magnitude <= farClipPlane && Vector3.Angle(transform.forward, to) <= halfWidth;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool ignoreListenerVolume;
        bool playing;
        AudioClip lastOneShot;

        public void Play() => playing = true;
        public void Pause() => playing = false;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
    }

    public enum CollisionFlags { None = 0, Below = 4 }

    // Moves its object over a flat ground at the active terrain's height.
    public class CharacterController : Collider
    {
        /// <summary>
        /// Neither Move nor SimpleMove reads slopeLimit here, whereas Unity's controller will not
        /// climb slopes steeper than it.
        /// </summary>
        public float slopeLimit = 45;
        public bool isGrounded { get; private set; }
        float fallSpeed;

        static float Ground(Vector3 p) =>
            Terrain.activeTerrain != null ? Terrain.activeTerrain.transform.position.y + Terrain.activeTerrain.SampleHeight(p) : 0;

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            // Only the ground is tested here, so other colliders never stop the motion, unlike
            // Unity's CharacterController, which slides along them.
            Vector3 p = transform.position + motion;
            float ground = Ground(p);
            isGrounded = p.y <= ground + 0.001f;
            if (isGrounded) p.y = ground;
            transform.position = p;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }

        // Moves at the given speed across the ground, falling under gravity when in the air.
        public bool SimpleMove(Vector3 speed)
        {
            if (!enabled) return isGrounded;
            fallSpeed = isGrounded ? 0 : fallSpeed + 9.81f * Time.deltaTime;
            Move(new Vector3(speed.x, -fallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;

        public void AddForce(Vector3 force) => velocity += force / mass * Engine.Step;

        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            transform.position += velocity * dt;
        }
    }

    // A flat terrain: its height is the same everywhere.
    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain => FindObjectOfType<Terrain>();
        public float height;

        /// <summary>
        /// The worldPosition argument is ignored here, whereas Unity's SampleHeight reads the
        /// heightmap at that point.
        /// </summary>
        public float SampleHeight(Vector3 worldPosition) => height;
    }

    public class Canvas : Behaviour { }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// This always holds the single 1024 by 768 entry, whereas Unity lists the resolutions the
        /// monitor supports.
        /// </summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = 1024, height = 768 } };

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class Application
    {
        public static string version = "1.0";
        /// <summary>
        /// This is always false here, whereas Unity's is true when running inside the Editor.
        /// </summary>
        public static bool isEditor => false;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void LoadLevel(int index) => Engine.RequestLoad(index);
        /// <summary>
        /// The address is only written to the output here, whereas Unity's OpenURL opens it in the
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Output("[open url] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output(message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Engine.Output("Warning: " + message);
        public static void LogError(object message) => Engine.Output("Error: " + message);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This is always true here, so a coroutine that yields an operation resumes on the next
        /// frame, whereas Unity's stays false until the operation finishes.
        /// </summary>
        public virtual bool isDone => true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class MultilineAttribute : Attribute { }

    public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }
    public class RawImage : Behaviour { }
}
