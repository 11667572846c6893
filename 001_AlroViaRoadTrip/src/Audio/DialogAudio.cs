/*
 * Exposes inspector-assigned sound effect ids for a dialog's opening and closing, read-only to
 * other code.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.Audio
{
	public class DialogAudio : MonoBehaviour
	{
		[SerializeField]
		private string openSfx;

		[SerializeField]
		private string closeSfx;

		public string OpenSfx => openSfx;
		public string CloseSfx => closeSfx;
	}
}
