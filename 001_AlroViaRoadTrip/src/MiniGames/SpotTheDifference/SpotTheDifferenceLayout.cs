/*
 * Inspector-set asset holding a camera size, X and Y bounds and a count of items to find, all
 * exposed as read-only properties.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.SpotTheDifference
{
	[CreateAssetMenu(fileName = "std_01", menuName = "AlroVia.RoadTrip/SpotTheDifference/Layout")]
	public class SpotTheDifferenceLayout : MiniGameLayoutBase
	{
		[SerializeField]
		private float cameraSize;
		public float CameraSize { get { return cameraSize; } }
		
		[SerializeField]
		private float minX;
		public float MinX { get { return minX; } }

		[SerializeField]
		private float maxX;
		public float MaxX { get { return maxX; } }

		[SerializeField]
		private float minY;
		public float MinY { get { return minY; } }

		[SerializeField]
		private float maxY;
		public float MaxY { get { return maxY; } }

		[SerializeField]
		private int numItemsToFind;
		public int NumItemsToFind { get { return numItemsToFind; } }
	}
}
