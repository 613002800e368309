/*
 * Holds one language's strings as an asset together with its flag sprite. GetText scans the
 * id/text pairs in order and returns the first match, so a duplicated id never reaches its later
 * entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    [CreateAssetMenu(fileName = "lang.asset", menuName = "BRARIVEL/New Localization", order = 0)]
    public class LocalizationData : ScriptableObject
    {
        public Sprite flagSprite;
        public SystemLanguage language = SystemLanguage.English;
            
        [SerializeField] private List<Element> _elements = new List<Element>();

        public string GetText(string id)
        {
            foreach (Element element in _elements)
            {
                if (element.id == id)
                    return element.text;
            }

            // A missing id comes back wrapped in braces, for example "title" gives "{title}", so
            // untranslated keys show up in the UI instead of throwing.
            return $"{{{id}}}";
        }

        [Serializable] private struct Element{
            public string id;
            public string text;
        }
    }
}
