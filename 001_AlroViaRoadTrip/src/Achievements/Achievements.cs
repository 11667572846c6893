/*
 * Empty asset type whose attribute only adds an editor create-menu entry.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.Achievements {
    [CreateAssetMenu(fileName = "Assets/Resources/achievements", menuName = "AlroVia.RoadTrip/Achievements")]
    public class Achievements : ScriptableObject {
    }
}
