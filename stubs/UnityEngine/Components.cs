// Stands in for the Unity engine: camera, rendering, animation, audio and UI components.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float orthographicSize = 5.5f;

        public static Camera main
        {
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        // In pixels of the 1024 x 704 screen, (0, 0) at the bottom left; the view is 2 * orthographicSize high.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = position - transform.position;
            float pixelsPerUnit = 704 / (2 * orthographicSize);
            return new Vector3(512 + p.x * pixelsPerUnit, 352 + p.y * pixelsPerUnit, p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect { get { return new Rect(0, 0, 1024, 704); } }
    }

    // A blank placeholder with a name.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        internal string lastTrigger;

        public void SetTrigger(string name) { lastTrigger = name; }
        public void SetFloat(string name, float value) { }
        public void SetBool(string name, bool value) { }
    }

    // A silent clip: only its length is kept.
    public class AudioClip : Object
    {
        internal float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) {
                return;
            }
            time += deltaTime;
            if (time >= clip.length) {
                isPlaying = false;
                time = 0;
            }
        }

        // There is no sound device, so nothing is played.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
