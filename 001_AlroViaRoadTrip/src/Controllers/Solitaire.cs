using System.Linq;
using I2.Loc;
using AlroVia.RoadTrip.MiniGames.Solitaire;
using UnityEngine;

namespace AlroVia.RoadTrip.Controllers
{
    /// <summary>
    /// Tri-peaks solitaire: the layout is dealt from the deck to the tableau, the foundation card
    /// onto the wastepile and the reserve. Free tableau cards that match the top of the wastepile
    /// go onto it; the game is won when the tableau is clear, and lost when no play is left or a
    /// timed goal runs out of time.
    /// </summary>
    public class Solitaire : MiniGameBase
    {
        [SerializeField] private Views.Solitaire solitaireView;
        [SerializeField] private SolitaireLayout layout;
        [SerializeField] private CardDeck cardDeck;
        [SerializeField] private Card cardPrefab;
        [SerializeField] private Tableau tableau;
        [SerializeField] private Reserve reserve;
        [SerializeField] private Wastepile wastepile;
        private float time;

        public void Start()
        {
            // A layout supplied by the game manager takes priority; the serialized layout is only
            // the fallback.
            layout = gameManager.GetLayoutForSolitaire() ?? layout;

            // Dealt in the solver's order, tableau, foundation, reserve, so a seed deals the
            // cards the solver worked with.
            cardDeck.Shuffle(layout.Seed);
            tableau.Setup(layout, CreateCard);
            wastepile.Setup(layout, CreateCard);
            reserve.Setup(layout, CreateCard);

            tableau.Init(layout);
            reserve.Init();
            wastepile.Init();
            tableau.SetCallbacks(OnUpdate, OnMatch, OnInvalidSelection);
            reserve.SetCallbacks(OnReserveUpdate, OnMatch);
            wastepile.SetCallbacks(OnRestore, OnDiscarded);

            solitaireView.Setup(layout.Goal, layout.MinScore, layout.TimeLimit);
            time = layout.TimeLimit;
            solitaireView.ShowRemain(tableau.Cards.Count);
            solitaireView.ShowScore(0);
            solitaireView.HintButton.onClick.RemoveAllListeners();
            solitaireView.HintButton.onClick.AddListener(OnHintButtonClicked);
            solitaireView.HintButton.interactable = GetCanUseHint(true);
            solitaireView.UndoButton.interactable = false;
            solitaireView.UndoButton.onClick.RemoveAllListeners();
            solitaireView.UndoButton.onClick.AddListener(OnUndoButtonClicked);

            Setup(solitaireView, OnFadeInComplete, OnPause);
        }

        protected override void OnFadeInComplete()
        {
            // The cards fly in from the reserve; free cards flip face up once all have landed.
            tableau.OnPreAnimIn();
            reserve.OnPreAnimIn();
            tableau.AnimIn(() =>
            {
                tableau.OnPostAnimIn();
                reserve.OnPostAnimIn();
                wastepile.OnPostAnimIn();
                solitaireView.IsInteractable = true;
            });
        }

        /// <summary>
        /// A timed goal counts down only while the cards can be played, so the deal and any pause
        /// do not use up time.
        /// </summary>
        public void Update()
        {
            if (IsCompleted || !solitaireView.IsInteractable || !layout.Goal.HasFlag(SolitaireLayout.GoalFlag.WithinTime))
            {
                return;
            }

            time = Mathf.Max(0f, time - Time.deltaTime);
            solitaireView.ShowTime(Mathf.Min(59, (int)(time / 60f)), (int)(time % 60f));
            if (time <= 0f)
            {
                PlaySfx("timer_low");
                OnLost("OUTOFTIME", "OUTOFTIME1");
            }
        }

        private Card CreateCard(Transform parent, ICardBase cardBase, int order)
        {
            var deckInfo = cardDeck.DealCard(cardBase.Suit, cardBase.Rank, out var suitSprite, out var rankSprite);
            var card = container.InstantiatePrefabForComponent<Card>(cardPrefab, parent);
            card.Setup(suitSprite, rankSprite, deckInfo.Suits, deckInfo.Rank, cardBase.CardType, order);
            return card;
        }

        private void OnPause(bool isInteractable)
        {
            tableau.OnPause(isInteractable);
            reserve.OnPause(isInteractable);
        }

        private void OnMatch(Vector3 position, int matchScore, int comboBonus)
        {
            scoreFloatManager.ShowScore(matchScore, position);
            if (comboBonus > 0)
            {
                scoreFloatManager.ShowComboBonus(comboBonus, position);
            }

            score += matchScore + comboBonus;
            solitaireView.ShowScore(score);
        }

        private void OnUpdate()
        {
            solitaireView.ShowRemain(tableau.Cards.Count(card => card.Node.IsActive));

            if (!IsCompleted && tableau.GetIsComplete())
            {
                // The cards left in the reserve are counted for points before the dialog.
                IsCompleted = true;
                solitaireView.IsInteractable = false;
                StartCoroutine(reserve.CountRemain(ShowMiniGameCompleteDialog));
            }
        }

        /// <summary>
        /// Drawing from the reserve ends the combo chain, as in the solver's scoring.
        /// </summary>
        private void OnReserveUpdate()
        {
            tableau.ComboBonus = 0;
        }

        private void OnInvalidSelection(Card card)
        {
            card.DoShake();
        }

        /// <summary>
        /// Runs once the discarded card has landed, when the reserve and the wastepile are settled.
        /// With the reserve empty and no free card that goes onto the wastepile, no play is left.
        /// </summary>
        private void OnDiscarded()
        {
            solitaireView.UndoButton.interactable = !IsCompleted && wastepile.CanUndo();

            if (!IsCompleted && reserve.Count == 0 && !tableau.GetHints().Any())
            {
                OnLost("OUT_OF_MOVES", "NO_MORE_MOVES");
            }
        }

        /// <summary>
        /// Ends a lost game: the cards stop, the notification opens, and closing it returns to the
        /// map with the level skipped.
        /// </summary>
        private void OnLost(string title, string body)
        {
            IsCompleted = true;
            solitaireView.IsInteractable = false;
            OnPause(false);
            dialogNotification.Load();
            dialogNotification.SetTitle(LocalizationManager.GetTranslation(title))
                .SetBody(LocalizationManager.GetTranslation(body));
            dialogNotification.OnAfterClose(notification => ReturnToMap(true, false));
            dialogNotification.Open();
        }

        /// <summary>
        /// Each click marks the next free card that goes onto the wastepile, starting again after
        /// the last; the hint clears on the next move. A card that fits comes and goes with every
        /// draw, so the button comes back after the hint timer whether one fits then or not.
        /// </summary>
        private void OnHintButtonClicked()
        {
            sfxPlayer.Play("click");
            var hints = tableau.GetHints().ToList();
            if (hints.Count == 0)
            {
                return;
            }

            var card = hints[(hints.IndexOf(tableau.GetSelectedHint()) + 1) % hints.Count];
            tableau.ClearHints();
            hintCount++;
            solitaireView.ShowHint(hintTimer, () => ShowOutOfHints(true));
            card.ShowHint(true);
        }

        private void OnUndoButtonClicked()
        {
            sfxPlayer.Play("click");
            tableau.ClearHints();
            score -= wastepile.Undo();
            solitaireView.ShowScore(score);
            solitaireView.UndoButton.interactable = false;
        }

        /// <summary>
        /// A card back on the tableau can cover cards that were face up, so those flip back down.
        /// </summary>
        private void OnRestore()
        {
            tableau.RestoreCards();
            solitaireView.UndoButton.interactable = wastepile.CanUndo();
        }
    }
}
