/*
 * Zenject installer that logs and then binds the assigned music and sound effect player instances.
 * A player field left unassigned is not bound at all.
 */
using AlroVia.RoadTrip.Audio;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Installers
{
	public class AudioInstaller : MonoInstaller<AudioInstaller>
	{
		static readonly ILogger log = Debug.unityLogger;

		[SerializeField] MusicPlayer musicPlayer;
		[SerializeField] SfxPlayer sfxPlayer;

		public override void InstallBindings()
		{
			log.Log(LogType.Log, "AudioInstaller.InstallBindings");

			if (musicPlayer != null)
			{
				Container.BindInstance(musicPlayer);
			}

			if (sfxPlayer != null)
			{
				Container.BindInstance(sfxPlayer);
			}
		}
	}
}
