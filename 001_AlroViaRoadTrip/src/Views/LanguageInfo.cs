using System;
using UnityEngine;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// One language offered in the languages dialog: its code, the term of its name and its flag.
    /// </summary>
    [Serializable]
    public class LanguageInfo
    {
        [SerializeField] private string code;
        [SerializeField] private string term;
        [SerializeField] private Sprite sprite;

        public string Code => code;
        public string Term => term;
        public Sprite Sprite => sprite;
    }
}
