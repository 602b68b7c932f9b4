// Stand-in for the Unity engine's UnityEngine.Events (UnityEvent, UnityAction), as uGUI's Button.onClick uses them:
// the listeners added at run time, run in order by Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }

        /// <summary>Runs the listeners (what a click on the button does).</summary>
        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
