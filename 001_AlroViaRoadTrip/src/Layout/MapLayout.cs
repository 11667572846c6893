/*
 * ScriptableObject map layout that places equally sized RectTransforms in centered rows and works
 * out how many layout groups are needed to hold a given number of items. LayoutGroup gets a list
 * from GetColumnsForCount whose length is the row count and whose entries are the items in each
 * row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.RoadTrip.Layout
{
	[CreateAssetMenu(fileName = "Assets/Resources/Map/map_layout", menuName = "AlroVia.RoadTrip/Map/Layout")]
	public class MapLayout : ScriptableObject
	{
		[SerializeField] List<MapLayoutInfo> mapLayoutInfos;
		[SerializeField] Vector2 spacing;

		public List<MapLayoutInfo> MapLayoutInfos => mapLayoutInfos;

		public void LayoutGroup(List<RectTransform> rectTransforms)
		{
			// Every item is assumed to share the first item's size; an empty list throws here.
			var size = rectTransforms[0].sizeDelta;
			var halfSize = size * 0.5f;
			var columns = GetColumnsForCount(rectTransforms.Count);
			// Example: 4 items of height 100 with spacing.y 20 give two rows totaling 220, so y
			// starts at -110.
			float y = -((size.y * columns.Count + spacing.y * (columns.Count - 1)) * 0.5f);
			int index = 0;

			for (int i = 0; i < columns.Count; i++)
			{
				float x = -((size.x * columns[i] + spacing.x * (columns[i] - 1)) * 0.5f);

				for (int j = 0; j < columns[i]; j++)
				{
					var rect = rectTransforms[index];
					// y grows downward and is negated, so with the example above the rows land at
					// +60 and -60, top row first.
					var pos = new Vector2(x + halfSize.x, -(y + halfSize.y));
					rect.anchoredPosition = pos;
					x += size.x + spacing.x;
					index++;
				}

				y += size.y + spacing.y;
			}
		}

		List<int> GetColumnsForCount(int count)
		{
			if (count == 4)
			{
				return new List<int> { 2, 2 };
			}

			if (count == 5)
			{
				// Five items are split at random into 3+2 or 2+3, so repeated calls can differ.
				return Random.value >= 0.5f ? new List<int> { 3, 2 } : new List<int> { 2, 3 };
			}

			if (count == 6)
			{
				return new List<int> { 3, 3 };
			}

			// Any other count, including fewer than 4 or more than 6, goes in a single row.
			return new List<int> { count };
		}

		/// <summary>
		/// Walks the groups in first-appearance order, adding up their sizes until the sum reaches
		/// availableCount. For example, groups of 3, 3 and 2 with availableCount 5 return 2. If
		/// every group is needed, it returns the total group count.
		/// </summary>
		public int GetTotalGroups(int availableCount)
		{
			// group count items
			var groupings = mapLayoutInfos.GroupBy(info => info.Group);
			int groups = 0;
			int sum = 0;

			foreach (var grouping in groupings)
			{
				Debug.Log($"{grouping.Key} count {grouping.Count()}");
				groups++;
				sum += grouping.Count();

				if (sum >= availableCount) break;
			}

			return groups;
		}
	}

	[System.Serializable]
	public class MapLayoutInfo
	{
		[SerializeField] int group;

		public int Group => group;
	}
}
