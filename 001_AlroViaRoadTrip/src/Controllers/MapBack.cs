/*
 * On start, plays the map view's fade-in and state animation and then loads the main menu; if the
 * view cannot animate in, it passes the states to the view's return handler instead.
 */
using System.Collections.Generic;
using AlroVia.RoadTrip.Views;
using QFSW.QC;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    public class MapBack : ControllerBase
    {
        private static readonly ILogger log = Debug.unityLogger;
        
        [SerializeField]
        private AlroVia.RoadTrip.Views.MapBack mapBackView;

        [SerializeField]
        private List<string> states;

        public void Start()
        {
            log.Log("loaded states previous active scene " + app.PreviousActiveScene);

            if (mapBackView.GetCanAnimIn())
            {
                mapBackView.OnFadeIn(() =>
                {
                    // The state animation starts only when the view invokes the fade-in callback,
                    // and the main menu load waits for the animation's own callback, so the three
                    // steps run in sequence.
                    mapBackView.AnimIn(states, () =>
                    {
                        gameManager.LoadMainMenu(null);    
                    });
                });
            }
            else
            {
                mapBackView.OnReturnToMapBack(states);    
            }
        }
    }
}
