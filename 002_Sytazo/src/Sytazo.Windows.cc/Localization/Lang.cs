/*
 * The table of user-visible texts by key, filled by CultureUtils.InitCulture.
 */
using System.Collections.Generic;

namespace Sytazo.Windows.Localization
{
    /// <summary>
    /// Localized texts.
    /// </summary>
    public static class Lang
    {
        private static volatile IReadOnlyDictionary<string, string> _texts = new Dictionary<string, string>();

        /// <summary>
        /// Gets the text of <paramref name="key"/>, or the key itself when the table has no text for it.
        /// </summary>
        public static string Get(string key)
        {
            return _texts.TryGetValue(key, out var text) && text != null ? text : key;
        }

        /// <summary>
        /// Replaces the table.
        /// </summary>
        internal static void Load(IReadOnlyDictionary<string, string> texts)
        {
            _texts = texts;
        }
    }
}
