/*
 * Serializable, read-only data for one finale question: its text, an optional image and its answer
 * strings.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
	[System.Serializable]
	public class FinaleQuestionInfo
	{
		[SerializeField] string question;
		[SerializeField] Sprite sprite;
		[SerializeField] string[] answers;

		public string Question => question;
		public Sprite Sprite => sprite;
		public string[] Answers => answers;
	}
}
