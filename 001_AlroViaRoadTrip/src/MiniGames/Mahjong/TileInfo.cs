/*
 * Links a sprite to a string value. Both fields are serialized for Unity, but only Value can be
 * changed from code.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Mahjong
{
    [Serializable]
    public class TileInfo
    {
        #region Variables
        [SerializeField] private Sprite sprite;
        [SerializeField] private string value;
        #endregion

        #region Properties
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public Sprite Sprite => sprite;
        #endregion
    }
}
