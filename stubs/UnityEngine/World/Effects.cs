// Stand-in for Unity's Renderer, LineRenderer, ParticleSystem, AudioSource, AudioClip and AudioListener (UnityEngine): they hold values only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        public List<Vector3> positions = new List<Vector3>();
        public int positionCount
        {
            get { return positions.Count; }
            set { while (positions.Count < value) positions.Add(Vector3.zero); if (positions.Count > value) positions.RemoveRange(value, positions.Count - value); }
        }
        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the line here; Unity does not resize the line for an
            // out-of-range index.
            if (index >= positions.Count) positionCount = index + 1;
            positions[index] = position;
        }
    }

    // time advances while playing; a system that does not loop stops at its duration.
    public class ParticleSystem : Component
    {
        public float time;
        public float duration = 5f;
        public bool loop = true;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        internal override void EngineUpdate(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime;
            if (time < duration) return;
            if (loop) time %= duration;
            else { time = duration; isPlaying = false; }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing in this stub; Unity plays the clip once, scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
