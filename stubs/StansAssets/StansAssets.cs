// Stand-in for Stan's Assets (Android Native / Mobile Social): SA.Common.Pattern.Singleton<T>, SPShareUtility and
// SPInstagram as the code calls them. Nothing is shared: each share asked for is recorded in SPShareUtility.Shares.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    public class Singleton<T> where T : class, new()
    {
        static T instance;
        /// <summary>
        /// Here a plain new T(); the Stan's Assets singleton is a MonoBehaviour on its own
        /// GameObject.
        /// </summary>
        public static T Instance => instance ?? (instance = new T());
    }
}

public static class SPShareUtility
{
    /// <summary>Every share asked for: (where, caption or title, text, image) (stand-in record for tests).</summary>
    public static readonly List<(string target, string caption, string message, Texture2D image)> Shares = new List<(string, string, string, Texture2D)>();

    public static void FacebookShare(string message) => Shares.Add(("Facebook", null, message, null));
    public static void TwitterShare(string message) => Shares.Add(("Twitter", null, message, null));
    public static void ShareMedia(string caption, string message) => Shares.Add(("Media", caption, message, null));
    public static void ShareMedia(string caption, string message, Texture2D image) => Shares.Add(("Media", caption, message, image));
}

public class SPInstagram
{
    public void Share(Texture2D image, string message) => SPShareUtility.Shares.Add(("Instagram", null, message, image));
}
