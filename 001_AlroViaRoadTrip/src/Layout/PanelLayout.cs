/*
 * UI layout that centers the active child RectTransforms horizontally in one row with fixed
 * spacing. When they would not fit in this transform's width, UpdateLayout either gives every
 * panel an equal width that fills the space or shrinks the gap between panels. It then places the
 * panels from left to right.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.GameKit.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.Layout
{
	public class PanelLayout : UIBehaviour
	{
		[SerializeField] int spacing;

		public void UpdateLayout(bool isWidthAdjusted)
		{
			var panels = GetPanels().ToList();
			int space = spacing;
			int totalSpacing = (panels.Count - 1) * space;

			float totalWidth = CalcTotalWidth(panels);
			float width = totalWidth + totalSpacing;

			if (width >= RectTransform.rect.width)
			{
				if (isWidthAdjusted)
				{
					AdjustPanelWidths(panels, totalSpacing);
				}
				else
				{
					// Example: a parent 500 wide and three panels totaling 460 give (500 - 460) /
					// 2 = 20, truncated to an int. If the panels alone are wider than the parent,
					// the result is negative and the panels overlap.
					space = (int)((RectTransform.rect.width - totalWidth) / (panels.Count - 1));
					totalSpacing = (panels.Count - 1) * space;
				}

				width = CalcTotalWidth(panels) + totalSpacing;
			}

			float x = -(width * 0.5f);

			foreach (var panel in panels)
			{
				float halfWidth = panel.sizeDelta.x * 0.5f;

				panel.anchoredPosition = new Vector2(x + halfWidth, panel.anchoredPosition.y);
				x += panel.sizeDelta.x + space;
			}
		}

		void AdjustPanelWidths(IReadOnlyCollection<RectTransform> panels, int totalSpacing)
		{
			// The configured spacing is kept, and the width that remains is split equally among
			// the panels.
			float width = (RectTransform.rect.width - totalSpacing) / panels.Count;

			foreach (var panel in panels)
			{
				panel.sizeDelta = new Vector2(width, panel.sizeDelta.y);
			}
		}

		float CalcTotalWidth(IEnumerable<RectTransform> panels)
		{
			return panels.Sum(rt => rt.sizeDelta.x);
		}

		IEnumerable<RectTransform> GetPanels()
		{
			for (var i = 0; i < RectTransform.childCount; i++)
			{
				var rt = RectTransform.GetChild(i) as RectTransform;

				// Children that are not RectTransforms, and children that are inactive in the
				// hierarchy, are skipped, so they take up no space.
				if (rt == null || !rt.gameObject.activeInHierarchy) continue;

				yield return rt;
			}
		}
	}
}
