// Stand-in for the I2 Localization plug-in: terms looked up in one language's table, with {[NAME]}
// parameters filled in by the registered parameter managers.
using System.Text.RegularExpressions;

namespace I2.Loc;

public interface ILocalizationParamsManager
{
    string GetParameterValue(string paramName);
}

public static class LocalizationManager
{
    public static readonly List<ILocalizationParamsManager> ParamManagers = new();

    /// <summary>The language source: each term's text, filled by the host.</summary>
    public static readonly Dictionary<string, string> Terms = new();

    /// <summary>No localized component is on screen here, so there is nothing to refresh.</summary>
    public static void LocalizeAll(bool force = false)
    {
    }
}

public class LocalizedString
{
    public string mTerm;

    public LocalizedString(string term) => mTerm = term;

    public static explicit operator string(LocalizedString localized) =>
        Regex.Replace(LocalizationManager.Terms.GetValueOrDefault(localized.mTerm, localized.mTerm), @"\{\[(\w+)\]\}",
            match => LocalizationManager.ParamManagers.Select(m => m.GetParameterValue(match.Groups[1].Value))
                .FirstOrDefault(v => v != null) ?? match.Value);
}
