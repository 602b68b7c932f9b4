// Stand-in for Unity UI / uGUI (UnityEngine.UI): Selectable, Button, Image, Text as LevelSelect.cs uses them. Plain state
// holders; a Button's onClick runs the listeners the code added when it is invoked (a click).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public enum Transition { None }

        [SerializeField] Transition m_Transition;
        [SerializeField] Image m_Image;

        public Transition transition { get => m_Transition; set => m_Transition = value; }
        /// <summary>The Image the selectable shows (set in the scene; blank on a placeholder).</summary>
        public Image image { get => m_Image; set => m_Image = value; }
    }

    public class Button : Selectable
    {
        // listeners added by code are not serialized: a copy made by Instantiate starts with none, as in Unity
        [NonSerialized] UnityEvent m_OnClick = new UnityEvent();

        public UnityEvent onClick => m_OnClick;
    }

    public class Image : MonoBehaviour
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }
}
