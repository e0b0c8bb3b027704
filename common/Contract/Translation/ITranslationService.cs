using System.Collections.Generic;
using System.ServiceModel;

namespace Belvatia.MelriRio.Common.Contract.Translation
{
    /// <summary>
    /// The translation service: the texts of the translation keys in the languages it holds.
    /// </summary>
    [ServiceContract]
    public interface ITranslationService
    {
        /// <summary>
        /// The text of the key in the language (two-letter name), or null when it has none.
        /// </summary>
        [OperationContract]
        string GetTranslation(string key, string language);

        /// <summary>
        /// The two-letter names of the languages the service holds.
        /// </summary>
        [OperationContract]
        List<string> GetLanguages();
    }
}
