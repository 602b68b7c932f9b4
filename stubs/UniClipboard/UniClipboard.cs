// Stand-in for the UniClipboard plugin (the device clipboard): the texts copied are kept in UniClipboard.Copied.
using System.Collections.Generic;

public static class UniClipboard
{
    /// <summary>Every text put on the clipboard, in order; the last one is on it now (stand-in record for tests).</summary>
    public static readonly List<string> Copied = new List<string>();

    public static void SetText(string text) => Copied.Add(text);
}
