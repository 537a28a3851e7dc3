// Stand-in for DOTween's Tweener (DG.Tweening): moves a Transform's localPosition linearly from where
// it is when the tween starts to the end value over the duration. Killed when its target is destroyed.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Transform target;
        private readonly Vector3 endValue;
        private readonly float duration;
        private Vector3 startValue;
        private float elapsed = -1f;

        internal Tweener(Transform target, Vector3 endValue, float duration)
        {
            this.target = target;
            this.endValue = endValue;
            this.duration = duration;
        }

        protected override float Run(float deltaTime)
        {
            if (target == null)
            {
                Kill();
                return -1f;
            }
            if (elapsed < 0f)
            {
                startValue = target.localPosition;
                elapsed = 0f;
            }
            elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Min(1f, elapsed / duration) : 1f;
            target.localPosition = startValue + (endValue - startValue) * t;
            return elapsed >= duration ? elapsed - duration : -1f;
        }
    }
}
