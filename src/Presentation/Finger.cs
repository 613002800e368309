/*
 * Shows a hint hand that grows and shrinks three times and then hides, chaining each scale tween's
 * completion into the next pulse.
 */
using DG.Tweening;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class Finger : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _hand;

        private const int Pulses = 3;
        private const float PulseTime = 0.3f;

        private void Awake()
        {
            _hand.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the hint hand, pulses it a few times, then hides it.
        /// </summary>
        public void TriggerAnimation()
        {
            // Drops pulses left from an earlier call without completing them, so their callbacks
            // never run and only the new chain goes on.
            _hand.DOKill(false);
            _hand.localScale = Vector3.one;
            _hand.gameObject.SetActive(true);
            Pulse(Pulses);
        }

        /// <summary>
        /// Each pulse takes 0.6 s, so three pulses hide the hand after 1.8 s.
        /// </summary>
        private void Pulse(int left)
        {
            if (left <= 0)
            {
                _hand.gameObject.SetActive(false);
                return;
            }

            _hand.DOScale(1.2f, PulseTime).OnComplete(() =>
            {
                _hand.DOScale(1f, PulseTime).OnComplete(() => Pulse(left - 1));
            });
        }
    }
}
