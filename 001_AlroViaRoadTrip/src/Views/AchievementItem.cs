/*
 * Fills one achievement row with its text and an icon from Resources/Achievements. The row is
 * dimmed while the achievement is still locked.
 */
using AlroVia.GameKit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class AchievementItem : UIBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI description;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        [Range(0,1)]
        private float alpha;
        
        public void Setup(string text, string iconResourcePath, bool isUnlocked)
        {
            description.text = text;
            icon.sprite = Resources.Load<Sprite>($"Achievements/{iconResourcePath}");
            // Locked rows use the serialized alpha (0..1), and unlocked rows are fully opaque.
            canvasGroup.alpha = isUnlocked ? 1.0f : alpha;
        }
    }
}
