/*
 * A card's sprites, sorting, tweens and click input for the solitaire game. Setup fills in the
 * card's identity and sprites and leaves its collider off. Flipping face up turns the collider
 * back on, and OnMouseDown then passes the card to the callback from SetCallbacks unless the card
 * is paused, locked, or in the middle of a flip or move. PreAnimIn builds a paused deal-in
 * sequence that AnimIn later starts, while DoMove, DoFlip and DoScale return tweens for the caller
 * to chain. The move, flip, shake and hint tweens are kept in fields so Pause can halt or resume
 * them together.
 */
using System;
using DG.Tweening;
using AlroVia.RoadTrip.Audio;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	/// <summary>
	/// This script controls all interactive elements of a card.
	/// For example this will respond to mouse clicks and drags.
	/// </summary>
	public class Card : MonoBehaviour, ICard
	{
		private static readonly ILogger log = UnityEngine.Debug.unityLogger;

		/// <summary>
		/// Target scale for the first half of a flip: x collapses to zero, so the card is edge-on
		/// when its face is swapped.
		/// </summary>
		private static readonly Vector3 scaleX = new Vector3(0f, 1f, 1f);
		
		private BoxCollider2D boxCollider2D;
		private CardRank rank;
		private CardSuits suit;
		private CardTypes cardType;
		private int order;

		private Action<Card> onSelected;

		private Sequence flipSequence;
		private Sequence moveSequence;
		private Tween shakeTween;
		private Tween hintTween;

		[Inject]
		private SfxPlayer sfxPlayer;

		[SerializeField]
		private SpriteRenderer shadowSpriteRenderer;

		[SerializeField]
		private SpriteRenderer rankSpriteRenderer;

		[SerializeField]
		private SpriteRenderer suitSpriteRenderer;

		[SerializeField]
		private SpriteRenderer backSpriteRenderer;

		[SerializeField]
		private SpriteRenderer hintSpriteRenderer;

		[SerializeField]
		private int orderMultiplier;

		[SerializeField, Range(0f, 1f)]
		private float hintDuration;

		[SerializeField, Range(0f, 1f)]
		private float shakeDuration;

		[SerializeField]
		private Vector3 shakeStrength;

		[SerializeField]
		private int vibrato;

		public CardSuits Suit { get { return suit; } }

		public CardRank Rank { get { return rank; } }

		public CardTypes CardType { get { return cardType; } }

		public BoxCollider2D Collider
		{
			get
			{
				// Looks up the collider on first use and caches it; Unity's bool test also treats
				// a destroyed component as missing and looks it up again.
				return boxCollider2D
					? boxCollider2D
					: (boxCollider2D = GetComponent<BoxCollider2D>());
			}
		}

		public bool IsJoker { get { return CardType == CardTypes.Joker; } }

		public int Order
		{
			get { return order; }
			set { order = value; }
		}

		public bool IsFaceUp { get; set; }

		public bool IsLocked { get; set; }

		public bool IsInteractable
		{
			// Write-only switch that enables the collider, which OnMouseDown needs in order to
			// receive clicks.
			set { Collider.enabled = value; }
		}

		private bool IsPaused { get; set; }

		public GraphNode Node { get; set; }

		public UndoRecord UndoRecord { get; set; }

		public void OnDestroy()
		{
			// The hint tween loops forever, so it is killed here rather than left running against
			// a destroyed renderer.
			if (hintTween?.active ?? false)
			{
				hintTween.Kill();
			}
		}

		public void Pause(bool isPaused)
		{
			// Also read by OnMouseDown, which ignores clicks while paused.
			IsPaused = isPaused;
			// Pauses or resumes the card's own move, flip, shake and hint tweens.
			foreach (var tween in new[] { moveSequence, flipSequence, shakeTween, hintTween })
			{
				if (isPaused)
				{
					tween?.Pause();
				}
				else
				{
					tween?.Play();
				}
			}
		}

		public void Setup(Sprite suitSprite, Sprite rankSprite, CardSuits cardSuit, CardRank cardRank, CardTypes cardTypes, int cardOrder)
		{
			suit = cardSuit;
			rank = cardRank;
			cardType = cardTypes;
			order = cardOrder;

			suitSpriteRenderer.sprite = suitSprite;
			rankSpriteRenderer.sprite = rankSprite;
			// The card starts non-clickable; DoFlipFaceUp re-enables the collider when its flip
			// ends.
			IsInteractable = false;
			// Names the GameObject in the "order:rank - suit" form from ToString.
			name = ToString();
		}

		public void SetCallbacks(Action<Card> onSelectedAction)
		{
			onSelected = onSelectedAction;
		}

		public void UpdateOrder()
		{
			UpdateOrder(order);
		}

		private void UpdateOrder(int sortOrder)
		{
			// Each card gets a block of orderMultiplier sorting slots, and its renderers, inactive
			// ones included, take consecutive slots in that block. Order 3 with multiplier 10 and
			// five renderers gives 30 to 34. If a card has more renderers than the multiplier, its
			// upper layers share values with the next card's block.
			int layerOrder = sortOrder * orderMultiplier;
			int layerCount = 0;
			foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
			{
				spriteRenderer.sortingOrder = layerOrder + layerCount++;
			}
		}

		public void ShowHint(bool isEnabled)
		{
			hintSpriteRenderer.gameObject.SetActive(isEnabled);

			if (isEnabled)
			{
				if (hintTween?.active ?? false)
				{
					hintTween.Kill();
				}

				// Fades the hint sprite to half alpha and back indefinitely; any earlier hint
				// tween is killed first, so two tweens never fight over the color.
				hintTween = hintSpriteRenderer.DOFade(0.5f, hintDuration).SetLoops(-1, LoopType.Yoyo);
			}
			else if (hintTween != null)
			{
				if (hintTween.IsActive())
				{
					hintTween.Kill();
				}

				// The fade may have stopped partway, so full white is restored and the next show
				// starts from full alpha.
				hintSpriteRenderer.color = Color.white;
				hintTween = null;
			}
		}

		public bool GetIsHint()
		{
			// activeInHierarchy is also false when the card object itself is inactive.
			return hintSpriteRenderer.gameObject.activeInHierarchy;
		}

		public void ShowShadow(bool isEnabled)
		{
			shadowSpriteRenderer.gameObject.SetActive(isEnabled);
		}

		private void ShowFaceUp(bool isFaceUp)
		{
			backSpriteRenderer.gameObject.SetActive(!isFaceUp);
		}

		public void DoShake()
		{
			// A new shake starts only when none is running, so repeated calls don't stack offsets.
			if (shakeTween == null || (shakeTween != null && shakeTween.IsActive() == false))
			{
				shakeTween = transform.DOShakePosition(shakeDuration, shakeStrength, vibrato);
			}
		}

		public void PreAnimIn(Vector3 startPosition, float delay, float moveDuration, float rotateDuration, int sortOrder, bool isShadowEnabled)
		{
			// The card's current position and angle become the destination; the card then jumps to
			// startPosition with no rotation.
			var position = transform.position;
			float angle = transform.eulerAngles.z;

			// Setup start position and angle
			transform.position = startPosition;
			transform.rotation = Quaternion.identity;
			bool isRotated = angle != 0f;

			// Setup sort order
			UpdateOrder(sortOrder);

			ShowShadow(false);
			// During the flight the card uses the given sortOrder. After arriving it restores its
			// own order, then rotates back to its original angle if it had one. The sequence is
			// built paused and waits for AnimIn.
			moveSequence = DOTween.Sequence();

			moveSequence.AppendCallback(() => PlayOnly("card_move"));

			if (isShadowEnabled)
			{
				moveSequence.AppendCallback(() => ShowShadow(true));
			}
			moveSequence.Append(transform.DOMove(position, moveDuration));
			moveSequence.AppendCallback(() => UpdateOrder());

			if (isRotated)
			{
				moveSequence.Append(transform.DORotate(new Vector3(0f, 0f, angle), rotateDuration));
			}

			moveSequence.SetDelay(delay);
			moveSequence.Pause();
		}

		public Sequence AnimIn()
		{
			// Must follow PreAnimIn, which built and paused this sequence.
			moveSequence.Play();
			return moveSequence;
		}

		public Sequence DoMove(Vector3 endPosition, float targetAngle, float duration, Action<Card> onStart, Action<Card> onComplete, bool isRotated)
		{
			onStart?.Invoke(this);
			// onStart runs immediately, before any movement. Inserting at time 0 runs the sound,
			// translation and optional rotation in parallel over the same duration.
			moveSequence = DOTween.Sequence();

			moveSequence.InsertCallback(0f, () => PlayOnly("card_move"));
			moveSequence.Insert(0f, transform.DOMove(endPosition, duration));

			if (isRotated)
			{
				// FastBeyond360 rotates to the exact target angle value rather than taking the
				// shortest way round.
				moveSequence.Insert(0f, transform.DORotate(new Vector3(0f, 0f, targetAngle), duration, RotateMode.FastBeyond360));
			}
			
			moveSequence.OnComplete(() => onComplete?.Invoke(this));
			return moveSequence;
		}

		public Sequence DoFlipFaceUp(float duration, float delay, bool isInteractableAfterFlip = true)
		{
			return DoFlip(duration, delay, true, () => { IsInteractable = isInteractableAfterFlip; });
		}

		public Sequence DoFlipFaceDown(float duration, float delay)
		{
			return DoFlip(duration, delay, false, () => { IsInteractable = false; });
		}

		private Sequence DoFlip(float duration, float delay, bool isFaceUp, Action onComplete)
		{
			// IsFaceUp changes at once, before the animation shows the new face.
			IsFaceUp = isFaceUp;

			flipSequence = DOTween.Sequence();

			// Shrinking and growing each take half the duration: a 0.4 s flip spends 0.2 s closing
			// to edge-on, swaps the back sprite, then spends 0.2 s opening.
			var halfDuration = duration * 0.5f;

			flipSequence.AppendCallback(() => PlaySfx("card_flip"));
			
			flipSequence.Append(transform.DOScale(scaleX, halfDuration));
			flipSequence.AppendCallback(() => ShowFaceUp(isFaceUp));
			flipSequence.Append(transform.DOScale(Vector3.one, halfDuration));

			flipSequence.SetDelay(delay);
			flipSequence.OnComplete(() => onComplete?.Invoke());
			return flipSequence;
		}

		public Tweener DoScale(float duration, float delay, float scale, Action onComplete)
		{
			return transform.DOScale(scale, duration).SetDelay(delay).OnComplete(() => onComplete?.Invoke());
		}

		private bool GetIsAnimPlaying()
		{
			// Only flips and moves block clicks; shakes, hints and DoScale tweens do not.
			return GetIsFlipping() || GetIsMoving();
		}

		private bool GetIsFlipping()
		{
			return (flipSequence != null && flipSequence.IsActive() && flipSequence.IsPlaying());
		}

		private bool GetIsMoving()
		{
			return (moveSequence != null && moveSequence.IsActive() && moveSequence.IsPlaying());
		}

		/// <summary>
		/// Unity calls this when the collider is clicked, so it fires only while IsInteractable has
		/// left the collider on.
		/// </summary>
		private void OnMouseDown()
		{
			if (IsPaused || IsLocked)
			{
				return;
			}

			if (GetIsAnimPlaying())
			{
				return;
			}

			onSelected?.Invoke(this);
		}

		public void PlaySfx(string sfxId)
		{
			// The injected player may be absent, in which case the sound is skipped.
			if (sfxPlayer != null)
			{
				sfxPlayer.Play(sfxId);
			}
		}

		public void PlayOnly(string sfxId)
		{
			if (sfxPlayer != null)
			{
				sfxPlayer.PlayOnly(sfxId);
			}
		}

		public override string ToString()
		{
			return $"{order}:{rank} - {suit}";
		}
	}
}
