/*
 * Declares an empty component with no fields or behavior.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class ValueLabel : MonoBehaviour
    {
    }
}
