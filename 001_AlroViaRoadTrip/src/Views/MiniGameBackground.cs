/*
 * At Start, replaces this object's Image sprite with GameManager's current background, drawn as a
 * Simple image; if no manager was injected or no background is set, the existing sprite is kept.
 */
using AlroVia.RoadTrip.Game;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace AlroVia.RoadTrip.Views
{
    public class MiniGameBackground : MonoBehaviour
    {
        [Inject] private GameManager gameManager;

        public void Start()
        {
            if (gameManager == null || gameManager.CurrentBackground == null) return;

            var image = GetComponent<Image>();
            image.sprite = gameManager.CurrentBackground;
            image.type = Image.Type.Simple;
        }
    }
}
