/*
 * Checks culture switching and text lookup in Translate, and the file cache behind
 * ServiceResourceManager. xUnit creates a new instance for each test, so the constructor resets
 * the culture to en-US before every test and each German switch starts from English.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Translation;
using Belvatia.MelriRio.Common.Presentation.Translation;
using Belvatia.MelriRio.Common.ResourceManager;
using Xunit;

namespace Belvatia.MelriRio.Common.Tests
{
    public class TranslationTests
    {
        private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de-DE");

        public TranslationTests()
        {
            Translate.SetCurrentCulture(CultureInfo.GetCultureInfo("en-US"));
        }

        [Fact]
        public void SwitchToGermanTranslatesKnownKeysAndMarksMissingOnes()
        {
            var changed = new List<string>();
            TranslationTriggerSingleton.Instance.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            Translate.SetCurrentCulture(German);

            // A culture switch raises a single PropertyChanged notification, named Key.
            Assert.Equal(new[] { "Key" }, changed);
            Assert.Equal("Sperren", "Lock".TranslateString());
            // In German, a missing key comes back wrapped in exclamation marks with the language
            // code appended. In English, the key text itself is returned.
            Assert.Equal("!No such key! de", Translate.TranslateString("No such key"));
            Translate.SetCurrentCulture(CultureInfo.GetCultureInfo("en-US"));
            Assert.Equal("No such key", Translate.TranslateString("No such key"));
        }

        [Fact]
        public void FormatIsTranslatedBeforeItsArgumentsGoIn()
        {
            Translate.SetCurrentCulture(German);
            var text = Translate.TranslateString("Item {0} saved.", 7);
            Translate.SetCurrentCulture(CultureInfo.GetCultureInfo("en-US"));

            // The format string is looked up first and filled afterwards, so "Item {0} saved."
            // finds its German form and 7 is then inserted.
            Assert.Equal("Element 7 gespeichert.", text);
        }

        [Fact]
        public void AvailableCulturesAreTheServersLanguages()
        {
            Assert.Equal(new[] { "en", "de" }, Translate.GetAvailableCultures().Select(c => c.Name));
        }

        [Fact]
        public void CachedTextIsAnsweredFromTheFileWithoutTheService()
        {
            // The first manager has a service connector, fetches Unlock and leaves it in the file
            // cache. The second manager has no connector and still answers from that file.
            new ServiceResourceManager(new TranslationConnector(null), new FileCacheSerializer(new FileStreamProvider())).GetString("Unlock", German);

            var offline = new ServiceResourceManager(null, new FileCacheSerializer(new FileStreamProvider()));

            Assert.Equal("Entsperren", offline.GetString("Unlock", German));
        }
    }
}
