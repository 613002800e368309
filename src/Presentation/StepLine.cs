/*
 * Shows one step transform at a time and resets to the first step on each enable. Next advances
 * one step and wraps back to step 0 after the last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class StepLine : MonoBehaviour
    {
        private int _current;

        [SerializeField]
        private List<Transform> _stepsElements = new List<Transform>();

        private void OnEnable()
        {
            Set(0);
        }

        public void Set(int idx)
        {
            // idx is not checked, so a value outside the list hides every step.
            for (var i = 0; i < _stepsElements.Count; i++)
                if (i == idx)
                    _stepsElements[i].gameObject.SetActive(true);
                else
                    _stepsElements[i].gameObject.SetActive(false);

            _current = idx;
        }

        public void Next()
        {
            if (_current >= _stepsElements.Count - 1)
                Set(0);
            else
                Set(++_current);
        }
    }
}
