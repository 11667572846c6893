/*
 * Maps each match type to a score and a colour, configured as a list in an asset; GetScoreInfo
 * fetches the entry for one match type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    [System.Serializable]
    public class ScoreInfo
    {
        // =====================================================================

        public MatchType MatchType => matchType;
        public int       Score     => score;
        public Color     Color     => color;

        // =====================================================================

        [SerializeField] private MatchType              matchType;
        [SerializeField] private int                    score;
        [SerializeField] private Color                  color;
    }

    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Scoring", fileName = "Assets/Resources/MiniGames/Match3/scoring")]
    public class Scoring : ScriptableObject
    {
        // =====================================================================

        public List<ScoreInfo> ScoreInfos => scoreInfos;

        // =====================================================================

        public ScoreInfo GetScoreInfo(MatchType matchType)
        {
            // Returns null when no entry has that match type, and SingleOrDefault throws when two
            // do, so each match type belongs in the list at most once.
            return scoreInfos.SingleOrDefault(info => info.MatchType.Equals(matchType));
        }

        // =====================================================================

        [SerializeField] private List<ScoreInfo> scoreInfos = new List<ScoreInfo>();
    }
}
