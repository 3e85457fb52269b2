// Stand-in for the Unity engine's rendering, audio, animation and physics types. They keep their
// data only: nothing is drawn, heard or simulated. Animations and sounds count as playing for the
// length of their clip on game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            shader = source.shader;
            renderQueue = source.renderQueue;
        }

        /// <summary>
        /// The property name is ignored here, so any name sets mainTexture. Unity sets only the
        /// named shader property, and only its main texture name changes mainTexture.
        /// </summary>
        public void SetTexture(string propertyName, Texture texture) { mainTexture = texture; }
        // Nothing is drawn, so a texture's offset and scale are not kept.
        public void SetTextureOffset(string propertyName, Vector2 offset) { }
        public void SetTextureScale(string propertyName, Vector2 scale) { }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        // As in the engine, reading material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0)
                    sharedMaterials = new Material[] { new Material((Shader)null) };
                if (!ownMaterial)
                {
                    sharedMaterials[0] = new Material(sharedMaterials[0]);
                    ownMaterial = true;
                }
                return sharedMaterials[0];
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        [NonSerialized] private bool ownMaterial;

        /// <summary>
        /// This gives the shared array itself, so writing into it changes sharedMaterials. In
        /// Unity, materials hands back a copy of the array, filled with this renderer's own
        /// material instances.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5.0f;
        public float nearClipPlane = 0.3f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        /// <summary>
        /// The scale leaves out orthographicSize, so one world unit is always half the screen
        /// height in pixels. Unity's orthographic camera fits orthographicSize units into half the
        /// screen height, so with the default of 5 a unit there is a tenth of the screen height.
        /// </summary>
        private float PixelsPerUnit
        {
            get { return Screen.height / 2.0f; }
        }

        // A plain projection without perspective: enough for placing things, nothing is drawn.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3(local.x * PixelsPerUnit + Screen.width * 0.5f, local.y * PixelsPerUnit + Screen.height * 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) / PixelsPerUnit, (position.y - Screen.height * 0.5f) / PixelsPerUnit, position.z);
            return transform.TransformPoint(local);
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length = 1.0f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1.0f;
        public float time;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
        public float normalizedTime
        {
            get { return length > 0 ? time / length : 1.0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        public WrapMode wrapMode;
        [NonSerialized] private AnimationState playing;
        [NonSerialized] private float playStart;
        [NonSerialized] private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    AnimationClip found = Find(name);
                    if (found == null) return null;
                    state = new AnimationState { clip = found, wrapMode = found.wrapMode };
                    states[name] = state;
                }
                return state;
            }
        }

        private AnimationClip Find(string name)
        {
            if (clip != null && clip.name == name) return clip;
            foreach (AnimationClip c in clips)
                if (c != null && c.name == name) return c;
            return null;
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            playing = state;
            state.time = 0.0f;
            playStart = Time.time;
            return true;
        }

        /// <summary>
        /// Unity queues the clip to start once the playing ones finish. Here it starts only when
        /// nothing is playing; otherwise its state is returned and the clip is never played.
        /// </summary>
        public AnimationState PlayQueued(string animation)
        {
            if (!isPlaying) Play(animation);
            return this[animation];
        }

        public void Stop() { playing = null; }

        public bool isPlaying
        {
            get
            {
                if (playing == null) return false;
                WrapMode mode = playing.wrapMode != WrapMode.Default ? playing.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
                if ((Time.time - playStart) * Mathf.Abs(playing.speed) >= playing.length)
                    playing = null;
                return playing != null;
            }
        }

        public bool IsPlaying(string name) { return isPlaying && playing.name == name; }
    }

    public class AudioClip : Object
    {
        public float length = 1.0f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1.0f;
        public float pitch = 1.0f;
        public float pan;
        public float minDistance = 1.0f;
        public float maxDistance = 500.0f;
        public int priority = 128;
        public bool loop;
        /// <summary>
        /// Nothing in this stub reads playOnAwake, so a source never starts by itself. In Unity, a
        /// source with this set plays its clip when it wakes.
        /// </summary>
        public bool playOnAwake = true;
        [NonSerialized] private float startTime = -1.0f;
        [NonSerialized] private float pausedAt = -1.0f;

        public void Play()
        {
            startTime = Time.time;
            pausedAt = -1.0f;
        }

        public void Stop() { startTime = -1.0f; pausedAt = -1.0f; }

        public void Pause()
        {
            if (isPlaying) pausedAt = time;
        }

        public float time
        {
            get { return pausedAt >= 0 ? pausedAt : (startTime < 0 ? 0.0f : Time.time - startTime); }
            set { startTime = Time.time - value; }
        }

        public bool isPlaying
        {
            get
            {
                if (startTime < 0 || pausedAt >= 0 || clip == null) return false;
                // Pitch is ignored here, so a clip counts as playing for its full length. In
                // Unity, a pitch of 2 ends the same clip in half the time.
                return loop || Time.time - startTime < clip.length;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public Color startColor = Color.white;
    }
}
