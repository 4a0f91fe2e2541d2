// Stand-in for DOTween (DG.Tweening): DOMove moves a transform over scaled time, with delay and ease.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, InBack }

    public class Tween
    {
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;

        // Advances the tween; true once it is done.
        internal virtual bool Step(float deltaTime) { return true; }

        internal float Eased(float t)
        {
            if (ease == Ease.Linear) return t;
            if (ease == Ease.InBack) return t * t * (2.70158f * t - 1.70158f);
            return -t * (t - 2f);
        }
    }

    public class Tweener : Tween
    {
        internal Transform target;
        internal Vector3 from;
        internal Vector3 to;
        private bool started;

        internal override bool Step(float deltaTime)
        {
            if (target == null) return true;
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            if (!started)
            {
                started = true;
                from = target.position;
            }
            float t = duration > 0f ? (elapsed - delay) / duration : 1f;
            if (t > 1f) t = 1f;
            target.position = from + (to - from) * Eased(t);
            return t >= 1f;
        }
    }

    // The hidden ticker that runs every tween once a frame.
    internal class TweenRunner : Component
    {
        private static TweenRunner instance;
        private List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        internal override void EngineUpdate(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Step(deltaTime)) tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here, whereas in DOTween true rounds the tweened values
        /// to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener tweener = new Tweener();
            tweener.target = target;
            tweener.to = endValue;
            tweener.duration = duration;
            TweenRunner.Add(tweener);
            return tweener;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
