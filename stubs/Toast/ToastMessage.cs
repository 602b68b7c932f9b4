// Stand-in for the Android toast helper ToastMessage (ToastMessage.instance.ShowMessage, PopupManager.OptionsAndShopScene.cs): no toast is
// shown; each message is logged and kept in ToastMessage.Shown.
using System.Collections.Generic;

public class ToastMessage
{
    public static ToastMessage instance = new ToastMessage();

    /// <summary>Every message shown, in order (stand-in record for tests).</summary>
    public static readonly List<string> Shown = new List<string>();

    public void ShowMessage(string message)
    {
        Shown.Add(message);
        UnityEngine.Engine.Write("Toast: " + message);
    }
}
