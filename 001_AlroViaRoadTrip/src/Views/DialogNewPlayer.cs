using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AlroVia.RoadTrip.Views
{
    /// <summary>
    /// Create-or-edit player dialog: a name field and one avatar toggle per avatar. Each toggle is
    /// named "avatar_" + the avatar id, the naming DialogSelectPlayer matches sprites by.
    /// </summary>
    public class DialogNewPlayer : Dialog
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TMP_InputField playerName;
        [SerializeField] private GameObject missingPlayerName;
        [SerializeField] private List<Toggle> avatars;
        [SerializeField] private UIButton applyButton;
        [SerializeField] private UIButton cancelButton;

        public TextMeshProUGUI Title => title;
        public UIButton ApplyButton => applyButton;
        public UIButton CancelButton => cancelButton;

        public string PlayerName
        {
            get => playerName.text;
            set => playerName.text = value;
        }

        public void ShowMissingPlayerName(bool isMissing)
        {
            missingPlayerName.SetActive(isMissing);
        }

        /// <summary>
        /// The id of the toggle that is on, e.g. "max" for "avatar_max"; exactly one must be on.
        /// </summary>
        public string GetAvatar()
        {
            return avatars.Single(avatar => avatar.isOn).name.Replace("avatar_", "");
        }

        public void SetAvatar(string avatar)
        {
            foreach (var toggle in avatars)
            {
                toggle.isOn = toggle.name == "avatar_" + avatar;
            }
        }
    }
}
