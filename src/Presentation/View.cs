/*
 * Shows and hides a UI panel by running all of its UIAnimation components together while tracking
 * an overall state. Awake prepares each animation. Show and Hide first stop pending coroutines and
 * complete running tweens, then activate the object, launch the animations and schedule the state
 * change after a fixed duration. Hide also polls every frame until no animation is Animating, then
 * deactivates the object. The overall state is timer-driven, not taken from the tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class View : MonoBehaviour
    {
        public enum ViewState
        {
            Undefined,
            Visible,
            Invisible,
            Animating,
        }

        public ViewState State { get { return _state; }}

        [SerializeField]
        private List<UIAnimation> _animations = new List<UIAnimation>();
        [SerializeField]
        private float _duration = 0.77f;

        /// <summary>
        /// Starts as Undefined, so the first Show or Hide never returns early.
        /// </summary>
        private ViewState _state;

        private void Awake()
        {
            foreach (var anim in _animations)
            {
                anim.Prepare();
            }
        }

        public void CollectElements()
        {
            var animations = GetComponents<UIAnimation>();
            _animations = new List<UIAnimation>(animations);
        }

        public void Show()
        {
            // Only a fully visible view is skipped; a view still animating out can be shown again,
            // which cancels the hide.
            if (_state == ViewState.Visible) return;

            // Stopping coroutines cancels a pending SetActiveOnFinish from an earlier Hide, which
            // would otherwise switch the view off mid-show.
            PrepareToAnimate();

            // Activation has to come before StartCoroutine, which can't start coroutines on an
            // inactive object.
            gameObject.SetActive(true);
            _state = ViewState.Animating;
            foreach (var anim in _animations)
            {
                anim.LaunchShowAnimation(_duration);
            }
            StartCoroutine(ViewStateUpdate(ViewState.Visible));
        }

        public void Hide(bool force = false)
        {
            if (_state == ViewState.Invisible) return;

            PrepareToAnimate();

            gameObject.SetActive(true);
            _state = ViewState.Animating;
            foreach (var anim in _animations)
            {
                // Forcing passes zero as the tween duration, so the elements jump straight to
                // their hidden positions.
                anim.LaunchHideAnimation(force ? 0f : _duration);
            }
            StartCoroutine(ViewStateUpdate(ViewState.Invisible));
            StartCoroutine(SetActiveOnFinish(false));
        }


        private void PrepareToAnimate()
        {
            // Stops the timer and deactivation coroutines of any earlier Show or Hide before new
            // ones start.
            StopAllCoroutines();
            foreach (var anim in _animations)
            {
                // Each Kill completes its element's tween, so elements jump to where the previous
                // animation would end before the new one begins.
                anim.Kill();
            }
        }

        private IEnumerator ViewStateUpdate(ViewState viewState)
        {
            yield return new WaitForSeconds(_duration);
            _state = viewState;

        }

        /// <summary>
        /// Checks once per frame, starting the frame after launch, and applies the requested active
        /// flag once no element reports Animating.
        /// </summary>
        private IEnumerator SetActiveOnFinish(bool active)
        {
            while (true)
            {
                yield return null;
                bool done = true;
                // All of the animations must finished in order to deavtivate the object
                foreach (var anim in _animations)
                {
                    if(anim.State == UIAnimationState.Animating)
                    {
                        done = false;
                        break;
                    }
                }
                if(done)
                {
                    this.gameObject.SetActive(active);
                    break;
                }
            }
           
        }

        private IEnumerator DelayedNextAnimation(float delay, bool hide)
        {
            yield return new WaitForSeconds(delay);
            if(hide)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }
}
