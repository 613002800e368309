/*
 * Draws a hero from layered UI images over a coloured background, or shows a single unknown
 * placeholder instead. Apply puts each part the hero has at its sprite and offset, hides the
 * images of parts that are null, and turns the placeholder off. SetUnknown does the reverse. The
 * HeroPart overload of SetPart handles null and passes sprite and offset to the other overload.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public class HeroPreview : MonoBehaviour
    {
        [SerializeField]
        private Image _backHair;
        [SerializeField]
        private Image _body;
        [SerializeField]
        private Image _clothes;
        [SerializeField]
        private Image _mouth;
        [SerializeField]
        private Image _eyes;
        [SerializeField]
        private Image _frontHair;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Image _unknown;

        /// <summary>
        /// Shows the parts the hero has; images of missing parts are hidden.
        /// </summary>
        public void Apply(Hero hero)
        {
            // Both hair layers come from one hairs object, so a hero without hairs loses front and
            // back hair together.
            if (hero.hairs != null)
            {
                SetPart(_backHair, hero.hairs.hairsBack, hero.hairs.hairsBackOffset);
                SetPart(_frontHair, hero.hairs.hairsFront, hero.hairs.hairsFrontOffset);
            }
            else
            {
                _backHair.enabled = false;
                _frontHair.enabled = false;
            }

            SetPart(_body, hero.body);
            SetPart(_clothes, hero.clothes);
            SetPart(_mouth, hero.mouth);
            SetPart(_eyes, hero.eyes);

            _background.color = hero.backgroundColor;
            _unknown.enabled = false;
        }

        public void SetUnknown()
        {
            // Only the part images are hidden; the background keeps its last colour, which
            // SetBackgroundColor can change separately.
            _backHair.enabled = false;
            _body.enabled = false;
            _clothes.enabled = false;
            _mouth.enabled = false;
            _eyes.enabled = false;
            _frontHair.enabled = false;
            _unknown.enabled = true;
        }

        public void SetBackgroundColor(Color color)
        {
            _background.color = color;
        }

        public bool IsUnknownSpriteEnabled()
        {
            return _unknown.enabled;
        }

        private void SetPart(Image image, HeroPart part)
        {
            if (part != null)
            {
                SetPart(image, part.sprite, part.offset);
            }
            else
            {
                image.enabled = false;
            }
        }

        private void SetPart(Image image, Sprite sprite, Vector2 offset)
        {
            image.sprite = sprite;
            // The offset becomes the image's anchored position, so it is measured from the image's
            // anchors in its parent.
            image.GetComponent<RectTransform>().anchoredPosition = offset;
            image.enabled = true;
        }
    }
}
