/*
 * Base for dialogs that play open and close sounds named by an optional DialogAudio component,
 * using an injected SfxPlayer. The nested Factory creates dialogs from prefabs through the Zenject
 * container, which fills injected fields such as sfxPlayer.
 */
using System;
using JetBrains.Annotations;
using AlroVia.RoadTrip.Audio;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Views
{
	public class Dialog : UICanvasGroup
	{
		[Inject]
		private SfxPlayer sfxPlayer;

		protected override void OnBeforeOpen()
		{
			var dialogAudio = GetComponent<DialogAudio>();
			if (dialogAudio != null)
			{
				PlaySfx(dialogAudio.OpenSfx);
			}
			// The sound is started before the base open runs.
			base.OnBeforeOpen();
		}

		protected override void OnBeforeClose()
		{
			var dialogAudio = GetComponent<DialogAudio>();
			if (dialogAudio != null)
			{
				PlaySfx(dialogAudio.CloseSfx);
			}
			base.OnBeforeClose();
		}

		protected void PlaySfx(string sfxId)
		{
			if (sfxPlayer != null && !string.IsNullOrEmpty(sfxId))
			{
				sfxPlayer.Play(sfxId);
			}
		}
		
		[UsedImplicitly]
		public class Factory
		{
			private readonly DiContainer container;

			public Factory (DiContainer container)
			{
				this.container = container;
			}
			
			/// <summary>
			/// InstantiatePrefabForComponent creates the prefab, injects its dependencies and
			/// returns its TDialog component.
			/// </summary>
			public TDialog Create<TDialog>(UnityEngine.Object prefab) where TDialog : Component
			{
				return container.InstantiatePrefabForComponent<TDialog>(prefab);
			}
		}
	}
}
