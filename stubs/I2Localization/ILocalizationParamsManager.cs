// Stand-in for I2.Loc.ILocalizationParamsManager (I2 Localization): something that gives the value of a
// {[NAME]} parameter in a translation, or null when it does not know the parameter.
namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
