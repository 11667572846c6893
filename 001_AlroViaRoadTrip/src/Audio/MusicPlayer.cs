/*
 * Plays background music from the AudioSource children of this object, indexed by child name in
 * Awake. Tracks run as a shuffled endless playlist, step one at a time in dictionary order, start
 * with an optional fade-in, or crossfade from the current track. Volume is the mixer's "musicVol"
 * decibel parameter, read from PlayerSettings at Start. Muting drives it to -80 while the last
 * requested level is kept so unmuting restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using AlroVia.GameKit.Collections;
using AlroVia.RoadTrip.Player;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace AlroVia.RoadTrip.Audio
{
	public class MusicPlayer : MonoBehaviour
	{
		private static readonly ILogger log = Debug.unityLogger;

		private AudioSource audioSource;
		/// <summary>
		/// Child sources keyed by GameObject name; ToDictionary throws if two children share a
		/// name.
		/// </summary>
		private Dictionary<string, AudioSource> audioSources;
		/// <summary>
		/// Shared by PlayTracks, LoopTracks and Play(float), so mixing those calls moves the same
		/// position.
		/// </summary>
		private int trackIndex;
		private float currentVolume;
		private bool isMuted;

		[Inject]
		private PlayerSettings playerSettings;

		[SerializeField]
		private AudioMixer audioMixer;

		[SerializeField, Range(0, 10)]
		private float crossFadeTime;

		[SerializeField, Range(0, 1)]
		private float maxVolume;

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
			SetVolume(playerSettings.ConvertToDb(playerSettings.MusicVolume));
		}

		public void Stop()
		{
			if (audioSource != null)
			{
				audioSource.Stop();
			}
		}

		public string GetTrackName()
		{
			return audioSource != null && audioSource.isPlaying ? audioSource.name : "";
		}

		public void PlayTracks()
		{
			// A fresh generator per call gives each playlist a new order; with no child sources
			// the indexing below throws.
			var random = new System.Random();
			var shuffledSources = audioSources.Values.Shuffle(random).ToList();

			if (audioSource != null && audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			trackIndex = 0;
			audioSource = shuffledSources[trackIndex];
			audioSource.Play();
			log.Log($"playing {audioSource.clip.name} length {audioSource.clip.length}");
			// An earlier playlist loop is stopped, so only this one advances the tracks.
			StopAllCoroutines();
			StartCoroutine(LoopTracks(shuffledSources));
		}

		private IEnumerator LoopTracks(List<AudioSource> tracks)
		{
			while (audioSource != null)
			{
				// Waits one clip length, then wraps around, so three tracks play in the order 0,
				// 1, 2, 0, 1 and so on.
				yield return new WaitForSeconds(audioSource.clip.length);

				trackIndex++;

				if (trackIndex >= tracks.Count)
				{
					trackIndex = 0;
				}

				audioSource = tracks[trackIndex];
				audioSource.Play();
				log.Log($"playing {audioSource.clip.name} length {audioSource.clip.length}");
			}
		}

		public void Play(float duration = 0f)
		{
			if (trackIndex >= audioSources.Count)
			{
				trackIndex = 0;
			}

			if (audioSource != null && audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			// Post-increment plays key trackIndex and leaves the index on the next key for the
			// following call.
			Play(audioSources.Keys.ToList()[trackIndex++], duration);
		}

		private void Play(string musicId, float duration = 0f)
		{
			if (!audioSources.ContainsKey(musicId))
			{
				return;
			}

			audioSource = audioSources[musicId];

			if (audioSource.isPlaying)
			{
				log.LogFormat(LogType.Warning, "{0} already playing!", musicId);
			}

			// A fade left by an earlier crossfade is killed, so it can neither silence nor stop this
			// track.
			audioSource.DOKill();
			// With a duration the track starts silent and DOTween raises it linearly to maxVolume;
			// with zero it starts at full level.
			audioSource.volume = duration > 0 ? 0 : maxVolume;
			audioSource.Play();

			if (duration > 0)
			{
				audioSource.DOFade(maxVolume, duration).SetEase(Ease.Linear);
			}

			log.LogFormat(LogType.Log, "playing music track {0} duration {1}", audioSource.name,
				duration);
		}

		public void CrossFade(string musicId)
		{
			if (!audioSources.ContainsKey(musicId))
			{
				return;
			}

			// A request for the track already playing is ignored, so it never fades against
			// itself.
			if (audioSources[musicId].isPlaying)
			{
				log.LogFormat(LogType.Warning, "{0} already playing!", musicId);
				return;
			}

			if (audioSource == null)
			{
				Play(musicId);
			}
			else
			{
				var fadeInSource = audioSources[musicId];
				var fadeOutSource = audioSource;

				// The pointer moves first, so later calls act on the incoming track while the old
				// one still fades.
				audioSource = fadeInSource;

				fadeInSource.volume = 0;
				fadeInSource.Play();
				fadeInSource.DOKill();
				fadeInSource.DOFade(maxVolume, crossFadeTime).SetEase(Ease.Linear);

				fadeOutSource.DOKill();
				// The outgoing track stops only when its fade to silence finishes, crossFadeTime
				// seconds later.
				fadeOutSource.DOFade(0, crossFadeTime).SetEase(Ease.Linear).OnComplete(fadeOutSource.Stop);
			}

			log.LogFormat(LogType.Log, "playing music track {0}", audioSource.name);
		}

		public void Mute(bool isMuted)
		{
			this.isMuted = isMuted;
			// -80 dB is the mixer's floor and serves as silence; currentVolume is left untouched
			// for unmuting.
			var volume = isMuted ? -80.0f : currentVolume;

			if (audioMixer != null)
			{
				audioMixer.SetFloat("musicVol", volume);
			}
		}

		public void SetVolume(float volume)
		{
			currentVolume = volume;

			// While muted only the stored level changes; the mixer stays at -80 until Mute(false).
			if (isMuted)
			{
				return;
			}

			if (audioMixer != null)
			{
				audioMixer.SetFloat("musicVol", volume);
			}
		}

		public float GetVolume()
		{
			var result = 0.0f;

			if (audioMixer != null)
			{
				audioMixer.GetFloat("musicVol", out result);
			}

			return result;
		}
	}
}
