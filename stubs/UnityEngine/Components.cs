// Stand-in for the Unity engine: the built-in components the game touches; they keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        MaterialPropertyBlock _properties;

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _properties = properties;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// No physics but trigger contacts (Engine.RunTriggerContacts): an enabled collider makes its
    /// object a target for pointer events, and a unit box around it.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class Camera : Behaviour
    {
        static Camera _default;

        /// <summary>The first active, enabled camera, or a default one when the scenes have none.</summary>
        public static Camera main
        {
            get
            {
                // The tag is ignored here and a default camera is made when none is enabled, so
                // this stub never gives null; Unity returns the first enabled camera tagged
                // MainCamera, or null.
                foreach (Camera found in Object.FindObjectsOfType<Camera>())
                {
                    if (found.enabled)
                    {
                        return found;
                    }
                }
                if (_default == null)
                {
                    GameObject go = Engine.CreatePrefab("Main Camera", null);
                    _default = go.AddComponent<Camera>();
                }
                return _default;
            }
        }

        /// <summary>Screen and world coordinates are the same here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The point comes back unchanged, unlike Unity, which maps it through the camera's
            // transform and projection.
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        internal static void Reset()
        {
            _default = null;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool _playing;

        public bool isPlaying
        {
            get { return _playing && isActiveAndEnabled; }
        }

        public void Play()
        {
            _playing = clip != null;
        }

        public void Stop()
        {
            _playing = false;
        }

        /// <summary>
        /// Does nothing in this stub; Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }
    }

    public static class Shader
    {
        public static int PropertyToID(string name)
        {
            return Animator.StringToHash(name);
        }
    }
}
