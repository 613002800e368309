/*
 * Defines the contract that View drives for each UI element animation: Prepare once, launch a show
 * or hide with a duration, Kill to end a running tween, and read State for progress.
 */
using UnityEngine;
using DG.Tweening;

namespace BRARIVEL.FaceGuess.Presentation
{
    public enum UIAnimationState
    {
        Undefined,
        Visible,
        Invisible,
        Animating
    }

    public abstract class UIAnimation : MonoBehaviour
    {
        public UIAnimationState State { get; protected set; }

        public abstract void Kill();
        public abstract void Prepare();
        public abstract void LaunchShowAnimation(float duration);
        public abstract void LaunchHideAnimation(float duration);
    }
}
