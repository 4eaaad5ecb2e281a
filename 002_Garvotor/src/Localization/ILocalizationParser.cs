/*
 * Turns the text of a localization file into a table from text id to text.
 */
using System.Collections.Generic;

namespace Garvotor.Localization
{
    public interface ILocalizationParser
    {
        Dictionary<string, string> Parse(string data);

        Dictionary<string, string> Parse(string data, Dictionary<string, string> merge);
    }
}
