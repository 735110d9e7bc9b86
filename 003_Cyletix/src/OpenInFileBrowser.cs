using UnityEngine;

public static class OpenInFileBrowser
{
    /// <summary>
    /// Only prints the folder; no file browser is started.
    /// </summary>
    public static void Open(string path)
    {
        Debug.Log("Open in file browser: " + path);
    }
}
