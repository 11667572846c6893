/*
 * ScriptableObject asset for one help menu entry, holding a text id, the help panel it opens and a
 * list of nested help menus.
 */
using System.Collections.Generic;
using AlroVia.RoadTrip.Views;
using UnityEngine;

namespace AlroVia.RoadTrip.HelpInfo
{
	[CreateAssetMenu(fileName = "Assets/Resources/Help/Menus/help_menu_", menuName = "AlroVia.RoadTrip/Help/HelpMenu")]
	public class HelpMenu : ScriptableObject
	{
		[SerializeField] string textId;
		[SerializeField] HelpPanel panel;
		/// <summary>
		/// Child menus are still serialized but kept out of the default Inspector.
		/// </summary>
		[SerializeField, HideInInspector] List<HelpMenu> subMenus;

		public string TextId => textId;
		public HelpPanel Panel => panel;
		public List<HelpMenu> SubMenus => subMenus;
	}
}
