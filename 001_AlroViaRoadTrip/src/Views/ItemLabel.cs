/*
 * Displays one item's name as a label whose rendering depends on the scene mode: vowels replaced,
 * letters scrambled, letters sorted, or plain text. Setting Text re-renders it using GameMode and,
 * for missing letters, the injected player language. The label can slide out and back in around
 * NextItemEvent, where listeners swap the text. It can also run a timed fill bar that raises
 * OnTimeOut when empty, and it can show a completion stroke over the unmasked text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using AlroVia.RoadTrip.Game;
using AlroVia.RoadTrip.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Zenject;

namespace AlroVia.RoadTrip.Views
{
    public class ItemLabel : MonoBehaviour
    {
        private enum Direction
        {
            Up,
            Down
        }

        public Set Set { get; set; }

        public GameMode GameMode { get; set; }

        /// <summary>
        /// Each assignment re-renders the label, so GameMode must already be set when Text is
        /// assigned, because SetText reads its SceneMode.
        /// </summary>
        public string Text
        {
            get => text;
            set
            {
                text = value;
                SetText();
            }
        }

        public TextMeshProUGUI Label => label;

        public Image Stroke => stroke;

        public float SequenceDuration { get; set; }

        public event Action<ItemLabel> NextItemEvent;

        public event Action<ItemLabel> OnTimeOut;

        /// <summary>
        /// Lower-case vowels per language code; a code missing here makes MissingVowels leave the
        /// label as it was.
        /// </summary>
        private static readonly Dictionary<string, char[]> vowels = new Dictionary<string, char[]>
        {
            { "en-US", new[] { 'a', 'e', 'i', 'o', 'u' } },
            { "en-GB", new[] { 'a', 'e', 'i', 'o', 'u' } },
            { "fr", new[] { 'a', 'e', 'i', 'o', 'u', 'y', 'â', 'ê', 'î', 'ô', 'û', 'à', 'è', 'ù', 'é' } },
            { "it", new[] { 'a', 'e', 'i', 'o', 'u', 'y', 'â', 'ê', 'î', 'ô', 'û' } },
            { "es", new[] { 'a', 'e', 'i', 'o', 'u', 'y', 'á', 'é', 'í', 'ó', 'ú' } },
            { "nl", new[] { 'a', 'e', 'i', 'o', 'u', 'y', 'â', 'ê', 'î', 'ô', 'û' } },
            { "pt-BR", new[] { 'a', 'e', 'i', 'o', 'u', 'y', 'â', 'ê', 'î', 'ô', 'û' } },
            { "de", new[] { 'a', 'e', 'i', 'o', 'u', 'ä', 'ö', 'ü' } },
        };

        [SerializeField]
        private TextMeshProUGUI label;

        [SerializeField]
        private Image stroke;

        [SerializeField]
        private ProceduralImage sequenceTimer;

        [SerializeField, Range(0, 2)]
        private float fadeIn;

        [SerializeField, Range(0, 2)]
        private float fadeOut;

        [SerializeField, Range(0, 2)]
        private float strokeOut;

        [SerializeField, Range(0, 1)]
        private float strokeAlpha;
        
        [SerializeField, Range(0, 1)]
        private float scrambleAmount;

        [SerializeField]
        private Direction direction;

        [SerializeField]
        private char replacement;

        [Inject]
        private PlayerSettings playerSettings;

        private Tweener sequenceTweener;
        private RectTransform labelRectTransform;
        private string text;

        public void OnDestroy()
        {
        }

        /// <summary>
        /// The stroke and timer stay hidden until ShowSetComplete or ShowSequence turns them on;
        /// the label's RectTransform is cached for the slide animations.
        /// </summary>
        public void Awake()
        {
            if (stroke != null)
            {
                stroke.gameObject.SetActive(false);
            }

            if (sequenceTimer != null)
            {
                sequenceTimer.gameObject.SetActive(false);
            }

            labelRectTransform = label.GetComponent<RectTransform>();
        }

        public void ShowNextItem()
        {
            // The label slides one label-height up or down according to direction while fading
            // out; OnNextItem runs when the fade finishes.
            var targetY = direction == Direction.Up ? labelRectTransform.rect.height : -labelRectTransform.rect.height;
            labelRectTransform.DOAnchorPosY(targetY, fadeOut);
            label.DOFade(0f, fadeOut).OnComplete(OnNextItem);
        }

        public void ShowSequence()
        {
            sequenceTimer.gameObject.SetActive(true);
            sequenceTimer.fillAmount = 1f;
        }

        /// <summary>
        /// After a 1 s delay the bar drains linearly from full to empty over SequenceDuration, and
        /// reaching empty raises OnTimeOut.
        /// </summary>
        public void StartSequence()
        {
            sequenceTimer.fillAmount = 1f;
            sequenceTweener = sequenceTimer
                            .DOFillAmount(0f, SequenceDuration)
                            .SetEase(Ease.Linear)
                            .SetDelay(1f)
                            .OnComplete(OnTimeOutEvent);
        }

        public void StopSequence()
        {
            // The null-conditional covers a sequence that was never started; only a still-running
            // tween is killed.
            if (sequenceTweener?.active ?? false)
            {
                sequenceTweener.Kill();
            }
            sequenceTimer.gameObject.SetActive(false);
        }

        public void PauseSequence(bool isPaused)
        {
            if (sequenceTweener?.active ?? false)
            {
                if (isPaused)
                {
                    sequenceTweener.Pause();
                }
                else
                {
                    sequenceTweener.Play();
                }
            }
        }

        public void ShowSetComplete()
        {
            // The unmasked text replaces any scrambled, sorted or vowel-less form before the label
            // dims to strokeAlpha and the stroke fills in over strokeOut.
            label.text = text;
            label.DOFade(strokeAlpha, strokeOut);

            if (stroke != null)
            {
                stroke.fillAmount = 0f;
                stroke.gameObject.SetActive(true);
                stroke.DOFillAmount(1f, strokeOut);
            }
        }

        private void SetText()
        {
            if (GameMode.SceneMode == SceneMode.MissingLetters)
            {
                MissingVowels();
            }
            else if (GameMode.SceneMode == SceneMode.Scramble)
            {
                Scramble();
            }
            else if (GameMode.SceneMode == SceneMode.AlphaSort)
            {
                AlphaSort();
            }
            else
            {
                label.text = text;
            }
        }

        public void SetScrambleAmount(float amount)
        {
            if (GameMode.SceneMode == SceneMode.Scramble)
            {
                scrambleAmount = amount;
            }
        }

        private void Scramble()
        {
            // Splitting with RemoveEmptyEntries drops runs of spaces, so words are rejoined with
            // single spaces and no empty word reaches ScrambleWord.
            var words = text.Split(new[] { " "}, StringSplitOptions.RemoveEmptyEntries)
                            .Select(ScrambleWord)
                            .ToArray();

            label.text = string.Join(" ", words);
        }

        /// <summary>
        /// Each attempt swaps the first scrambleLength positions with random positions taken from a
        /// fresh permutation. Up to 10 attempts are made while the result still equals the word.
        /// The char array carries over between attempts, so each retry shuffles the previous result
        /// further. A one-letter word, or a scramble length of 0, comes back unchanged after the
        /// retries.
        /// </summary>
        private string ScrambleWord(string word)
        {
            var characters = word.ToCharArray();
            var scrambleLength = GetScrambleLength(characters.Length);
            string scrambled;
            var numRetries = 10;

            do
            {
                var randIndexes = GetUniqueRandom(0, characters.Length -1).ToList();
                
                for (var i = 0; i < scrambleLength; i++)
                {
                    var randomIndex = randIndexes[i];
                    var temp = characters[i];
                    characters[i] = characters[randomIndex];
                    characters[randomIndex] = temp;
                }

                scrambled = new string(characters);

                numRetries--;
            } while (word.Equals(scrambled) && numRetries > 0);

            // At full scramble the result is also lower-cased, so a capital letter cannot reveal
            // the first letter.
            return Mathf.Approximately(scrambleAmount, 1f) ? scrambled.ToLower() : scrambled;
        }

        /// <summary>
        /// The order of the checks matters. Full or zero amounts win first, then words of 4 letters
        /// or fewer are fully scrambled, and otherwise the amount scales the length: 10 letters at
        /// 0.35 gives floor(3.5) = 3 swaps, while 3 letters at 0.35 gives 3.
        /// </summary>
        private int GetScrambleLength(int length)
        {
            if (Mathf.Approximately(scrambleAmount, 1f))
            {
                return length;
            }
            if (Mathf.Approximately(scrambleAmount, 0f))
            {
                return 0;
            }
            if (length <= 4)
            {
                return length;
            }

            return Mathf.FloorToInt(length * scrambleAmount);
        }

        private void AlphaSort()
        {
            var words = text.Split(new[] { " "}, StringSplitOptions.RemoveEmptyEntries)
                            .Select(AlphaSortWords)
                            .ToArray();
            
            label.text = string.Join(" ", words);
        }

        /// <summary>
        /// Letters are ordered by their lower-case form while keeping their original case, and
        /// OrderBy is stable; for example, "Banana" becomes "aaaBnn".
        /// </summary>
        private string AlphaSortWords(string word)
        {
            return new string(word.ToCharArray()
               .OrderBy(char.ToLower)
               .ToArray());
        }

        /// <summary>
        /// Each letter whose lower-case form is a vowel for the player's language becomes the
        /// replacement character; for example, "Apple" in en-US with '_' gives "_ppl_".
        /// </summary>
        private void MissingVowels()
        {
            var characters = text.ToCharArray();

            if (vowels.ContainsKey(playerSettings.LanguageCode))
            {
                var vowelsForLanguage = vowels[playerSettings.LanguageCode];

                for (var i = 0; i < characters.Length; i++)
                {
                    if (char.IsLetter(characters[i]) && vowelsForLanguage.Contains(char.ToLower(characters[i])))
                    {
                        characters[i] = replacement;
                    }
                }

                label.text = new string(characters);
            }
        }

        /// <summary>
        /// The event is raised first so listeners can change Text while the label is invisible. The
        /// label then jumps to the opposite side and slides back to 0 over fadeOut while fading in
        /// over fadeIn.
        /// </summary>
        private void OnNextItem()
        {
            OnNextItemEvent();
            var startY = direction == Direction.Up ? -labelRectTransform.rect.height : labelRectTransform.rect.height;
            labelRectTransform.anchoredPosition = new Vector2(labelRectTransform.anchoredPosition.x, startY);
            labelRectTransform.DOAnchorPosY(0, fadeOut);
            label.DOFade(1f, fadeIn);
        }

        protected virtual void OnNextItemEvent()
        {
            NextItemEvent?.Invoke(this);
        }

        /// <summary>
        /// Yields every integer in the inclusive range exactly once, in random order, by drawing
        /// and removing candidates; ScrambleWord uses it as a random permutation of indexes.
        /// </summary>
        private static IEnumerable<int> GetUniqueRandom(int minInclusive, int maxInclusive)
        {
            var candidates = new List<int>();
            for (var i = minInclusive; i <= maxInclusive; i++)
                candidates.Add(i);
            while (candidates.Count > 0)
            {
                var index = UnityEngine.Random.Range(0, candidates.Count);
                yield return candidates[index];
                candidates.RemoveAt(index);
            }
        }

        protected virtual void OnTimeOutEvent()
        {
            OnTimeOut?.Invoke(this);
        }
    }
}
