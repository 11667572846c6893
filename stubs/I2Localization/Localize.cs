// Stand-in for I2.Loc.Localize (I2 Localization): a component that shows the translation of its term in
// the text component (TextMeshPro TMP_Text) on its GameObject. It localizes when enabled,
// when its term is set, when its parameters change and on LocalizationManager.LocalizeAll /
// a language change. With no translation for the term the text is left as it is.
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField]
        private string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize(true);
        }

        /// <summary>
        /// Puts the translation (with its {[NAME]} parameters filled in) into the text. Unless forced,
        /// a disabled or inactive component is skipped; it localizes when it is enabled again.
        /// </summary>
        public void OnLocalize(bool Force = false)
        {
            if (!Force && !(enabled && gameObject.activeInHierarchy))
            {
                return;
            }

            if (string.IsNullOrEmpty(mTerm))
            {
                return;
            }

            string translation = LocalizationManager.GetTranslation(mTerm, true, 0, true, true, gameObject);
            if (translation == null)
            {
                return;
            }

            var tmpText = GetComponent<TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = translation;
            }
        }

        private void OnEnable()
        {
            LocalizationManager.Register(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.Unregister(this);
        }
    }
}
