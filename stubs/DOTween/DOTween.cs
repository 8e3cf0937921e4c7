// Stands in for the DOTween tweening library (DG.Tweening): only what the game calls.
// DOShakePosition shakes the transform on the frame loop for the given time, puts it back where it
// was, then calls the OnComplete callback.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }
    }

    public static class ShakeExtensions
    {
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            return ShakeRunner.Add(new ShakeRunner.Shake(target, duration, strength, snapping, fadeOut));
        }
    }

    /// <summary>
    /// Moves every running shake on each frame. Lives on one object kept across scene loads; a new
    /// one is made when the old one is gone.
    /// </summary>
    public class ShakeRunner : MonoBehaviour
    {
        internal class Shake
        {
            public readonly Transform target;
            public readonly Vector3 origin;
            public readonly float duration;
            public readonly float strength;
            public readonly bool snapping;
            public readonly bool fadeOut;
            public readonly Tweener tweener = new Tweener();
            public float elapsed;

            public Shake(Transform target, float duration, float strength, bool snapping, bool fadeOut)
            {
                this.target = target;
                this.origin = target.localPosition;
                this.duration = duration;
                this.strength = strength;
                this.snapping = snapping;
                this.fadeOut = fadeOut;
            }
        }

        private static readonly List<Shake> shakes = new List<Shake>();
        private static ShakeRunner runner;

        static ShakeRunner()
        {
            Host.OnReset += () =>
            {
                shakes.Clear();
                runner = null;
            };
        }

        internal static Tweener Add(Shake shake)
        {
            if (runner == null)
            {
                GameObject runnerObject = new GameObject("ShakeRunner");
                Object.DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<ShakeRunner>();
            }
            shakes.Add(shake);
            return shake.tweener;
        }

        void Update()
        {
            if (runner != this)
            {
                Destroy(gameObject);
                return;
            }
            foreach (Shake shake in shakes.ToArray())
            {
                if (shake.target == null)
                {
                    // The shaken object is gone: the shake ends without its callback.
                    shakes.Remove(shake);
                    continue;
                }
                shake.elapsed += Time.deltaTime;
                if (shake.elapsed >= shake.duration)
                {
                    shake.target.localPosition = shake.origin;
                    shakes.Remove(shake);
                    if (shake.tweener.onComplete != null)
                    {
                        shake.tweener.onComplete();
                    }
                    continue;
                }
                float power = shake.fadeOut ? shake.strength * (1f - shake.elapsed / shake.duration) : shake.strength;
                Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * power;
                if (shake.snapping)
                {
                    offset = new Vector3(Mathf.Round(offset.x), Mathf.Round(offset.y), 0f);
                }
                shake.target.localPosition = shake.origin + offset;
            }
        }
    }
}
