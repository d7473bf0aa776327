// Stand-in for what a Unity player sees and hears, and for its events, UI and TextMeshPro: devices
// that aren't here, so each keeps its state for the start and the tests to read back.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The stand-in's own: every clip that started playing, for the start and the tests to take.
        /// </summary>
        public static readonly List<AudioClip> started = new List<AudioClip>();

        public AudioClip clip;
        private float level = 1;
        private bool paused;

        /// <summary>
        /// Stays true until Stop or Pause; in Unity it turns false when a clip that doesn't loop
        /// ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public float volume
        {
            get => level;
            set => level = Mathf.Clamp01(value);
        }

        public void Play()
        {
            isPlaying = true;
            paused = false;
            started.Add(clip);
        }

        public void Stop() => isPlaying = paused = false;

        public void Pause()
        {
            paused |= isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.GetValueOrDefault(name);

        /// <summary>
        /// The trigger stays set until SetBool clears it; Unity resets a trigger once a transition
        /// uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, float> globals = new Dictionary<int, float>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
                ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(int nameID, float value) => globals[nameID] = value;

        public static float GetGlobalFloat(string name) => globals.GetValueOrDefault(PropertyToID(name));
    }

    public static class Debug
    {
        public static void LogError(object message, Object context = null) => Console.Error.WriteLine(message);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned; Unity returns false for a parameter that isn't
        /// exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Scrollbar : Behaviour
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged = new ScrollEvent();
        private float current;

        public float value
        {
            get => current;
            set {
                value = Mathf.Clamp01(value);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class TMP_Dropdown : Behaviour
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        private int current;

        public int value
        {
            get => current;
            // Any number is kept, -1 included, since there is no option list; Unity's dropdown
            // clamps to its options.
            set {
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
