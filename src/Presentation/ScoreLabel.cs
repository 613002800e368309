/*
 * Writes a score into this object's Text; Reset, which Unity also calls in the editor, shows 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ScoreLabel : MonoBehaviour
    {
        public void UpdateValue(int score)
        {
            GetComponent<Text>().text = score.ToString();
        }

        public void Reset()
        {
            UpdateValue(0);
        }
    }
}
