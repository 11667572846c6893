/*
 * Pairs an InfoTip asset with a UI button container and exposes both as read-only properties.
 */
using AlroVia.RoadTrip.UI;
using UnityEngine;

namespace AlroVia.RoadTrip.HelpInfo
{
	public class InfoTipButton : MonoBehaviour
	{
		[SerializeField] InfoTip infoTip;
		[SerializeField] UIButtonContainer uiButtonContainer;
		
		public UIButton Button => uiButtonContainer.Button;
		public InfoTip InfoTip => infoTip;
	}
}
