/*
 * ScriptableObject asset that holds the high-score entries. The getter returns the stored list
 * itself, so callers' edits change the asset's data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.Player
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/PlayerHighScoresTable",
        fileName = "Assets/Resources/player_high_scores")]
    public class PlayerHighScoresTable: ScriptableObject
    {
        [SerializeField] private List<PlayerHighScoreInfo> playerHighScoreInfos = new List<PlayerHighScoreInfo>();

        public List<PlayerHighScoreInfo> PlayerHighScoreInfos => playerHighScoreInfos;
    }
}
