// Stand-in for the Steamworks client API: a local signed-in client whose achievements, stats and callbacks live in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct GameOverlayActivated_t { public byte m_bActive; }

    /// <summary>
    /// Has no fields, unlike the Steamworks version, which carries the game id, the user and a
    /// result code for handlers to check.
    /// </summary>
    public struct UserStatsReceived_t { }

    public struct UserAchievementIconFetched_t { public string m_rgchAchievementName; }

    public sealed class Callback<T>
    {
        Callback() { }

        // Stays registered until SteamAPI.Reset.
        public static Callback<T> Create(Action<T> handler)
        {
            SteamAPI.handlers.Add((typeof(T), handler.Target, e => handler((T)e)));
            return new Callback<T>();
        }
    }

    public static class SteamAPI
    {
        internal static bool running;
        internal static readonly List<(Type type, object target, Action<object> call)> handlers = new List<(Type, object, Action<object>)>();
        static readonly List<object> queue = new List<object>();

        static SteamAPI() { UnityEngine.Engine.Resetting += Reset; }

        /// <summary>
        /// Always succeeds and only sets the running flag; the real SteamAPI.Init returns false
        /// when it cannot connect to a running Steam client.
        /// </summary>
        public static bool Init() => running = true;

        public static void Shutdown() => running = false;

        // Raises the queued callbacks, skipping handlers of destroyed components.
        public static void RunCallbacks()
        {
            var events = queue.ToArray();
            queue.Clear();
            foreach (var e in events)
                foreach (var (type, target, call) in handlers.ToArray())
                    if (type == e.GetType() && !(target is UnityEngine.Object o && o == null)) call(e);
        }

        public static void OpenOverlay(bool active) => queue.Add(new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });

        static void Reset()
        {
            running = false;
            handlers.Clear();
            queue.Clear();
            SteamUserStats.Clear();
        }

        internal static void Queue(object e) => queue.Add(e);
    }

    public static class SteamFriends
    {
        /// <summary>
        /// A fixed name, unlike Steam, which gives the signed-in user's own persona name.
        /// </summary>
        public static string GetPersonaName() => SteamAPI.running ? "Player" : string.Empty;
    }

    // Every name is known; calls fail while the client is not running.
    public static class SteamUserStats
    {
        public static readonly Dictionary<string, bool> Achievements = new Dictionary<string, bool>();
        public static readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
        // What the last StoreStats saved.
        public static readonly Dictionary<string, bool> StoredAchievements = new Dictionary<string, bool>();
        public static readonly Dictionary<string, int> StoredStats = new Dictionary<string, int>();
        public static readonly List<(string name, uint current, uint max)> Progress = new List<(string, uint, uint)>();

        static SteamUserStats() { UnityEngine.Engine.Resetting += Clear; }

        internal static void Clear()
        {
            Achievements.Clear();
            Stats.Clear();
            StoredAchievements.Clear();
            StoredStats.Clear();
            Progress.Clear();
        }

        static bool Ok(string name) => SteamAPI.running && !string.IsNullOrEmpty(name);

        public static bool RequestCurrentStats()
        {
            if (!SteamAPI.running) return false;
            SteamAPI.Queue(new UserStatsReceived_t());
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (!Ok(name)) return false;
            Achievements[name] = true;
            return true;
        }

        public static bool ClearAchievement(string name)
        {
            if (!Ok(name)) return false;
            Achievements[name] = false;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = false;
            if (!Ok(name)) return false;
            Achievements.TryGetValue(name, out achieved);
            return true;
        }

        public static bool SetStat(string name, int value)
        {
            if (!Ok(name)) return false;
            Stats[name] = value;
            return true;
        }

        public static bool GetStat(string name, out int value)
        {
            value = 0;
            if (!Ok(name)) return false;
            Stats.TryGetValue(name, out value);
            return true;
        }

        /// <summary>
        /// Copies the values at once and raises no callback; Steam stores them asynchronously and
        /// then reports the result through a UserStatsStored_t callback.
        /// </summary>
        public static bool StoreStats()
        {
            if (!SteamAPI.running) return false;
            foreach (var a in Achievements) StoredAchievements[a.Key] = a.Value;
            foreach (var s in Stats) StoredStats[s.Key] = s.Value;
            return true;
        }

        public static bool IndicateAchievementProgress(string name, uint current, uint max)
        {
            if (!Ok(name)) return false;
            Progress.Add((name, current, max));
            return true;
        }

        // "name" is the id itself, "hidden" is "0", anything else is empty.
        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            if (!Ok(name)) return string.Empty;
            return key == "name" ? name : key == "hidden" ? "0" : string.Empty;
        }

        // Every icon is in the local cache, so a known name has an image handle at once.
        public static int GetAchievementIcon(string name) => Ok(name) ? SteamUtils.Icon : 0;
    }

    // The one image the client has: every achievement's icon, a blank placeholder whose pixels are all zero.
    public static class SteamUtils
    {
        internal const int Icon = 1;
        const uint IconSize = 64;

        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = pnHeight = iImage == Icon ? IconSize : 0;
            return iImage == Icon;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            if (iImage != Icon || nDestBufferSize < IconSize * IconSize * 4) return false;
            Array.Clear(pubDest, 0, (int)(IconSize * IconSize * 4));
            return true;
        }
    }
}
