/*
 * Empty ScriptableObject asset type for info tips, creatable from the Unity asset menu.
 */
using UnityEngine;

namespace AlroVia.RoadTrip.HelpInfo
{
	[CreateAssetMenu(fileName = "Assets/Resources/Help/info_", menuName = "AlroVia.RoadTrip/Help/InfoTip")]
	public class InfoTip : ScriptableObject
	{
	
	}
}
