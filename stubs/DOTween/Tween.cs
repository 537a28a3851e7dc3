// Stand-in for DOTween's Tween (DG.Tweening): the base of tweeners and sequences. A tween plays from
// its creation (autoplay) unless paused, advancing on the engine's frames (EngineHost.OnFrame);
// when it finishes, onComplete runs once. Kill stops it without completing.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal bool isPlaying = true;
        internal bool isKilled;

        protected Tween()
        {
            EngineHost.OnFrame += Frame;
        }

        private void Frame(float deltaTime)
        {
            if (isPlaying && !isKilled)
            {
                Advance(deltaTime);
            }
        }

        /// <summary>
        /// Plays deltaTime more; returns the time left over once the tween has finished, or -1
        /// while it still runs.
        /// </summary>
        internal float Advance(float deltaTime)
        {
            float left = Run(deltaTime);
            if (left >= 0f && !isKilled)
            {
                Kill();
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            return left;
        }

        protected abstract float Run(float deltaTime);

        /// <summary>
        /// A tween put in a sequence is played by the sequence, not by the frames.
        /// </summary>
        internal void Detach()
        {
            EngineHost.OnFrame -= Frame;
        }

        public void Kill()
        {
            isKilled = true;
            Detach();
        }
    }
}
