/*
 * Checks three foundation helpers against the test run's app configuration: the generic factory
 * that maps an interface to a configured class, the integer setting reader with its fallback
 * default, and the regular expression constants. The expected values depend on the test
 * configuration, so a changed setting or mapping shows up here first.
 */
using System.Configuration;
using System.Text.RegularExpressions;
using Belvatia.MelriRio.Common.AppConfig;
using Belvatia.MelriRio.Common.Microkernel;
using Xunit;
using Patterns = Belvatia.MelriRio.Common.RegularExpressions.RegularExpressions;

namespace Belvatia.MelriRio.Common.Tests
{
    public interface IFactoryProbe
    {
    }

    public class FactoryProbe : IFactoryProbe
    {
    }

    public interface IUnmappedProbe
    {
    }

    public class FoundationTests
    {
        [Fact]
        public void FactoryGivesTheConfiguredClassOnceAndFailsForUnmappedType()
        {
            var first = Factory<IFactoryProbe>.CreateInstance();

            Assert.IsType<FactoryProbe>(first);
            // Assert.Same shows that a second call returns the same object rather than a new one,
            // so the factory keeps a single instance per interface.
            Assert.Same(first, Factory<IFactoryProbe>.CreateInstance());
            var error = Assert.Throws<ConfigurationErrorsException>(() => Factory<IUnmappedProbe>.CreateInstance());
            Assert.Contains(typeof(IUnmappedProbe).FullName, error.Message);
        }

        [Fact]
        public void ReadIntTakesTheSettingOrTheDefault()
        {
            // ShowtimeMilliseconds must come back as 10, not the default of 1500, so the test
            // configuration has to set it. A missing key falls back to the given default.
            Assert.Equal(10, AppConfigReader.ReadInt(AppConfigReader.ShowtimeMilliseconds, 1500));
            Assert.Equal(7, AppConfigReader.ReadInt(AppConfigReader.ExpiresBeforeDays, 7));
            Assert.Equal(3, AppConfigReader.ReadInt("NoSuchKey", 3));
        }

        /// <summary>
        /// The second row shows that the hashed-password pattern accepts an empty string and
        /// refuses plain text. The first row shows that lowercase hex passes but its uppercase form
        /// does not.
        /// </summary>
        [Theory]
        [InlineData(Patterns.HashedPasswordRegex, "0c9669ec677a29edba9daea8a68227df", "0C9A8074F8640985DA6ABE73BA57ACCD")]
        [InlineData(Patterns.HashedPasswordRegex, "", "secret")]
        [InlineData(Patterns.EmailRegex, "anna.berg@example.org", "anna.berg@")]
        [InlineData(Patterns.WebsiteRegex, "http://www.example.org/shop", "not a site")]
        public void PatternTakesValidAndRefusesInvalid(string pattern, string valid, string invalid)
        {
            Assert.Matches(new Regex(pattern), valid);
            Assert.False(Regex.Match(invalid, pattern).Success);
        }
    }
}
