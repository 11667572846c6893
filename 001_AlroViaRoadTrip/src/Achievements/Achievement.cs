/*
 * Holds one achievement's id, two texts, icon resource name and a Rule delegate; ToString returns
 * only the Id.
 */
using System;

namespace AlroVia.RoadTrip.Achievements
{
	public class Achievement
	{
		public string Id { get; set; }
		public string Description { get; set; }
		public string Unlocked { get; set; }
		public string IconResource { get; set; }
		public Func<bool> Rule { get; set; }

		/// <inheritdoc />
		public override string ToString()
		{
			return Id;
		}
	}
}
