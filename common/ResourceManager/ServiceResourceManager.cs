using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Translation;

namespace Belvatia.MelriRio.Common.ResourceManager
{
    /// <summary>
    /// Gives the translation service's texts, kept in a cache that is saved to a file.
    /// </summary>
    public class ServiceResourceManager : System.Resources.ResourceManager
    {
        private readonly TranslationConnector connector;

        private readonly FileCacheSerializer cacheSerializer;

        private readonly Dictionary<string, Dictionary<string, string>> cache;

        public ServiceResourceManager(TranslationConnector connector, FileCacheSerializer cacheSerializer)
        {
            this.connector = connector;
            this.cacheSerializer = cacheSerializer;
            cache = cacheSerializer.Load();
        }

        /// <summary>
        /// The text of the key in the culture's language from the cache, else from the service (then
        /// cached); null when the service has none.
        /// </summary>
        public override string GetString(string name, CultureInfo culture)
        {
            Dictionary<string, string> texts;
            if (!cache.TryGetValue(culture.TwoLetterISOLanguageName, out texts))
            {
                texts = cache[culture.TwoLetterISOLanguageName] = new Dictionary<string, string>();
            }

            string text;
            if (!texts.TryGetValue(name, out text))
            {
                text = connector.GetTranslation(name, culture.TwoLetterISOLanguageName);
                if (text != null)
                {
                    texts[name] = text;
                    cacheSerializer.Save(cache);
                }
            }
            return text;
        }

        /// <summary>
        /// The languages the service holds.
        /// </summary>
        public List<CultureInfo> GetAllCultures()
        {
            return connector.GetLanguages().Select(CultureInfo.GetCultureInfo).ToList();
        }
    }
}
