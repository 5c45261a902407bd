// Stand-in for the Unity engine (not the engine): sprites, sound, colliders and UI; nothing is drawn or heard.
using System;
using UnityEngine;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Here the clip is only printed as "sound" and its name, which the tests read; Unity plays
        /// it at the point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound " + clip.name); }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
    }

    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Toggle : Component
    {
        bool on = true;
        public event Action<bool> onValueChanged;

        // A new value calls the listeners.
        public bool isOn
        {
            get { return on; }
            set {
                if (value == on) return;
                on = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}
