/*
 * Defines the shared shape of Match3 level goals and the serialized numbers they read. Setup hands
 * a goal its GoalTargets and TileTargetInfo list, and it must run before other calls because those
 * fields start null. Subclasses call the base FillTargets to hide every panel, then show their
 * own, and report progress through UpdateTargets and GetIsGoalComplete. Texts are fetched through
 * the I2 localization manager, and running out of moves is signalled through OutOfMovesEvent.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using AlroVia.RoadTrip.Views;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3.Goals
{
    [System.Serializable]
    public class GoalTargets
    {
        // =====================================================================

        public bool IsAllFilledCleared => count == -1;

        public int Score => score;
        public int Moves => moves;
        public int Count => count;

        // =====================================================================

        [SerializeField] private int                    score;
        [SerializeField] private int                    moves;
        [SerializeField] private int                    count = -1;
    }

    [System.Serializable]
    public class TileTargetInfo
    {
        // =====================================================================

        public int ClearedCount { get; set; }

        public int TileTypeIndex => tileTypeIndex;
        public int Count         => count;

        // =====================================================================

        [SerializeField] private int                             tileTypeIndex;
        [SerializeField] private int                             count;
    }

    public abstract class GoalBase : ScriptableObject
    {
        // =====================================================================

        public virtual bool                  ShowNumMoves => false;
        public virtual bool                  ShowMinScore => false;

        public         int                   NumMoves   => goalTargets.Moves;
        public         int                   MinScore   => goalTargets.Score;

        // =====================================================================

        public event Action OutOfMovesEvent;

        // =====================================================================

        public void Setup(GoalTargets targets, List<TileTargetInfo> tileTargetInfos)
        {
            goalTargets = targets;
            tileTargets = tileTargetInfos;
        }

        public virtual void UpdateFilled(int numFilled)
        {}

        public virtual void OnTileCleared(List<TileTypeInfo> selectedTileTypes, BoardTile tile)
        {}

        public virtual void FillTargets(List<TileTypeInfo> selectedTileTypes, List<PanelMatch3> targetPanels)
        {
            // Hides every panel so that each subclass, after calling this, reactivates only the
            // panels it uses.
            foreach (PanelMatch3 panel in targetPanels)
            {
                panel.gameObject.SetActive(false);
            }
        }

        public virtual void UpdateTargets(List<PanelMatch3> targetPanels)
        {}

        public abstract bool GetIsGoalComplete(int score, int tilesRemain, int numMoves);

        public virtual string GetTextTop(string prefix)
        {
            return GetText(prefix, topTextId);
        }

        public virtual string GetTextBottom(string prefix)
        {
            return null;
        }

        protected string GetText(string prefix, string textId)
        {
            // Keys are built as "MATCH3_" + prefix + "_" + textId, so prefix "LEVEL" with textId
            // "TOP" looks up "MATCH3_LEVEL_TOP".
            return LocalizationManager.GetTranslation("MATCH3_" + prefix + "_" + textId);
        }

        protected void OnOutOfMovesEvent()
        {
            // With no subscribers the event is null and this does nothing.
            OutOfMovesEvent?.Invoke();
        }

        // =====================================================================

        protected GoalTargets goalTargets;

        protected List<TileTargetInfo> tileTargets;

        [SerializeField] protected string bottomTextId;
        [SerializeField] protected string topTextId;
    }
}
