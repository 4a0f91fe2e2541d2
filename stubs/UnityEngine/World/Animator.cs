// Stand-in for Unity's Animator, AnimatorStateInfo and RuntimeAnimatorController (UnityEngine): one layer that keeps the state last triggered or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal int hash, fullHash;
        internal float time;
        public int shortNameHash { get { return hash; } }
        public float normalizedTime { get { return time; } }
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == hash || h == fullHash;
        }
    }

    public class Animator : Behaviour
    {
        // Every state lasts this many seconds; normalizedTime counts plays of it.
        internal const float StateLength = 1f;

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        [System.NonSerialized] AnimatorStateInfo state;
        [System.NonSerialized] string pendingTrigger;
        [System.NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [System.NonSerialized] Dictionary<string, int> ints = new Dictionary<string, int>();
        [System.NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();

        // The controller's transitions are not written; a trigger "x" enters state "X" (first letter
        // raised) followed by the int parameter "xType" when that has been set, e.g. "death" with
        // deathType 1 enters "Death1". A host or test may replace the rule for its controllers.
        public static System.Func<Animator, string, string> StateForTrigger = DefaultStateForTrigger;

        public static string DefaultStateForTrigger(Animator a, string trigger)
        {
            string s = char.ToUpperInvariant(trigger[0]) + trigger.Substring(1);
            int type;
            return a.Ints.TryGetValue(trigger + "Type", out type) ? s + type : s;
        }

        Dictionary<string, float> Floats { get { return floats ?? (floats = new Dictionary<string, float>()); } }
        Dictionary<string, int> Ints { get { return ints ?? (ints = new Dictionary<string, int>()); } }
        Dictionary<string, bool> Bools { get { return bools ?? (bools = new Dictionary<string, bool>()); } }

        // CRC-32 of the UTF-8 name: stable across runs and processes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetTrigger(string name) { pendingTrigger = name; }
        public void SetBool(string name, bool value) { Bools[name] = value; }
        public void SetFloat(string name, float value) { Floats[name] = value; }
        public float GetFloat(string name) { float v; return Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { Ints[name] = value; }
        public int GetInteger(string name) { int v; return Ints.TryGetValue(name, out v) ? v : 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            Enter(StringToHash(stateName), StringToHash("Base Layer." + stateName), normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            Enter(stateNameHash, stateNameHash, normalizedTime);
        }

        void Enter(int hash, int fullHash, float time)
        {
            state.hash = hash;
            state.fullHash = fullHash;
            state.time = float.IsInfinity(time) || time < 0f ? 0f : time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
        public bool IsInTransition(int layerIndex) { return false; }

        // Runs after Update (as Unity's animation step): takes the pending trigger, then advances time.
        internal override void EngineUpdate(float deltaTime)
        {
            if (pendingTrigger != null)
            {
                string s = StateForTrigger(this, pendingTrigger);
                pendingTrigger = null;
                Play(s, 0, 0f);
                return;
            }
            state.time += deltaTime * speed / StateLength;
        }
    }
}
