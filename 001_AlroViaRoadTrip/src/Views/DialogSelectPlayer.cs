/*
 * Holds the player selection dialog's buttons and avatar sprites, and records one scroll position
 * per list child so a caller can jump the list to an entry.
 */
using AlroVia.RoadTrip.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    public class DialogSelectPlayer : Dialog
    {
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private UIButtonContainer createNewPlayerButtonContainer;
        [SerializeField]
        private UIButtonContainer selectPlayerButtonContainer;
        [SerializeField]
        private Sprite[] avatars;
        [SerializeField]
        private Sprite[] avatarsSelected;

        private readonly List<Vector3> positions = new();

        public UIButton CreateNewPlayerButton => createNewPlayerButtonContainer.Button;
        public UIButton SelectPlayerButton => selectPlayerButtonContainer.Button;
        public RectTransform Content => scrollRect.content;

        /// <summary>
        /// Each result is null when no sprite name contains the search text, and SingleOrDefault
        /// throws if more than one does.
        /// </summary>
        public void GetAvatars(string avatarName, out Sprite avatarSprite, out Sprite avatarSelectedSprite)
        {
            avatarSprite = avatars.SingleOrDefault(sprite => sprite.name.Contains("avatar_" + avatarName));
            avatarSelectedSprite = avatarsSelected.SingleOrDefault(sprite => sprite.name.Contains("avatar_" + avatarName + "_selected"));
        }

        /// <summary>
        /// For each child, scrolls to 1 − i/(n − 1) and records the content's local position, so
        /// five children give 1, 0.75, 0.5, 0.25 and 0. The list is left at the bottom.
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
        /// Jumps without animation; index must be below the child count recorded by the last
        /// SetPositions call.
        /// </summary>
        public void GotoPosition(int index)
        {
            Content.localPosition = positions[index];
        }
    }
}
