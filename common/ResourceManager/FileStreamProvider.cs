using System;
using System.IO;

namespace Belvatia.MelriRio.Common.ResourceManager
{
    /// <summary>
    /// Opens the translation cache file under the user's local application data.
    /// </summary>
    public class FileStreamProvider
    {
        private readonly string path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Belvatia.MelriRio", "TranslationCache.xml");

        /// <summary>
        /// The file to read, or null when none was written yet.
        /// </summary>
        public Stream OpenRead()
        {
            return File.Exists(path) ? File.OpenRead(path) : null;
        }

        public Stream OpenWrite()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return File.Create(path);
        }
    }
}
