// Stand-in for the Unity engine (UnityEngine): the engine components that the scripts use: Animator, Camera, renderers,
// particles, reflection probe, cloth and audio. Nothing is drawn or played; each keeps the state that the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> rootMotionSpeeds = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
        public void SetTrigger(string name) { bools[name] = true; }

        /// <summary>Stand-in's own, for the scene: while this bool parameter is on, the clip's root motion walks the
        /// object along its forward at this speed.</summary>
        public void SetRootMotionSpeed(string boolParameter, float speed) { rootMotionSpeeds[boolParameter] = speed; }

        internal void RootMotion(float deltaTime)
        {
            foreach (KeyValuePair<string, float> motion in rootMotionSpeeds)
                if (GetBool(motion.Key)) transform.position += transform.forward * (motion.Value * deltaTime);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.inScene && go.activeInHierarchy && go.CompareTag("MainCamera") && camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset = Vector2.zero;
    }

    public class Renderer : Component
    {
        Material instance;
        public bool enabled { get; set; } = true;
        public Material material { get { return instance ?? (instance = new Material()); } }
    }

    public class MeshRenderer : Renderer { }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public class ReflectionProbe : Behaviour
    {
        int renders;
        public int RenderProbe() { return ++renders; }
    }

    public class Cloth : Component
    {
        public CapsuleCollider[] capsuleColliders = new CapsuleCollider[0];
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }
}
