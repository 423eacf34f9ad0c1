// Stand-in for the Unity engine (UnityEngine): renderers, animator, audio, camera, 2D colliders and plain assets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        public override string ToString() => text;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public string lastPlayed;
        public void Play(string stateName) => lastPlayed = stateName;
        /// <summary>
        /// Only records the state name and ignores layer and normalizedTime, whereas Unity's
        /// Animator actually enters that state at that time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => lastPlayed = stateName;
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public List<string> played = new List<string>();
        public void Play() { if (clip != null) played.Add(clip.name); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip.name); }
        /// <summary>
        /// Ignores volumeScale, which in Unity scales the clip's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => PlayOneShot(clip);
        internal override void Cloned() => played = new List<string>();
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public Color backgroundColor { get; set; } = Color.black;

        public static Camera main
        {
            get
            {
                foreach (var g in Engine.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy) return g.GetComponent<Camera>();
                return null;
            }
        }

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Always uses orthographic math and takes z from the camera, ignoring the input z that
        /// Unity treats as distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Ignores the object's rotation, unlike Unity's 2D box test.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var g in Engine.objects)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components)
                {
                    if (!(c is BoxCollider2D b) || !b.enabled) continue;
                    Vector3 s = Vector3.Scale(b.size, g.transform.lossyScale), ctr = g.transform.position + (Vector3)b.offset;
                    if (Mathf.Abs(point.x - ctr.x) <= Mathf.Abs(s.x) / 2 && Mathf.Abs(point.y - ctr.y) <= Mathf.Abs(s.y) / 2) return b;
                }
            }
            return null;
        }
    }
}
