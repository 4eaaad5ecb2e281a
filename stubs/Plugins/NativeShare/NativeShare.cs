// Stand-in for the NativeShare plugin (stubs/Plugins/NativeShare): there is no share sheet, so it logs
// what would be shared.
using System.IO;
using UnityEngine;

public static class NativeShare
{
    /// <summary>Shares a file with a subject and text; the authority names the app's Android file provider.</summary>
    public static void Share(string filePath, string subject, string text, bool showChooser, string fileProviderAuthority)
    {
        if (!string.IsNullOrEmpty(filePath) && !File.Exists(filePath))
        {
            Debug.LogWarning("NativeShare: file not found " + filePath);
            return;
        }
        Debug.Log("NativeShare: share " + filePath + " subject \"" + subject + "\" text \"" + text + "\""
            + (showChooser ? " with chooser" : "") + " via " + fileProviderAuthority);
    }
}
