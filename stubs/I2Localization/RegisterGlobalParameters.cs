// Stand-in for I2.Loc.RegisterGlobalParameters (I2 Localization): base of a component that gives
// {[NAME]} parameter values to every translation. While enabled it is one of the global parameter
// managers LocalizationManager asks; (un)registering refreshes the Localize components.
using UnityEngine;

namespace I2.Loc
{
    public abstract class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
    {
        public virtual void OnEnable()
        {
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
        }

        public virtual void OnDisable()
        {
            if (LocalizationManager.ParamManagers.Remove(this))
            {
                LocalizationManager.LocalizeAll(true);
            }
        }

        public virtual string GetParameterValue(string ParamName)
        {
            return null;
        }
    }
}
