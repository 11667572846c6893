/*
 * Builds the end-of-scene score animation and plays it once the dialog has opened. The public
 * Setup overload hands every score, bonus and item value to the view, which returns a DOTween
 * Sequence kept in a field; the AfterOpenEvent handler then plays that sequence. The overload must
 * therefore be called before the view raises AfterOpenEvent, or the handler has no sequence to
 * play. The public properties are plain storage and are not read by this class.
 */
using DG.Tweening;
using AlroVia.RoadTrip.UI;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Controllers {
    [CreateAssetMenuAttribute(menuName = "RoadTripUSA/Dialogs/DialogSceneComplete", fileName = "Assets/Resources/Dialogs/dialog_scene_complete")]
    public class DialogSceneComplete : DialogBase<DialogSceneComplete, Views.DialogSceneComplete> {
        /// <summary>
        /// Sequence returned by the view in the Setup overload and played on open; each call to the
        /// overload replaces it.
        /// </summary>
        private Sequence sequence;
        [Inject] Game.GameManager gameManager;

        public int CurrentScore { get; set; }
        public int HintBonus { get; set; }
        public int TimeBonus { get; set; }
        public int BestScore { get; set; }
        public int AccuracyBonus { get; set; }
        public int TotalScore { get; set; }
        public int SpecialItemCount { get; set; }
        public bool IsSpecialItemFound { get; set; }
        public bool IsBonusItemFound { get; set; }
        public bool IsHintUsed { get; set;}
        public bool IsSpecialItemAvailable { get; set; }
        public bool IsHiddenItemAvailable { get; set; }
        public bool IsTimeBonusAvailable { get; set; }
        public bool IsHintBonusAvailable { get; set; }
        public string CurrentSceneName { get; set; }
        
        protected override void Setup() {
            // Unsubscribing before subscribing keeps a single subscription even if Setup runs
            // repeatedly, so the sequence is not started twice per open.
            dialogView.AfterOpenEvent -= OnAfterOpenEvent;
            dialogView.AfterOpenEvent += OnAfterOpenEvent;
        }

        public void Setup(int hintBonusValue, int timeBonusValue, int accuracyBonusValue, float timePreviousValue, float timeNowValue, int scorePreviousValue, int scoreNowValue, int totalScoreValue, int specialItemCount, int bonusItemCount, bool isHintUsed, bool isHintBonusAvailable, bool isTimeBonusAvailable, bool isItemsAvailable, bool isSpecialItemFound, bool isBonusItemFound, bool isSpecialItemAllFound, bool isBonusItemAllFound) {
            sequence = dialogView.UpdateValues(hintBonusValue, timeBonusValue, accuracyBonusValue, timePreviousValue, timeNowValue, scorePreviousValue, scoreNowValue, totalScoreValue, specialItemCount, bonusItemCount, isHintUsed, isHintBonusAvailable, isTimeBonusAvailable, isItemsAvailable, isSpecialItemFound, isBonusItemFound, isSpecialItemAllFound, isBonusItemAllFound);
        }

        private void OnAfterOpenEvent(UICanvasGroup uiCanvasGroup) {
            sequence.Play();
        }
    }
}
