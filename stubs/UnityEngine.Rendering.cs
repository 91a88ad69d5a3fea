// Stand-in for Unity's engine: rendering, camera, light, animation, particles and audio as kept values with no output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
    public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume, CustomProvided }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);

        /// <summary>
        /// SetFloat accepts any name and always returns true, and GetFloat finds only names set
        /// before; Unity's mixer answers only for exposed parameters and returns false for any
        /// other name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }
    }
}

namespace UnityEngine
{
    public class Texture : Object { }

    public enum RenderTextureFormat { Default }

    public class RenderTexture : Texture
    {
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
    }

    public static class Shader
    {
        public static void SetGlobalVector(string name, Vector4 value) { }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        public void CombineMeshes(CombineInstance[] combine)
        {
            Bounds all = new Bounds(combine.Length > 0 ? combine[0].transform.MultiplyPoint3x4(combine[0].mesh.bounds.center) : Vector3.zero, Vector3.zero);
            foreach (CombineInstance c in combine)
            {
                all.Encapsulate(c.transform.MultiplyPoint3x4(c.mesh.bounds.min));
                all.Encapsulate(c.transform.MultiplyPoint3x4(c.mesh.bounds.max));
            }
            bounds = all;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh own;

        public Mesh sharedMesh { get; set; } = new Mesh();
        public Mesh mesh { get => own ??= sharedMesh == null ? new Mesh() : (Mesh)sharedMesh.Clone(); set => own = sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; } = new Material();
        /// <summary>
        /// Reading material gives the shared material itself, where Unity makes the renderer its
        /// own copy on first access.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
        public Rendering.LightProbeUsage lightProbeUsage { get; set; }
        /// <summary>
        /// Bounds are a unit box at the transform's position whatever the mesh, unlike Unity's
        /// world bounds of the rendered mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);

        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }

        public void Render() { }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z, w = h * Screen.width / Screen.height;
            return new Vector3(0.5f + p.x / w * 0.5f, 0.5f + p.y / h * 0.5f, p.z);
        }
    }

    public class Light : Behaviour { }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1;

        public void Play(string stateName) { }
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetLookAtWeight(float weight) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
    }

    public class ParticleSystem : Component
    {
        float rateOverDistance;

        public bool isPlaying { get; private set; }
        public EmissionModule emission => new EmissionModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverDistance { get => system.rateOverDistance; set => system.rateOverDistance = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, even after the clip's length has passed,
        /// whereas Unity clears it when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            if (!string.IsNullOrEmpty(clip?.name)) Debug.Log("AudioSource.Play " + clip.name);
        }
        public void Stop()
        {
            if (isPlaying && !string.IsNullOrEmpty(clip?.name)) Debug.Log("AudioSource.Stop " + clip.name);
            isPlaying = false;
        }
    }
}
