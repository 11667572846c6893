/*
 * Help menu button view that sizes itself to its label text, scales in and out with DOTween, and
 * shows selection by underlining the label. Selection is stored only in the label's font style, so
 * Awake must run first to capture the original style that SetIsSelected adds the underline to or
 * restores.
 */
using DG.Tweening;
using AlroVia.GameKit.UI;
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;

namespace AlroVia.RoadTrip.HelpInfo
{
	public class HelpMenuButton : UIBehaviour
	{
		[SerializeField] TextMeshProUGUI label;
		[SerializeField] RectTransform shadow;
		[SerializeField] RectTransform button;
		[SerializeField] UIButtonContainer uiButtonContainer;
		[SerializeField] GameObject dropDown;
		[SerializeField] int minWidth;
		[SerializeField] float margin;
		[SerializeField, Range(0, 1)] float durationIn;
		[SerializeField, Range(0, 1)] float durationOut;
		[SerializeField] Ease ease;

		public UIButton Button => uiButtonContainer.Button;
		public TextMeshProUGUI Label => label;
		public HelpMenu HelpMenu { get; set; }

		FontStyles originalFontStyles;

		/// <summary>
		/// There is no separate selected flag; it is read back from the underline bit that
		/// SetIsSelected sets.
		/// </summary>
		public bool IsSelected => label.fontStyle.HasFlag(FontStyles.Underline);

		public void Awake()
		{
			originalFontStyles = label.fontStyle;
		}

		public void AdjustSize()
		{
			// Regenerates the text mesh now so textBounds matches the current text before it is
			// measured.
			label.ForceMeshUpdate();

			// Example: text 120 wide with margin 10 gives Floor(140) = 140, which a minWidth of
			// 160 raises to 160; the root, button and shadow all get this width.
			float width = Mathf.Max(minWidth, Mathf.Floor((label.textBounds.size.x + margin * 2)));

			RectTransform.sizeDelta = new Vector2(width, RectTransform.sizeDelta.y);
			button.sizeDelta = new Vector2(width, button.sizeDelta.y);
			shadow.sizeDelta = new Vector2(width, shadow.sizeDelta.y);
		}
		
		public Tween AnimIn()
		{
			// Always starts from zero scale, whatever the current scale, and grows to full size
			// with the configured ease.
			return RectTransform.DOScale(Vector3.one, durationIn).From(Vector3.zero).SetEase(ease);
		}

		public Tween AnimOut()
		{
			return RectTransform.DOScale(Vector3.zero, durationOut).SetEase(Ease.Linear);
		}

		public void SetIsSelected(bool isSelected)
		{
			label.fontStyle = isSelected ? (FontStyles.Underline + (int)originalFontStyles) : originalFontStyles;
		}

		public void SetHasDropDown(bool hasDropDown)
		{
			dropDown.SetActive(hasDropDown);
		}
	}
}
