/*
 * Defines a theme (a background sprite and colors for UI elements) and a component that holds the
 * list of themes. GetColorByThemeObject maps four ThemeObject values to their colors.
 */
using System;
using System.Collections.Generic;
using BRARIVEL.FaceGuess.Presentation;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    [Serializable]
    public class Theme
    {
        public Sprite background;
        public int value = 5;

        public Color buttonColor            = Color.white;
        public Color buttonLabelColor       = Color.white;
        public Color notificationsColor     = Color.white;
        public Color payButtonColor         = Color.white;
        public Color heroBackground         = Color.white;

        public Color GetColorByThemeObject(ThemeObject themeObject)
        {
            switch (themeObject)
            {
                case ThemeObject.Button:          return buttonColor;
                case ThemeObject.ButtonLabel:     return buttonLabelColor;
                case ThemeObject.Notification:    return notificationsColor;
                case ThemeObject.PayButton:       return payButtonColor;
            }

            // Any ThemeObject value without a case above gets white. heroBackground is never
            // returned by this method.
            return Color.white;
        }
    }
    
    public class ThemesDatabase : MonoBehaviour
    {
        public List<Theme> themes = new List<Theme>();
    }
}
