using System;
using System.Collections.Generic;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Microkernel;

namespace Belvatia.MelriRio.Common.Contract.Translation
{
    /// <summary>
    /// The client of the translation service.
    /// </summary>
    public class TranslationConnector
    {
        private readonly ITranslationService service = Factory<ITranslationService>.CreateInstance();

        /// <summary>
        /// Labels are translated before sign-in, so the service is asked without the session.
        /// </summary>
        public TranslationConnector(Func<LoggedUserData> getLoggedUserData)
        {
        }

        public string GetTranslation(string key, string language)
        {
            return service.GetTranslation(key, language);
        }

        public List<string> GetLanguages()
        {
            return service.GetLanguages();
        }
    }
}
