using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	public abstract class BoardBase : MonoBehaviour
	{
		public virtual void Clear()
		{
			// In the editor outside play mode children are destroyed immediately, since deferred
			// Destroy only runs during play.
			RemoveChildren(Application.isEditor && !Application.isPlaying);
		}

		private void RemoveChildren(bool isImmediate)
		{
			// Iterates from the last child down so removing a child does not shift the indices
			// still to visit.
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Transform child = transform.GetChild(i);
                
				if (isImmediate)
				{
					DestroyImmediate(child.gameObject);
				}
				else
				{
					Destroy(child.gameObject);
				}
			}
		}
	}
}
