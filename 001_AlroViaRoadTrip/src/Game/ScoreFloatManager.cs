/*
 * Spawns floating score labels on a UI canvas over a world position. Each Show method converts the
 * point through the main camera, instantiates a ScoreFloat under this object, usually nudges it to
 * stay within the canvas width, then sets its text and starts its float or fade. Amounts use group
 * separators from the injected config's number format, with yellow rich-text color for bonuses and
 * red for penalties. Start caches the canvas RectTransform the conversion needs, so no Show call
 * may come before it.
 */
using DG.Tweening;
using AlroVia.GameKit;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace AlroVia.RoadTrip.Game
{
    public class ScoreFloatManager : MonoBehaviour
    {
        private RectTransform canvasRectTransform;

        [Inject]
        private Core.Config config;

        [SerializeField]
        private Canvas canvas;

        [SerializeField]
        private ScoreFloat scoreFloatPrefab = default;

        /// <summary>
        /// World-space offset added before conversion; ShowComboBonus reuses it too.
        /// </summary>
        [SerializeField]
        private Vector3 speedBonusOffset;

        [SerializeField]
        private Vector3 hiddenItemBonusOffset;

        public void Start()
        {
            canvasRectTransform = canvas.GetComponent<RectTransform>();
        }

        public void ShowScoreWithColor(int score, Color color, Vector3 position)
        {
            var scoreFloat = InstantiatePrefab(position);
            if (scoreFloat != null)
            {
                scoreFloat.SetBody(GetNumberString(score))
                    .SetColor(color)
                    .Float(false);
            }
        }

        public void ShowScoreWithColorAndFadeOut(int score, Color color, Vector3 position)
        {
            var scoreFloat = InstantiatePrefab(position);
            if (scoreFloat != null)
            {
                scoreFloat.SetBody(GetNumberString(score))
                    .SetColor(color)
                    .SetFontSize(scoreFloat.MinFontSize)
                    .FadeOut();

            }
        }

        public void ShowScore(int score, Vector3 position)
        {
            var scoreFloat = InstantiatePrefab(position);
            if (scoreFloat != null)
            {
                AdjustPositionToFitOnScreen(scoreFloat.RectTransform, scoreFloat.Body);
                // Formatting already gives negatives their minus sign, so only zero and positive
                // scores get an explicit plus.
                if (score < 0)
                {
                    scoreFloat.SetBody(GetNumberString(score))
                        .Float(true);
                }
                else
                {
                    scoreFloat.SetBody("+" + GetNumberString(score))
                        .Float(true);
                }
            }
        }

        public void ShowHiddenBonus(int score, Vector3 position)
        {
            var scoreFloat = InstantiatePrefab(position + hiddenItemBonusOffset);
            if (scoreFloat != null)
            {
                AdjustPositionToFitOnScreen(scoreFloat.RectTransform, scoreFloat.Body);
                scoreFloat.SetBody("<color=yellow>+" + GetNumberString(score) + "</color>")
                    .Float(true);
            }
        }

        public void ShowPenalty(int score, Vector3 position)
        {
            var scoreFloat = InstantiatePrefab(position);
            if (scoreFloat != null)
            {
                AdjustPositionToFitOnScreen(scoreFloat.RectTransform, scoreFloat.Body);
                // The minus is added here, so callers pass a positive amount; a negative one would
                // show as two minus signs.
                scoreFloat.SetBody("<color=red>-" + GetNumberString(score) + "</color>")
                    .Float(true);
            }
        }

        public void ShowSpeedBonus(int speedBonus, Vector3 position)
        {
            var scoreFloat = InstantiatePrefab(position + speedBonusOffset);
            if (scoreFloat != null)
            {
                AdjustPositionToFitOnScreen(scoreFloat.RectTransform, scoreFloat.Body);
                // The translation of the SPEEDBONUS key from the I2 localization manager goes on
                // the first line, the yellow amount on the second.
                scoreFloat.SetBody(I2.Loc.LocalizationManager.GetTranslation("SPEEDBONUS") + "\n<color=yellow>+" +
                                   GetNumberString(speedBonus) + "</color>")
                    .Float(false);
            }
        }

        public void ShowComboBonus(int comboBonus, Vector3 position)
        {
            var scoreFloat = InstantiatePrefab(position + speedBonusOffset);
            if (scoreFloat != null)
            {
                AdjustPositionToFitOnScreen(scoreFloat.RectTransform, scoreFloat.Body);
                scoreFloat.SetBody("<color=yellow>+" + GetNumberString(comboBonus) + "</color>")
                    .Float(false);
            }
        }

        private string GetNumberString(int score)
        {
            // N0 means group separators and no decimals, so 12345 shows as 12,345 when the
            // config's group separator is a comma.
            return score.ToString("N0", config.NumberFormatInfo);
        }

        private ScoreFloat InstantiatePrefab(Vector3 position)
        {
            var canvasPosition =
                GameKit.RectTransformUtility.WorldToCanvasPosition(canvasRectTransform, Camera.main, position);
            var scoreFloat = Instantiate(scoreFloatPrefab, canvasPosition, Quaternion.identity);

            if (scoreFloat != null)
            {
                // worldPositionStays false keeps the instantiated position as the local position,
                // so the canvas coordinates apply relative to this object.
                scoreFloat.transform.SetParent(transform, false);
            }

            return scoreFloat;
        }

        private void AdjustPositionToFitOnScreen(RectTransform rectTransform, ILayoutElement layoutElement)
        {
            // Half the canvas width in canvas units, e.g. 1920 px at scale factor 1.5 gives 640.
            float halfScreenWidth = canvas.pixelRect.width / canvas.scaleFactor / 2;
            var halfWidth = layoutElement.preferredWidth * 0.5f;
            var position = rectTransform.anchoredPosition;
            float xMin = position.x - halfWidth;
            float xMax = position.x + halfWidth;
            // Treats x = 0 as the canvas center and moves an overflowing label so its edge meets
            // the screen edge: half width 100 at x = -600 with half screen 640 moves to -540.
            if (xMin <= -halfScreenWidth)
            {
                position.x = -halfScreenWidth + halfWidth;
                rectTransform.anchoredPosition = position;
            }
            else if (xMax >= halfScreenWidth)
            {
                position.x = halfScreenWidth - halfWidth;
                rectTransform.anchoredPosition = position;
            }
        }
    }
}
