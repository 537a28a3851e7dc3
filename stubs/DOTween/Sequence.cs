// Stand-in for DOTween's Sequence (DG.Tweening): plays its tweens and intervals one after another
// (time left over by one goes on to the next), then completes.
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int current;

        /// <summary>
        /// This stub appends any tween at any time, while DOTween refuses, with a warning, appends
        /// once the sequence has started or of an already nested tween.
        /// </summary>
        public Sequence Append(Tween t)
        {
            t.Detach();
            items.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            return Append(new Interval(interval));
        }

        protected override float Run(float deltaTime)
        {
            while (current < items.Count)
            {
                deltaTime = items[current].Advance(deltaTime);
                if (deltaTime < 0f || isKilled)
                {
                    return -1f;
                }
                current++;
            }
            return deltaTime;
        }

        private class Interval : Tween
        {
            private readonly float duration;
            private float elapsed;

            public Interval(float duration)
            {
                this.duration = duration;
            }

            protected override float Run(float deltaTime)
            {
                elapsed += deltaTime;
                return elapsed >= duration ? elapsed - duration : -1f;
            }
        }
    }
}
