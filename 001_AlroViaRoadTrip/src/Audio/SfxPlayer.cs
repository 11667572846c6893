/*
 * Plays sound effects from the AudioSource children of this object, looked up by child name;
 * unknown ids are silently ignored. Volume is the mixer's "sfxVol" decibel parameter, set from
 * PlayerSettings at Start, with the same mute-and-restore scheme as MusicPlayer.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace AlroVia.RoadTrip.Audio
{
	public class SfxPlayer : MonoBehaviour
	{
		private static readonly ILogger log = Debug.unityLogger;

		private Dictionary<string, AudioSource> audioSources;
		private float currentVolume;
		private bool isMuted;

		[Inject]
		private PlayerSettings playerSettings;

		[SerializeField]
		private AudioMixer audioMixer;

		public void Awake()
		{
			audioSources = gameObject.GetComponentsInChildren<AudioSource>().ToDictionary(source => source.name);
		}

		public void Start()
		{
			SetVolumeFromUserSettings();
		}

		public void SetVolumeFromUserSettings()
		{
			SetVolume(playerSettings.ConvertToDb(playerSettings.SfxVolume));
		}

		public void Stop(string sfxId)
		{
			if (audioSources.ContainsKey(sfxId) && audioSources[sfxId].isPlaying)
			{
				audioSources[sfxId].Stop();
			}
		}

		/// <summary>
		/// Unlike Play, this does nothing while the effect is sounding, so a repeated call cannot
		/// restart it.
		/// </summary>
		public void PlayOnly(string sfxId)
		{
			if (audioSources.ContainsKey(sfxId) && !audioSources[sfxId].isPlaying)
			{
				audioSources[sfxId].Play();
			}
		}

		public void Play(string sfxId)
		{
			if (audioSources.ContainsKey(sfxId))
			{
				audioSources[sfxId].Play();
			}
		}

		public void PlayDelayed(string sfxId, float delay)
		{
			if (audioSources.ContainsKey(sfxId))
			{
				// The delay is in seconds and counts from this call.
				audioSources[sfxId].PlayDelayed(delay);
			}
		}

		public void Mute(bool isMuted)
		{
			this.isMuted = isMuted;
			// Muting drops the mixer to -80 dB; unmuting reapplies the level last passed to
			// SetVolume.
			var volume = isMuted ? -80.0f : currentVolume;

			if (audioMixer != null)
			{
				audioMixer.SetFloat("sfxVol", volume);
			}
		}

		public void SetVolume(float volume)
		{
			currentVolume = volume;

			if (isMuted)
			{
				return;
			}

			if (audioMixer != null)
			{
				audioMixer.SetFloat("sfxVol", volume);
			}
		}

		public float GetVolume()
		{
			var result = 0.0f;

			if (audioMixer != null)
			{
				audioMixer.GetFloat("sfxVol", out result);
			}

			return result;
		}
	}
}
