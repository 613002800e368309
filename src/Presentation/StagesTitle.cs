using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class StagesTitle : MonoBehaviour
    {
        public void SetTitle(string title, bool animate = true)
        {
            if (!animate)
            {
                GetComponent<Text>().text = title;
                return;
            }

            // A flip: the text changes while the title is scaled to 0 on x.
            transform.DOScaleX(0f, 0.15f).OnComplete(() =>
            {
                GetComponent<Text>().text = title;
                transform.DOScaleX(1f, 0.15f);
            });
        }
    }
}
