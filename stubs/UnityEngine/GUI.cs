// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.IMGUIModule): nothing is drawn; the labels of the
// current frame's OnGUI are kept so that what would be shown can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }

    public static class GUI
    {
        /// <summary>The labels drawn by this frame's OnGUI calls.</summary>
        public static readonly List<string> Labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);
    }
}
