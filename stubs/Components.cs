// Stand-in for the Unity engine, not the engine itself: the built-in components, assets, UI,
// audio, events, scene loading and TextMeshPro types that the game's scripts use. Nothing is drawn
// or heard: each keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Animator : Behaviour
    {
        public string trigger;

        /// <summary>
        /// SetTrigger only records the name in this stub; Unity's Animator passes it on to its
        /// state machine.
        /// </summary>
        public void SetTrigger(string name) => trigger = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume, pitch;
        public bool loop, isPlaying;
        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>
        /// Here isPlaying stays true until Stop. In Unity it turns false by itself when a clip that
        /// does not loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        float current;
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // A change tells the listeners, as the engine's slider does.
        public float value
        {
            get => current;
            // This setter keeps any number, while Unity's Slider clamps to its minValue and
            // maxValue, which are 0 and 1 by default.
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Button : Behaviour
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // This stub stores any name and returns true. Unity's mixer returns false for a name
            // that is not an exposed parameter.
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();

        // A listener whose target object was destroyed is skipped.
        protected void Call(params object[] args)
        {
            foreach (var call in calls.ToArray())
            {
                if (!(call.Target is Object target && target == null))
                {
                    call.DynamicInvoke(args);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() => Call();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is replaced at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Behaviour
    {
        public string text;
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
        public TMP_InputValidator inputValidator;
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
