/*
 * An achievement-unlocked dialog with the achievement's text and an icon from
 * Resources/Achievements.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class DialogAchievementUnlocked : Dialog
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TextMeshProUGUI unlocked;

        public void Setup(string text, string iconResourcePath)
        {
            unlocked.text = text;
            icon.sprite = Resources.Load<Sprite>($"Achievements/{iconResourcePath}");
        }
    }
}
