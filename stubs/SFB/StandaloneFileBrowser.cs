// Stands in for the Standalone File Browser: the file dialog returns the path the host was given, filtered by the extensions.
using System;
using System.IO;
using System.Linq;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        static StandaloneFileBrowser()
        {
            UnityEngine.EngineLoop.OnReset += () => NextPath = null;
        }

        public static string NextPath { get; set; }

        /// <summary>
        /// Unlike the real browser, no dialog appears: NextPath is used once, and returned in full
        /// if the file exists and a filter admits it.
        /// </summary>
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string path = NextPath;
            NextPath = null;
            if (string.IsNullOrEmpty(path))
                return Array.Empty<string>();
            if (!Path.IsPathRooted(path) && !string.IsNullOrEmpty(directory))
                path = Path.Combine(directory, path);
            string extension = Path.GetExtension(path).TrimStart('.');
            bool allowed = extensions == null || extensions.Length == 0 || extensions.Any(f => f.Extensions.Any(e => e == "*" || string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)));
            UnityEngine.Debug.Log($"[SFB] {title}: {(allowed && File.Exists(path) ? path : "nothing chosen")}");
            return allowed && File.Exists(path) ? new[] { Path.GetFullPath(path) } : Array.Empty<string>();
        }
    }
}
