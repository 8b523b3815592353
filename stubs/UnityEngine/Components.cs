// Stand-in for Unity's built-in components and assets: Animator (keeps its parameters), AudioSource
// (keeps what it played last), Camera, renderers, and plain assets (AudioClip, Sprite, Texture, ...).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public bool applyRootMotion;

        /// <summary>
        /// A trigger stays true here until it is set again; Unity clears a trigger once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public float GetFloat(string name) { return Get<float>(name); }
        public int GetInteger(string name) { return Get<int>(name); }
        T Get<T>(string name) { object v; return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public AudioClip lastPlayed;

        public void Play() { lastPlayed = clip; }
        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
    }

    // An orthographic camera.
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;

        // The first camera tagged MainCamera, else the first camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled || !go.activeInHierarchy) continue;
                    if (go.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                // Unity returns null when no enabled camera is tagged MainCamera, while this stub
                // falls back to the first camera.
                return first;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 local = new Vector3((pos.x / Screen.width * 2 - 1) * w, (pos.y / Screen.height * 2 - 1) * h, 0);
            return new Ray(transform.position + transform.rotation * local, transform.forward);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object { }
    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public class GUIStyle { }

    public static class GUI
    {
        // True in the frame of a click inside position (GUI coordinates run from the top of the screen).
        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            // This stub reports the click on the frame the button is pressed and ignores style;
            // Unity's GUI.Button reports it when the mouse is released over the button.
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }
}
