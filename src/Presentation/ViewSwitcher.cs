/*
 * Switches between the View components on this object's direct children, matching them by
 * GameObject name. Awake caches those views and force-hides each. ChangeView then shows the
 * matching view and hides every other active one, either at once or after a delay. OnViewChanging
 * fires immediately in both cases. A coroutine polls each frame until no cached view is Animating,
 * then runs the optional finish callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ViewSwitcher : MonoBehaviour
    {
        public delegate void OnFinish();

        private List<View> _cachedViews = new List<View>();

        public string CurrentView { get; private set; }
        /// <summary>
        /// Starts as an empty lambda so it can be invoked without a null check; listeners are added
        /// with +=.
        /// </summary>
        public Action<string> OnViewChanging = (string newView)=>{};

        private void Awake()
        {
            CollectViews();
            // Every view starts out with a zero-duration hide, whatever its state in the scene.
            ForceAllToHideImmediately();
        }

        private void ForceAllToHideImmediately()
        {
            foreach (var view in _cachedViews)
            {
                view.Hide(true);
            }
        }

        private void CollectViews()
        {
            foreach (Transform child in this.transform)
            {
                var view = child.GetComponent<View>();
                if (view != null)
                {
                    _cachedViews.Add(child.GetComponent<View>());
                }
            }
        }


        /// <summary>
        /// A delay of zero or less switches within this call; CurrentView changes only when the
        /// switch actually runs.
        /// </summary>
        public void ChangeView(string desiredViewName, float delay = 0.0f, OnFinish onFinish = null)
        {
            if (delay > 0.0f)
            {
                StartCoroutine(DelayedViewChange(desiredViewName, delay, onFinish));
            }
            else
            {
                ChangeViewInternal(desiredViewName, onFinish);
            }
            // Fires before a delayed switch happens, so listeners see the target name up to delay
            // seconds early.
            OnViewChanging(desiredViewName);
        }

        private void ChangeViewInternal(string viewName, OnFinish onFinish)
        {
            // Switch!
            foreach (var view in _cachedViews)
            {
                // Names must match exactly; if none matches, every active view is hidden and
                // nothing is shown.
                if (view.name.Equals(viewName))
                {
                    view.Show();
                }
                else if (view.gameObject.activeSelf)
                {
                    view.Hide();
                }
            }
            CurrentView = viewName;
            StartCoroutine(CallEventOnFinish(onFinish));
        }

        /// <summary>
        /// Checks before yielding, but views started in this same call already read Animating, so
        /// the callback waits at least until their timers run out.
        /// </summary>
        private IEnumerator CallEventOnFinish(OnFinish onFinish)
        {
            while (true)
            {
                bool done = true;
                foreach (var view in _cachedViews)
                {
                    if(view.State == View.ViewState.Animating)
                    {
                        done = false;
                        break;
                    }
                }
                if (done) break;
                yield return true;
            }
            if(onFinish != null)
            {
                onFinish();
            }
        }

        private IEnumerator DelayedViewChange(string desiredViewName, float delay, OnFinish onFinish)
        {
            yield return new WaitForSeconds(delay);
            ChangeViewInternal(desiredViewName, onFinish);
        }
      
    }
}
