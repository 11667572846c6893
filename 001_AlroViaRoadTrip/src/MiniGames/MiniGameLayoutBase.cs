/*
 * Empty ScriptableObject base type shared by mini-game layout assets such as TileSlideLayout.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames
{
    public abstract class MiniGameLayoutBase : ScriptableObject {}
}
