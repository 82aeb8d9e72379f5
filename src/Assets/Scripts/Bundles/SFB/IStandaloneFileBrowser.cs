/*
 * Platform-neutral file browser contract: blocking methods return the chosen paths directly, while
 * the Async variants take the same inputs and deliver the result through a callback.
 */
using System;
namespace SFB
{
    /// <summary>
    /// interface that both standalone and osx standalone file browsers must implement
    /// </summary>
    public interface IStandaloneFileBrowser
    {
        /// <summary>
        /// multiselect decides whether the returned array may hold more than one path; extensions
        /// filters the listed files.
        /// </summary>
        string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect);

        string[] OpenFolderPanel(string title, string directory, bool multiselect);

        string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions);

        /// <summary>
        /// The result arrives through cb: a string[] for open panels, a single string for the save
        /// panel.
        /// </summary>
        void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions, bool multiselect, Action<string[]> cb);

        void OpenFolderPanelAsync(string title, string directory, bool multiselect, Action<string[]> cb);

        void SaveFilePanelAsync(string title, string directory, string defaultName, ExtensionFilter[] extensions, Action<string> cb);
    }
}
