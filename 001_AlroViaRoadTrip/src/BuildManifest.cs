/*
 * Loads build version and build time from a JSON text asset named "buildmanifest" in Resources,
 * then formats them with the Unity version for display.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace AlroVia.RoadTrip
{
	public class BuildManifest 
	{
		public BuildManifest()
		{
			var manifestFile = Resources.Load<TextAsset>("buildmanifest");
			if(manifestFile != null)
			{
				var dict = JsonConvert.DeserializeObject<Dictionary<string,string>>(manifestFile.text);
				// The indexer throws if the JSON lacks the "version" or "buildTime" key.
				BuildVersion = dict["version"];
				BuildTime = dict["buildTime"];
			}
		}

		public string BuildVersion
		{ get; set; }

		public string BuildTime
		 { get; set; }

		/// <summary>
		/// If either value is null or empty, for example when no manifest asset exists, only the
		/// Unity version is returned.
		/// </summary>
		public string GetInfo()
		{
			if(!string.IsNullOrEmpty(BuildVersion) && !string.IsNullOrEmpty(BuildTime))
			{
				return $"v {BuildVersion} built {BuildTime} Unity {Application.unityVersion}";
			}
			return $"Unity {Application.unityVersion}";
		}
	}
}
