/*
 * Supplies I2 Localization parameter values: each of the four SEQUENCE_* names returns the
 * sequence timing for the matching difficulty, formatted with the invariant culture so a value
 * such as 2.5 renders with a period in any locale.
 */
using System.Globalization;
using I2.Loc;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Player;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers {
	/// <summary>
	///     Called from I2 plugin to get the global parameters.
	/// </summary>
	public class DialogHelpGlobalParams : RegisterGlobalParameters {
		[SerializeField]
		private SequenceTimings sequenceTimings;

		public override string GetParameterValue(string ParamName) {
			if (ParamName == "SEQUENCE_EASY") {
				var timing = sequenceTimings.GetTimingForDifficulty(PlayerSettings.Difficulty.Easy);
				return timing.ToString(CultureInfo.InvariantCulture);
			}

			if (ParamName == "SEQUENCE_RELAXED") {
				var timing = sequenceTimings.GetTimingForDifficulty(PlayerSettings.Difficulty.Relaxed);
				return timing.ToString(CultureInfo.InvariantCulture);
			}

			if (ParamName == "SEQUENCE_TIMED") {
				var timing = sequenceTimings.GetTimingForDifficulty(PlayerSettings.Difficulty.Timed);
				return timing.ToString(CultureInfo.InvariantCulture);
			}

			if (ParamName == "SEQUENCE_HARD") {
				var timing = sequenceTimings.GetTimingForDifficulty(PlayerSettings.Difficulty.Hard);
				return timing.ToString(CultureInfo.InvariantCulture);
			}

			// Any other parameter name returns null.
			return null;
		}
	}
}
