/*
 * Supplies the STAGE localization parameter, the current campaign level, and is registered with
 * the localization manager while enabled.
 */
using I2.Loc;
using UnityEngine;

public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
{
    public void OnEnable()
    {
        // The Contains check stops a re-enabled component from being listed twice; after adding,
        // all texts are localized again so STAGE gets filled in.
        if (!LocalizationManager.ParamManagers.Contains(this))
        {
            LocalizationManager.ParamManagers.Add(this);
            LocalizationManager.LocalizeAll(true);
        }
    }

    public void OnDisable()
    {
        LocalizationManager.ParamManagers.Remove(this);
    }

    public virtual string GetParameterValue(string paramName)
    {
        if (paramName == "STAGE")
        {
            return LevelController.Instance.CurrentLevel.ToString();
        }

        // Any other parameter gets null.
        return null;
    }
}
