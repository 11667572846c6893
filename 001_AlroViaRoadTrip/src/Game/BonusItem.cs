/*
 * Declares a bonus item as a kind of Item that adds no members of its own.
 */
namespace AlroVia.RoadTrip.Game
{
	public class BonusItem : Item
	{
	}
}
