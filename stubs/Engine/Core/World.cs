// Stand-in for the Unity engine's world components: camera, physics, renderers, animation, audio, particles, navigation, video and scenes.
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        /// <summary>
        /// Falls back to any active camera when none is tagged MainCamera, unlike Unity, which
        /// gives null in that case.
        /// </summary>
        public static Camera main => Runtime.AllComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"))
            ?? Runtime.AllComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
        float aspect => (float)Screen.width / Screen.height;
        float halfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize), t.forward);
            float h = halfHeight(1);
            return new Ray(t.position, t.forward + t.right * (nx * h * aspect) + t.up * (ny * h));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = halfHeight(local.z);
            if (h == 0) return new Vector3(0, 0, local.z);
            return new Vector3((local.x / (h * aspect) + 1) / 2 * Screen.width, (local.y / h + 1) / 2 * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1, h = halfHeight(p.z);
            return transform.position + transform.rotation * new Vector3(nx * h * aspect, ny * h, p.z);
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Colliders are tested only against their axis-aligned bounds, not their true shape, and a
        /// ray starting inside a box hits it at distance 0, unlike Unity, which tests the real
        /// collider shape and does not report colliders the ray starts inside.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = maxDistance;
            foreach (Collider c in Runtime.AllComponents().OfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.Intersect(ray);
                if (d >= 0 && d < best) { best = d; hit = new RaycastHit { collider = c, point = ray.GetPoint(d) }; }
            }
            return hit.collider != null;
        }
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        /// <summary>Distance along the ray to the collider's bounds, or -1.</summary>
        internal virtual float Intersect(Ray r)
        {
            Bounds b = bounds;
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(r.direction[i]) < 1e-8f) { if (r.origin[i] < b.min[i] || r.origin[i] > b.max[i]) return -1; continue; }
                float t1 = (b.min[i] - r.origin[i]) / r.direction[i], t2 = (b.max[i] - r.origin[i]) / r.direction[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Rotation is ignored: the box size is only scaled, whereas Unity's bounds enclose the
        /// rotated box.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale)));
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2;
                size[direction] = Math.Max(height, radius * 2);
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    #region Animation
    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name || state != null && state.EndsWith("." + name);
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state = "", next;
        float transitionEnd;

        AnimatorStateInfo Info(string s) => new AnimatorStateInfo { state = s };

        public void Play(string stateName) => Play(stateName, -1, 0);
        /// <summary>
        /// The layer and normalizedTime arguments are ignored and no clip time runs; only the state
        /// name is stored, unlike Unity, which plays the state from the given time on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (destroyed) return;
            state = stateName; next = null;
        }
        public void CrossFade(string stateName, float duration) => CrossFade(stateName, duration, -1);
        public void CrossFade(string stateName, float duration, int layer)
        {
            if (destroyed) return;
            if (duration <= 0) { Play(stateName); return; }
            next = stateName;
            transitionEnd = Time.time + duration;
        }

        void Settle() { if (next != null && Time.time >= transitionEnd) { state = next; next = null; } }
        public bool IsInTransition(int layer) { Settle(); return next != null; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { Settle(); return Info(state); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { Settle(); return next != null ? Info(next) : default; }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports whether a clip is playing.
        /// </summary>
        public bool isPlaying => false;
    }
    #endregion

    #region Audio
    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool mute, loop, playOnAwake;
        void OnEnable() { if (playOnAwake) Play(); }
        /// <summary>
        /// Prints the clip name instead of producing audio; volume, pitch and loop have no effect
        /// here, unlike Unity.
        /// </summary>
        public void Play()
        {
            if (destroyed) return;
            if (!mute && clip != null) Runtime.Print("[sound] " + clip.name);
        }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (!destroyed && !mute && c != null) Runtime.Print("[sound] " + c.name); }
    }

    public class AudioListener : Behaviour
    {
    }
    #endregion

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Stop have empty bodies in this stub, unlike Unity, which starts and stops
        /// emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Each tick adds 0.3, capped at 0.9, so three ticks reach 0.9 and the scene then loads at
        /// once if activation is allowed; Unity also holds at 0.9 until activation but advances
        /// with real loading work.
        /// </summary>
        internal void Tick()
        {
            progress = Math.Min(0.9f, progress + 0.3f);
            if (progress >= 0.9f && allowSceneActivation)
            {
                Runtime.loads.Remove(this);
                Runtime.LoadScene(scene);
                progress = 1; isDone = true;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Runtime.activeScene };
        public static AsyncOperation LoadSceneAsync(string name) { AsyncOperation op = new AsyncOperation { scene = name }; Runtime.loads.Add(op); return op; }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool updateRotation = true, isStopped;
        Vector3 target;
        public bool hasPath { get; private set; }
        public Vector3 destination => hasPath ? target : transform.position;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0;
        public Vector3 steeringTarget => hasPath ? target : transform.position;
        /// <summary>
        /// Always succeeds and the agent walks a straight line to the point, with no navmesh, path
        /// search or acceleration, unlike Unity's NavMeshAgent.
        /// </summary>
        public bool SetDestination(Vector3 d) { target = d; hasPath = true; return true; }
        public bool Warp(Vector3 p) { transform.position = p; hasPath = false; return true; }

        void Update()
        {
            if (!hasPath || isStopped) return;
            Vector3 from = transform.position, to = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            transform.position = to;
            if (updateRotation && (to - from).sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x - from.x, 0, to.z - from.z));
            if (Vector3.Distance(to, target) <= Math.Max(stoppingDistance, 1e-3f)) hasPath = false;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>
        /// Fixed at 90 frames, and length assumes 30 frames per second, whereas Unity reads both
        /// from the video file.
        /// </summary>
        public ulong frameCount = 90;
        public double length => frameCount / 30.0;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isLooping;
        public long frame { get; set; } = -1;
        public ulong frameCount => clip?.frameCount ?? 0;
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public void Prepare() { isPrepared = true; }
        public void Play() { if (!destroyed) { isPrepared = true; isPlaying = true; Runtime.Print("[video] " + clip?.name); } }
        public void Stop() { isPlaying = false; frame = -1; }

        /// <summary>
        /// Advances exactly one frame per Update whatever the elapsed time, unlike Unity, which
        /// advances frames by playback time.
        /// </summary>
        void Update()
        {
            if (!isPlaying) return;
            frame++;
            if ((ulong)frame >= frameCount)
            {
                if (isLooping) frame = 0; else isPlaying = false;
            }
        }
    }
}
