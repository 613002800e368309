/*
 * Each frame writes the diamond count from GameData into the Text found on this object at Awake.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class Diamonds : MonoBehaviour
    {
        private Text _text;

        private void Awake()
        {
            _text = GetComponent<Text>();
        }

        private void Update()
        {
            _text.text = GameController.Instance.gameData.Diamonds.ToString();
        }
    }
}
