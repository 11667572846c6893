/*
 * Zenject installer for app-wide services. It binds PlayerProgress as a singleton created by the
 * container and loads PlayerSettings and Config as singletons from ScriptableObject resources. It
 * then binds the app, the player profiles and the console from scene references, and logs the
 * total allocated memory.
 */
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Player;
using QFSW.QC;
using UnityEngine;
using UnityEngine.Profiling;
using Zenject;

namespace AlroVia.RoadTrip.Installers
{
	public class MainInstaller: MonoInstaller<MainInstaller>
	{
		static readonly ILogger log = Debug.unityLogger;

		[SerializeField] App app;
		[SerializeField] PlayerProfiles playerProfiles;
		[SerializeField] QuantumConsole quantumConsole;

		public override void InstallBindings()
		{
			log.Log(LogType.Log, "MainInstaller.InstallBindings");

			// add our player progress singleton instance
			Container.Bind<PlayerProgress>()
				.AsSingle();

			// Zenject instantiates a new copy of the Resources asset named player_settings, so
			// changes at runtime do not alter the asset itself.
			Container.Bind<PlayerSettings>()
				.FromNewScriptableObjectResource("player_settings")
				.AsSingle();

			Container.Bind<Config>()
				.FromNewScriptableObjectResource("config")
				.AsSingle();

			long totalMemory = Profiler.GetTotalAllocatedMemoryLong();

			log.Log(LogType.Log, $"total allocated memory {totalMemory}");

			Container.BindInstance(app);

			Container.BindInstance(playerProfiles);
			Container.BindInstance(quantumConsole);
		}
	}
}
