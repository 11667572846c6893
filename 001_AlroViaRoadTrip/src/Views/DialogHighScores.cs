using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Scrolling table of player rows; the controller fills Content and then scrolls to a row.
    /// </summary>
    public class DialogHighScores : Dialog
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private Sprite[] avatars;

        private readonly List<Vector3> positions = new();

        public RectTransform Content => scrollRect.content;

        /// <summary>
        /// Matching is by substring, as in DialogSelectPlayer: a sprite name must contain
        /// "avatar_" + the name in exactly one sprite. None gives null, and two matches throw.
        /// </summary>
        public Sprite GetAvatar(string avatarName)
        {
            return avatars.SingleOrDefault(sprite => sprite.name.Contains("avatar_" + avatarName));
        }

        /// <summary>
        /// Scrolls to each row in turn and records the content position, top to bottom. The view is
        /// left at the bottom.
        /// </summary>
        public void SetPositions()
        {
            positions.Clear();
            for (int i = 0; i < Content.childCount; i++)
            {
                scrollRect.verticalNormalizedPosition = 1f - (float)i / (Content.childCount - 1);
                positions.Add(Content.localPosition);
            }
            scrollRect.verticalNormalizedPosition = 0f;
        }

        /// <summary>
        /// The index must be below the row count recorded by the last SetPositions call.
        /// </summary>
        public void GotoPosition(int index)
        {
            Content.localPosition = positions[index];
        }
    }
}
