// Stand-in for Unity's sprites, cameras, animators, audio sources and gizmos (UnityEngine): nothing is drawn
// or played; each change a player would see or hear is written to the trace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        bool flip;
        public bool flipX
        {
            get => flip;
            set
            {
                if (flip != value) Engine.Log($"{gameObject.name} faces {(value ? "left" : "right")}");
                flip = value;
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first active object tagged MainCamera without checking enabled, whereas
        /// Unity's Camera.main skips disabled cameras.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string trigger, float delay, Action call)> events = new List<(string, float, Action)>();

        // Stands for an animation event: call runs delay seconds after the trigger is set.
        public void AddEvent(string trigger, float delay, Action call) => events.Add((trigger, delay, call));

        public void SetTrigger(string name)
        {
            // The trigger stays true and can be read with GetBool, whereas Unity resets a trigger
            // once a transition consumes it.
            parameters[name] = true;
            Engine.Log($"{gameObject.name} animator: {name}");
            foreach (var e in events.Where(e => e.trigger == name)) Engine.Run(this, After(e.delay, e.call));
        }

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) != value) Engine.Log($"{gameObject.name} animator: {name} = {value}");
            parameters[name] = value;
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is true;

        static IEnumerator After(float delay, Action call)
        {
            yield return new WaitForSeconds(delay);
            call();
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        public float pitch = 1, volume = 1;
        public bool isPlaying => playing && !paused;

        public void Play()
        {
            playing = true;
            paused = false;
            Engine.Log($"{gameObject.name} plays (pitch {pitch:0.00})");
        }

        public void Stop()
        {
            if (playing) Engine.Log($"{gameObject.name} stops");
            playing = paused = false;
        }

        public void Pause()
        {
            if (isPlaying) Engine.Log($"{gameObject.name} paused");
            paused = playing;
        }

        public void UnPause()
        {
            if (paused) Engine.Log($"{gameObject.name} resumed");
            paused = false;
        }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
