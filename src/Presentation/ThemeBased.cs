/*
 * Lets UI components restyle themselves from a Theme through Apply, according to the ThemeObject
 * role set in objectType. ThemeBased_Color tints its own Image with the theme's colour for that
 * role.
 */
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Presentation
{
    public abstract class ThemeBased : MonoBehaviour
    {
        public ThemeObject objectType;
        public abstract void Apply(Theme theme);
    }

    public class ThemeBased_Color : ThemeBased
    {
        private Image _target;

        /// <summary>
        /// Finds the Image on first use and caches it, fetching it again if the cached reference is
        /// null.
        /// </summary>
        private Image Target
        {
            get
            {
                if (_target == null)
                {
                    _target = GetComponent<Image>();
                }

                return _target;
            }
        }

        public override void Apply(Theme theme)
        {
            Target.color = theme.GetColorByThemeObject(objectType);
        }
    }
}
