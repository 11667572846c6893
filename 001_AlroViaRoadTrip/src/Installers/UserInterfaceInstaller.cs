/*
 * Zenject installer for the user interface. It always binds Dialog.Factory as a single
 * container-created instance, then binds the UI canvas, animator and score float manager, each
 * only when it is assigned.
 */
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.UI;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Installers
{
	public class UserInterfaceInstaller: MonoInstaller<UserInterfaceInstaller>
	{
		static readonly ILogger log = Debug.unityLogger;
		
		[SerializeField] UIAnimator uiAnimator;
		[SerializeField] UICanvas uiCanvas;
		[SerializeField] ScoreFloatManager scoreFloatManager;

		public override void InstallBindings()
		{
			log.Log(LogType.Log, "UserInterfaceInstaller.InstallBindings");
			
			Container.Bind<Dialog.Factory>().AsSingle();

			if (uiCanvas != null)
			{
				Container.BindInstance(uiCanvas);
			}

			if (uiAnimator != null)
			{
				Container.BindInstance(uiAnimator);
			}

			if (scoreFloatManager != null)
			{
				Container.BindInstance(scoreFloatManager);
			}
		}
	}
}
