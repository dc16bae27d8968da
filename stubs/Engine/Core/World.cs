// Stand-in for the Unity engine's world components: camera, physics, renderers, animation, audio, particles, navigation, video and scenes.
using System;
using System.Collections.Generic;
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
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int GetMask(params string[] names) => 0;
        public static int NameToLayer(string name) => 0;
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f, farClipPlane = 1000;
        public Color backgroundColor;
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
        public const int DefaultRaycastLayers = -5;
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = maxDistance;
            foreach (Collider c in Runtime.AllComponents().OfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.Intersect(ray);
                if (d >= 0 && d < best) { best = d; hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) }; }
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
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale)));
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * worldRadius * 2);
        internal override float Intersect(Ray r)
        {
            Vector3 oc = r.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, r.direction), c = oc.sqrMagnitude - worldRadius * worldRadius, disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : c <= 0 ? 0 : -1;
        }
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

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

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
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name || state != null && state.EndsWith("." + name);
        public int shortNameHash => Animator.StringToHash(state ?? "");
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        string state = "", next;
        float stateStart, transitionEnd;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public static int StringToHash(string name) => name.GetHashCode();
        float Length(string s) => runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && c.name == s)?.length ?? 1;
        AnimatorStateInfo Info(string s, float start) => new AnimatorStateInfo { state = s, length = Length(s), normalizedTime = (Time.time - start) * speed / Length(s) };

        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (destroyed) return;
            state = stateName; next = null;
            stateStart = Time.time - normalizedTime * Length(stateName);
        }
        public void CrossFade(string stateName, float duration) => CrossFade(stateName, duration, -1);
        public void CrossFade(string stateName, float duration, int layer)
        {
            if (destroyed) return;
            if (duration <= 0) { Play(stateName); return; }
            next = stateName;
            transitionEnd = Time.time + duration;
            stateStart = Time.time;
        }
        public void CrossFadeInFixedTime(string stateName, float duration) => CrossFade(stateName, duration);

        void Settle() { if (next != null && Time.time >= transitionEnd) { state = next; next = null; } }
        public bool IsInTransition(int layer) { Settle(); return next != null; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { Settle(); return Info(state, next != null ? stateStart : stateStart); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { Settle(); return next != null ? Info(next, stateStart) : default; }

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool v) => parameters[name] = v;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int v) => parameters[name] = v;
        public void SetFloat(string name, float v) => parameters[name] = v;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        string playing;
        float end;
        public bool isPlaying => playing != null && Time.time < end;
        public bool Play() => Play(clip?.name);
        public bool Play(string name) { playing = name; end = Time.time + (clip?.length ?? 1); return true; }
        public void Stop() => playing = null;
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
        bool playing;
        public bool isPlaying => playing && enabled;
        public void Play()
        {
            if (destroyed) return;
            playing = true;
            if (!mute && clip != null) Runtime.Print("[sound] " + clip.name);
        }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (!destroyed && !mute && c != null) Runtime.Print("[sound] " + c.name); }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
    #endregion

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public MainModule main => new MainModule();
        public void Play() => playing = true;
        public void Play(bool withChildren) => playing = true;
        public void Stop() => playing = false;
        public void Clear() { }
        public void Emit(int count) => playing = true;
        public struct MainModule
        {
            public float duration => 1;
            public bool loop { get; set; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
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
        public int buildIndex => Runtime.sceneOrder.IndexOf(name);
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        public static Scene GetActiveScene() => new Scene { name = Runtime.activeScene };
        public static void LoadScene(string name) => Runtime.RequestScene(name);
        public static void LoadScene(int index) => Runtime.RequestScene(Runtime.sceneOrder[index]);
        public static AsyncOperation LoadSceneAsync(string name) { AsyncOperation op = new AsyncOperation { scene = name }; Runtime.loads.Add(op); return op; }
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(Runtime.sceneOrder[index]);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120, acceleration = 8, stoppingDistance;
        public bool updateRotation = true, isStopped;
        Vector3 target;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0;
        public Vector3 steeringTarget => hasPath ? target : transform.position;
        public Vector3 velocity { get; private set; }
        public bool SetDestination(Vector3 d) { target = d; hasPath = true; return true; }
        public bool Warp(Vector3 p) { transform.position = p; hasPath = false; return true; }
        public void ResetPath() => hasPath = false;

        void Update()
        {
            velocity = Vector3.zero;
            if (!hasPath || isStopped) return;
            Vector3 from = transform.position, to = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            velocity = (to - from) / Math.Max(Time.deltaTime, 1e-6f);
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
        public ulong frameCount = 90;
        public double length => frameCount / 30.0;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public VideoClip clip;
        public bool isLooping, playOnAwake;
        public long frame { get; set; } = -1;
        public ulong frameCount => clip?.frameCount ?? 0;
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public void Prepare() { isPrepared = true; prepareCompleted?.Invoke(this); }
        public void Play() { if (!destroyed) { isPrepared = true; isPlaying = true; Runtime.Print("[video] " + clip?.name); } }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; frame = -1; }

        void Update()
        {
            if (!isPlaying) return;
            frame++;
            if ((ulong)frame >= frameCount)
            {
                if (isLooping) frame = 0; else isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
