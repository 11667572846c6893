// Stand-in for I2.Loc.LocalizationParamsManager (I2 Localization): a component holding named parameter
// values for the {[NAME]} placeholders of the translations on its GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
    {
        [Serializable]
        private struct Parameter
        {
            public string Name;
            public string Value;
        }

        [SerializeField]
        private List<Parameter> _Params = new List<Parameter>();

        public string GetParameterValue(string ParamName)
        {
            int index = IndexOf(ParamName);
            return index >= 0 ? _Params[index].Value : null;
        }

        /// <summary>
        /// Sets (or adds) the parameter; with localize, the Localize component on this GameObject is
        /// refreshed right away.
        /// </summary>
        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            var entry = new Parameter { Name = ParamName, Value = ParamValue };
            int index = IndexOf(ParamName);
            if (index >= 0)
            {
                _Params[index] = entry;
            }
            else
            {
                _Params.Add(entry);
            }

            if (localize)
            {
                var localizeComponent = GetComponent<Localize>();
                if (localizeComponent != null)
                {
                    localizeComponent.OnLocalize(true);
                }
            }
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < _Params.Count; i++)
            {
                if (string.Equals(_Params[i].Name, name, StringComparison.Ordinal))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
