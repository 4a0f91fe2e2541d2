// Stand-in for MasterAudio (DarkTonic.MasterAudio): the mute switch and sound components; nothing is played.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static bool MixerMuted { get; set; }

        public static void MuteEverything()
        {
            MixerMuted = true;
        }

        public static void UnmuteEverything()
        {
            MixerMuted = false;
        }

        public static void FireCustomEvent(string customEventName, Vector3 originPoint)
        {
        }
    }

    public class EventSounds : MonoBehaviour
    {
    }
}
