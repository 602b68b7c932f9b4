// Stand-in for spine-unity (namespace Spine.Unity): SkeletonAnimation, the component that plays a skeleton's animations,
// and SkeletonDataAsset, the exported skeleton data. The animations' durations and events are not in any file here, so the
// data is given through SkeletonDataAsset.DefineAnimation (the host or a test says what the exported data would hold);
// an animation not defined lasts SkeletonDataAsset.DefaultDuration seconds and has no events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>The length of an animation that DefineAnimation did not describe (stand-in setting).</summary>
        public static float DefaultDuration = 1f;
        static readonly Dictionary<string, float> durations = new Dictionary<string, float>();
        static readonly Dictionary<string, List<(string name, float time)>> events = new Dictionary<string, List<(string, float)>>();
        static readonly List<(string name, float time)> none = new List<(string, float)>();

        /// <summary>Stand-in hook: the exported skeleton data of one animation, its length and the events keyed in it
        /// (name and time in seconds). It holds for every skeleton, as the game's skeletons share their animation names.</summary>
        public static void DefineAnimation(string animation, float duration, params (string name, float time)[] keys)
        {
            durations[animation] = Math.Max(duration, 0.001f);
            var list = new List<(string name, float time)>(keys);
            list.Sort((a, b) => a.time.CompareTo(b.time));
            events[animation] = list;
        }

        /// <summary>Forgets every DefineAnimation.</summary>

        internal static float DurationOf(string animation) =>
            animation != null && durations.TryGetValue(animation, out var d) ? d : Math.Max(DefaultDuration, 0.001f);
        internal static List<(string name, float time)> EventsOf(string animation) =>
            animation != null && events.TryGetValue(animation, out var l) ? l : none;

        /// <summary>How many times Clear was called on this asset (stand-in record for tests).</summary>
        public int ClearCount { get; private set; }

        /// <summary>Drops the loaded skeleton data; the next Initialize(true) reads it again.</summary>
        public void Clear() { ClearCount++; }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>Every animation started, by object name, track, animation and loop (stand-in record for tests).</summary>
        public static readonly List<(string owner, int track, string animation, bool loop)> Played = new List<(string, int, string, bool)>();

        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>The skin the skeleton starts with (set on the prefab in Unity; "default" otherwise).</summary>
        public string initialSkinName = "default";

        AnimationState stateField;
        Skeleton skeletonField;

        public AnimationState state { get { Initialize(false); return stateField; } }
        public AnimationState AnimationState => state;
        public Skeleton skeleton { get { Initialize(false); return skeletonField; } }

        /// <summary>The animation playing on track 0.</summary>
        public string AnimationName => stateField?.Current(0);

        /// <summary>Builds the skeleton (with the initial skin) and a fresh animation state; with overwrite, again.</summary>
        public void Initialize(bool overwrite)
        {
            if (stateField != null && !overwrite) return;
            skeletonField = new Skeleton(string.IsNullOrEmpty(initialSkinName) ? "default" : initialSkinName);
            stateField = new AnimationState(name);
        }

        void Awake() { Initialize(false); }

        void Update() { stateField?.Update(Time.deltaTime); }
    }
}
