/*
 * Slides a RectTransform between its resting anchored position and that position minus a
 * serialized offset with DOTween. State becomes Animating at launch and Visible or Invisible in
 * the tween's completion callback.
 */
using UnityEngine;
using DG.Tweening;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class UIAnimation_RectTransformMove : UIAnimation
    {
        [SerializeField]
        private RectTransform _target;
        [SerializeField]
        private Ease _easing;

        /// <summary>
        /// Resting position captured by Prepare; until Prepare runs it stays zero, so animations
        /// would be centred on the origin.
        /// </summary>
        private Vector2 _initPosition = Vector2.zero;
        [SerializeField]
        private Vector2 _move = Vector2.zero;

        public override void LaunchHideAnimation(float duration)
        {
            State = UIAnimationState.Animating;
            _target.DOAnchorPos(_initPosition - _move, duration).SetEase(_easing).OnComplete(() =>
            {
                State = UIAnimationState.Invisible;
            });
        }

        public override void LaunchShowAnimation(float duration)
        {
            State = UIAnimationState.Animating;
            // Snaps to the hidden spot before sliding in: with rest (0,0) and move (0,-400) the
            // element starts at (0,400) and slides to (0,0).
            _target.anchoredPosition = _initPosition - _move;
            _target.DOAnchorPos(_initPosition, duration).SetEase(_easing).OnComplete(() =>
            {
                State = UIAnimationState.Visible;
            });
        }

        public override void Kill()
        {
            // Passing true completes the running tween instead of dropping it, so the target jumps
            // to its end value and OnComplete still updates State.
            _target.DOKill(true);
        }

        public override void Prepare()
        {
            _initPosition = _target.anchoredPosition;
            State = UIAnimationState.Visible;
        }
    }
}
