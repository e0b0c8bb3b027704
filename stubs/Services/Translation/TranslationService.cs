// Stand-in for the product's translation server: the texts of Texts.txt beside this file (embedded), a header line
// "key<TAB>language..." and one line per key with its text in each language (empty where it has none).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Translation;

namespace Belvatia.MelriRio.Stubs.Services.Translation
{
    public class TranslationService : ITranslationService
    {
        private readonly List<string> languages;

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public TranslationService()
        {
            using (var reader = new StreamReader(GetType().Assembly.GetManifestResourceStream(GetType(), "Texts.txt")))
            {
                languages = reader.ReadLine().Split('\t').Skip(1).ToList();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] cells = line.Split('\t');
                    for (int i = 1; i < cells.Length; i++)
                    {
                        if (cells[i].Length > 0)
                        {
                            texts[languages[i - 1] + "\t" + cells[0]] = cells[i];
                        }
                    }
                }
            }
        }

        public string GetTranslation(string key, string language)
        {
            string text;
            return texts.TryGetValue(language + "\t" + key, out text) ? text : null;
        }

        public List<string> GetLanguages()
        {
            return new List<string>(languages);
        }
    }
}
