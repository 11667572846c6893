/*
 * Zenject installer that logs and then binds four scene references as instances: the achievements
 * manager, the transition manager, the game manager and the debug cheats. Unlike the audio and UI
 * installers, it binds each field without a null check.
 */
using AlroVia.RoadTrip.Achievements;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Installers
{
	public class GameInstaller: MonoInstaller<GameInstaller>
	{
		static readonly ILogger log = Debug.unityLogger;

		[SerializeField] AchievementsManager achievementsManager;
		[SerializeField] TransitionManager transitionManager;
		[SerializeField] GameManager gameManager;
		[SerializeField] DebugCheats debugCheats;

		public override void InstallBindings()
		{
			log.Log(LogType.Log, "GameInstaller.InstallBindings");
			
			Container.BindInstance(achievementsManager);
			Container.BindInstance(transitionManager);
			Container.BindInstance(gameManager);
			Container.BindInstance(debugCheats);
		}
	}
}
