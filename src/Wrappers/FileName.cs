/*
 * Wraps a file path and keeps a display name in step with it. The display name is the path's
 * file-name part, recomputed on every set of FilePath.
 */
using Newtonsoft.Json;
using System.IO;

namespace SeltaRex.Wrappers
{
    public class FileName
    {
        public string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                DisplayName = Path.GetFileName(filePath);
            }
        }
        private string filePath = string.Empty;

        /// <summary>
        /// Left out of JSON, because setting FilePath on load recomputes it.
        /// </summary>
        [JsonIgnore]
        public string DisplayName { get; set; } = string.Empty;

        public FileName(string filePath)
        {
            FilePath = filePath;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Equality uses the full path with an ordinal, case-sensitive comparison, so "a/x.txt" and
        /// "b/x.txt" differ even though both display "x.txt".
        /// </summary>
        public override bool Equals(object? obj)
        {
            if ( obj is FileName that )
            {
                return FilePath.Equals(that.FilePath);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return FilePath?.GetHashCode() ?? 0;
        }
    }
}
