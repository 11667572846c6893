/*
 * Shows the title screen with a shuffled sprite list and the collector's edition flag, then after
 * the intro animation loads the "mapBack" scene additively and, in its callback, fades out and
 * unloads the "title" scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.GameKit.Collections;
using AlroVia.RoadTrip.Core;
using AlroVia.RoadTrip.Views;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace AlroVia.RoadTrip.Controllers
{
	public class Title : MonoBehaviour
	{
		private readonly System.Random random = new System.Random();

		[SerializeField]
		private List<Sprite> sprites;

		[SerializeField]
		private global::AlroVia.RoadTrip.Views.Title titleView;

		[Inject]
		private App app;

		// Start is called before the first frame update
		public void Start()
		{
			titleView.ShowCollectorsEdition(app.IsCollectorsEdition);
			titleView.Setup(sprites.Shuffle(random).ToList());

			titleView.AnimIn(() =>
			{
				app.LoadSceneAsync("mapBack", () =>
				{
					titleView.OnFadeOut(() => { app.UnloadSceneByNameAsync("title"); });
				}, LoadSceneMode.Additive);
			});
		}
	}
}
