/*
 * Lists the levels of one mini-game mode, each with a resource path and a collectors-edition flag,
 * and filters or counts them by edition. The collectors edition sees every level, and the standard
 * edition sees only the unflagged ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.MiniGames;
using AlroVia.RoadTrip.MiniGames.BlockSlide;
using AlroVia.RoadTrip.MiniGames.Jigsaw;
using AlroVia.RoadTrip.MiniGames.Mahjong;
using AlroVia.RoadTrip.MiniGames.Match3;
using AlroVia.RoadTrip.MiniGames.Solitaire;
using AlroVia.RoadTrip.MiniGames.SpotTheDifference;
using AlroVia.RoadTrip.MiniGames.TileSlide;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [Serializable]
    public class GameModeLevelInfo
    {
        [SerializeField] private MiniGameLayoutBase obj;
        [SerializeField] private string path;
        [SerializeField] private bool isCollectorsEdition;

        public string Path => path;
        public bool IsCollectorsEdition => isCollectorsEdition;
    }

    [CreateAssetMenu(fileName = "Assets/Resources/MiniGames/_levels",
        menuName = "AlroVia.RoadTrip/MiniGames/MiniGame Levels")]
    public class GameModeLevels : ScriptableObject
    {
        [SerializeField] private GameMode gameMode;
        [SerializeField] private List<GameModeLevelInfo> levels;

        public List<GameModeLevelInfo> Levels => levels;
        public GameMode Mode => gameMode;

        public IEnumerable<GameModeLevelInfo> GetGameModeLevelsForEdition(bool isCollectorsEdition)
        {
            // The collectors branch returns the list itself, so later changes to it are visible;
            // the other branch is a lazy LINQ filter that runs again on every enumeration.
            return isCollectorsEdition
                ? levels
                : levels.Where(info => !info.IsCollectorsEdition);
        }

        public int GetCount(bool isCollectorsEdition)
        {
            // A null list counts as 0. Example: 5 levels with 2 flagged give 3 for the standard
            // edition and 5 for the collectors edition.
            return !isCollectorsEdition
                ? levels?.Count(info => !info.IsCollectorsEdition) ?? 0
                : levels?.Count ?? 0;
        }
    }
}
