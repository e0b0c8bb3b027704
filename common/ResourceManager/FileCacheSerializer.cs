using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Belvatia.MelriRio.Common.ResourceManager
{
    /// <summary>
    /// Saves the translation cache (texts by language, then by key) to its file and loads it back.
    /// </summary>
    public class FileCacheSerializer
    {
        private readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, Dictionary<string, string>>));

        private readonly FileStreamProvider provider;

        public FileCacheSerializer(FileStreamProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// The saved cache, or an empty one when none was saved.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Load()
        {
            using (Stream stream = provider.OpenRead())
            {
                return stream == null
                    ? new Dictionary<string, Dictionary<string, string>>()
                    : (Dictionary<string, Dictionary<string, string>>)serializer.ReadObject(stream);
            }
        }

        public void Save(Dictionary<string, Dictionary<string, string>> cache)
        {
            using (Stream stream = provider.OpenWrite())
            {
                serializer.WriteObject(stream, cache);
            }
        }
    }
}
