// Stand-in for the Spine runtime (spine-csharp, namespace Spine): AnimationState with its tracks and queued entries,
// TrackEntry, Event/EventData, Skeleton and Skin, as Player.cs and StartPreLoad.cs use them. Nothing is drawn: an animation
// is a name with a duration, and the events its skeleton data defines (Spine.Unity.SkeletonDataAsset.DefineAnimation) are
// fired to the registered Event handlers as the frame loop moves its track time past them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public Event(EventData data) { Data = data; }
    }

    public class TrackEntry
    {
        internal int trackIndex;
        internal string animation;
        internal bool loop;
        internal float delay;       // queued entries: seconds after the previous entry started; <= 0: at its end plus this delay
        internal float duration;
        internal float trackTime;   // seconds played
        internal TrackEntry next;
    }

    public class AnimationState
    {
        readonly string owner;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryEventDelegate Event;

        internal AnimationState(string owner) { this.owner = owner; }

        /// <summary>Plays the animation on the track now, dropping what was queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(trackIndex, animationName, loop, 0f);
            tracks[trackIndex] = entry;
            Unity.SkeletonAnimation.Played.Add((owner, trackIndex, animationName, loop));
            return entry;
        }

        /// <summary>Queues the animation after the track's last entry (delay &lt;= 0: when that one ends).</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = NewEntry(trackIndex, animationName, loop, delay);
            if (!tracks.TryGetValue(trackIndex, out var last) || last == null)
            {
                tracks[trackIndex] = entry;
                entry.trackTime = -Math.Max(0f, delay);
                Unity.SkeletonAnimation.Played.Add((owner, trackIndex, animationName, loop));
                return entry;
            }
            while (last.next != null) last = last.next;
            last.next = entry;
            return entry;
        }

        TrackEntry NewEntry(int trackIndex, string animationName, bool loop, float delay) => new TrackEntry
        {
            trackIndex = trackIndex, animation = animationName, loop = loop, delay = delay,
            duration = Unity.SkeletonDataAsset.DurationOf(animationName)
        };

        internal string Current(int trackIndex) =>
            tracks.TryGetValue(trackIndex, out var e) && e != null ? e.animation : null;

        /// <summary>Moves every track on by delta seconds, firing the events passed and starting queued entries.</summary>
        internal void Update(float delta)
        {
            foreach (var index in tracks.Keys.ToList())
            {
                float left = delta;
                while (left > 0f && tracks.TryGetValue(index, out var e) && e != null)
                {
                    float before = e.trackTime;
                    e.trackTime += left;
                    left = 0f;
                    FireEvents(e, before, e.trackTime);
                    if (!tracks.TryGetValue(index, out var now) || now != e) break;   // a handler set another animation
                    var next = e.next;
                    if (next == null) break;
                    float startAt = next.delay > 0f ? next.delay : Math.Max(0f, e.duration + next.delay);
                    if (e.trackTime < startAt) break;
                    left = e.trackTime - startAt;
                    tracks[index] = next;
                    Unity.SkeletonAnimation.Played.Add((owner, index, next.animation, next.loop));
                }
            }
        }

        // fires the entry's events whose time lies in [from, to) of its track time (to the end, for a non-looping entry)
        void FireEvents(TrackEntry e, float from, float to)
        {
            var keys = Unity.SkeletonDataAsset.EventsOf(e.animation);
            if (keys.Count == 0 || to <= 0f) return;
            if (from < 0f) from = 0f;
            float d = e.duration;
            var fired = new List<string>();
            if (!e.loop)
            {
                if (from >= d) return;
                foreach (var key in keys)
                {
                    float t = Math.Min(key.time, d);
                    if (t >= from && (t < to || to >= d)) fired.Add(key.name);
                }
            }
            else
                for (int k = (int)Math.Floor(from / d); k * d < to; k++)
                    foreach (var key in keys)
                    {
                        float t = key.time % d + k * d;
                        if (t >= from && t < to) fired.Add(key.name);
                    }
            foreach (var name in fired) Event?.Invoke(e, new Event(new EventData(name)));
        }
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }

    public class Skeleton
    {
        public Skin Skin { get; private set; }
        /// <summary>How many times the slots were put back to the setup pose (stand-in record for tests).</summary>
        public int SetupPoseCount { get; private set; }

        internal Skeleton(string skinName) { Skin = new Skin(skinName); }

        public void SetSkin(string skinName) { Skin = new Skin(skinName); }
        public void SetSlotsToSetupPose() { SetupPoseCount++; }
    }
}
