/*
 * A badge that shows an achievement's text with an icon loaded from Resources/Achievements, and
 * keeps Badge's open sound and timed close.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class BadgeAchievementUnlocked : Badge
    {
        [SerializeField]
        private TextMeshProUGUI description;
        [SerializeField]
        private Image icon;

        public void Setup(string text, string iconResourcePath)
        {
            description.text = text;
            icon.sprite = Resources.Load<Sprite>($"Achievements/{iconResourcePath}");
        }
    }
}
