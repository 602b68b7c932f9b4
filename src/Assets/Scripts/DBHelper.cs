/*
 * Stores and reads custom maps, player records and a daily set of maps in the Firebase Realtime
 * Database. Every read is chained through Then, so its callback runs at once or on the
 * synchronization context captured when the read was made, and a failed read reaches the callback
 * as null. Counter changes on a map run inside ChangeMap's transaction, which also recomputes the
 * stored difficulty from playcount and perfectclear. Daily calls first pass through RefreshDaily,
 * which redraws the set in a transaction once the stored reset time has passed, so concurrent
 * clients settle on one set. UpdateNewMap and UpdateUser start their writes without waiting for
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Firebase.Database;
using UnityEngine;

// Custom maps and players in the Firebase Realtime Database.
//   maps/<mapid>        MapData fields, plus difficulty (GameDifficulty as int, from the perfect-clear rate)
//   users/<uuid>        UserData fields
//   daily/time          next reset of the maps of the day, UTC "yyyyMMddHHmmss" (15:00 UTC = 00:00 KST)
//   daily/maps          ids of the maps of the day
//   daily/playcount     <mapid>: plays since the last reset
// Callbacks get null when the read failed.
public class DBHelper
{
    private const int ListCount = 40;       // rows a list shows
    private const int DailyCount = 15;      // maps of the day (daily rewards at 15/30/45 stars)
    private const int DailyResetHour = 15;  // UTC
    /// <summary>
    /// Fixed-width digits from year down to second, so the stored value parses back exactly with
    /// ParseExact below.
    /// </summary>
    private const string TimeFormat = "yyyyMMddHHmmss";

    private DatabaseReference reference;

    public DBHelper()
    {
        Init();
    }

    /// <summary>
    /// Takes the root reference only the first time; later calls keep the one already held.
    /// </summary>
    public void Init()
    {
        if (reference == null)
            reference = FirebaseDatabase.DefaultInstance.RootReference;
    }

    #region maps

    /// <summary>
    /// Push only makes a new unique child key on the client and writes nothing; UpdateNewMap then
    /// stores the map under it.
    /// </summary>
    public string GetNewMapKey()
    {
        return reference.Child("maps").Push().Key;
    }

    /// <summary>
    /// SetValueAsync replaces the whole node, so any counters already stored under this id are
    /// overwritten by the map's own fields, and difficulty is computed fresh from them.
    /// </summary>
    public void UpdateNewMap(MapData map, string mapid)
    {
        reference.Child("maps").Child(mapid).SetValueAsync(ToDictionary(map));
    }

    // Maps of every difficulty, in random order.
    public void RandomMap(Action<List<MapData>> callback)
    {
        // Reads every map and draws up to 40 of them; with fewer stored, all come back in shuffled
        // order.
        Then(reference.Child("maps").GetValueAsync(), task =>
        {
            List<MapData> maps = ToMapList(task);
            callback(maps == null ? null : PickRandom(maps, ListCount));
        });
    }

    // Maps of one difficulty, in random order.
    public void SearchMap(GameDifficulty difficulty, Action<List<MapData>> callback)
    {
        // Difficulty is stored as an int (see ToDictionary and ChangeMap), so the filter compares
        // against the enum's int value.
        Then(reference.Child("maps").OrderByChild("difficulty").EqualTo((int)difficulty).GetValueAsync(), task =>
        {
            List<MapData> maps = ToMapList(task);
            callback(maps == null ? null : PickRandom(maps, ListCount));
        });
    }

    // The newest maps, oldest first (push keys sort by creation time).
    public void LatestMap(Action<List<MapData>> callback)
    {
        // LimitToLast keeps the 40 highest keys, and Children lists them in ascending key order.
        Then(reference.Child("maps").OrderByKey().LimitToLast(ListCount).GetValueAsync(), task =>
        {
            callback(ToMapList(task));
        });
    }

    // The most played maps, least played first.
    public void TopPlayMap(Action<List<MapData>> callback)
    {
        Then(reference.Child("maps").OrderByChild("playcount").LimitToLast(ListCount).GetValueAsync(), task =>
        {
            callback(ToMapList(task));
        });
    }

    // The maps a player published, oldest first.
    public void SearchMap(string uuid, Action<List<MapData>> callback)
    {
        Then(reference.Child("maps").OrderByChild("userid").EqualTo(uuid).GetValueAsync(), task =>
        {
            callback(ToMapList(task));
        });
    }

    // The maps with these ids, in the same order; ids no longer in the database are left out.
    public void SearchMap(List<string> mapids, Action<List<MapData>> callback)
    {
        GetMaps(mapids, callback);
    }

    public void GoodMap(string mapid)
    {
        ChangeMap(mapid, map => Increase(map, "good", 1));
    }

    public void BadMap(string mapid)
    {
        ChangeMap(mapid, map => Increase(map, "bad", 1));
    }

    // A clear of the map with this many stars.
    public void ClearStar(string mapid, int star)
    {
        // Only three-star clears count; fewer stars change nothing. Plays are counted separately
        // by PlayCountup, so perfectclear and playcount are raised by different calls.
        if (star >= 3)
            ChangeMap(mapid, map => Increase(map, "perfectclear", 1));
    }

    public void PlayCountup(string mapid)
    {
        // Two separate updates: the map's total playcount, and the per-day count under
        // daily/playcount.
        ChangeMap(mapid, map => Increase(map, "playcount", 1));
        // Counting waits for RefreshDaily so that, if the reset time has passed, the new period
        // starts (and old daily counts are cleared) before this play is added.
        RefreshDaily(daily =>
        {
            if (daily == null)
                return;
            reference.Child("daily").Child("playcount").Child(mapid).RunTransaction(data =>
            {
                // A missing entry reads as 0 through ToInt, so the first play of the period stores
                // 1.
                data.Value = ToInt(data.Value) + 1;
                return TransactionResult.Success(data);
            });
        });
    }

    #endregion

    #region daily

    // The maps of the day, then (after timeCallback) the list; a new set is drawn once the reset time has passed.
    public void getDailyMap(Action<List<MapData>> callback, Action<string> timeCallback)
    {
        RefreshDaily(daily =>
        {
            if (daily == null)
            {
                callback(null);
                return;
            }
            // The reset time is handed over before the map reads start, so timeCallback fires
            // before callback.
            timeCallback(daily.Child("time").Value as string);
            List<string> mapids = new List<string>();
            foreach (DataSnapshot child in daily.Child("maps").Children)
                mapids.Add(child.Value as string);
            GetMaps(mapids, callback);
        });
    }

    // The maps most played since the last reset, least played first; playcount holds the plays since the reset.
    public void TopPlayMapDaily(Action<List<MapData>> callback, Action<string> timeCallback)
    {
        RefreshDaily(daily =>
        {
            if (daily == null)
            {
                callback(null);
                return;
            }
            timeCallback(daily.Child("time").Value as string);
            // OrderByValue with LimitToLast keeps the 40 highest daily counts, listed lowest
            // first; the order is lost again once GetMaps rebuilds the list in id order of this
            // query.
            Then(reference.Child("daily").Child("playcount").OrderByValue().LimitToLast(ListCount).GetValueAsync(), task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("TopPlayMapDaily failed: " + task.Exception);
                    callback(null);
                    return;
                }
                List<string> mapids = new List<string>();
                Dictionary<string, int> counts = new Dictionary<string, int>();
                foreach (DataSnapshot child in task.Result.Children)
                {
                    mapids.Add(child.Key);
                    counts[child.Key] = ToInt(child.Value);
                }
                GetMaps(mapids, maps =>
                {
                    if (maps != null)
                        foreach (MapData map in maps)
                            map.playcount = counts[map.mapid];
                    callback(maps);
                });
            });
        });
    }

    // Hands on the daily node, after drawing a new set of maps when the reset time has passed (or the set is empty).
    private void RefreshDaily(Action<DataSnapshot> done)
    {
        DatabaseReference dailyReference = reference.Child("daily");
        Then(dailyReference.GetValueAsync(), task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("daily map read failed: " + task.Exception);
                done(null);
                return;
            }
            // First check on a plain read: when the set is still current, all maps are not fetched
            // and no transaction is run.
            if (!NeedsNewDaily(task.Result.Child("time").Value as string, task.Result.Child("maps").Exists))
            {
                done(task.Result);
                return;
            }
            Then(reference.Child("maps").GetValueAsync(), mapsTask =>
            {
                if (mapsTask.IsFaulted || mapsTask.IsCanceled)
                {
                    Debug.LogError("daily map read failed: " + mapsTask.Exception);
                    done(null);
                    return;
                }
                // Keys only; the draw below picks up to 15 of them without repeats.
                List<string> allMapids = new List<string>();
                foreach (DataSnapshot child in mapsTask.Result.Children)
                    allMapids.Add(child.Key);
                Then(dailyReference.RunTransaction(data =>
                {
                    // Inside a transaction the value may differ from the read above, so the reset
                    // test is made again on what the transaction sees.
                    Dictionary<string, object> daily = data.Value as Dictionary<string, object> ?? new Dictionary<string, object>();
                    string time = daily.ContainsKey("time") ? daily["time"] as string : null;
                    if (!NeedsNewDaily(time, daily.ContainsKey("maps")))
                        return TransactionResult.Success(data);     // another client drew the set: kept as it is (an abort would fail the task)
                    // Reset time passed (or none stored): the node is emptied, dropping old maps
                    // and daily play counts, and a new reset time is set. When only the maps are
                    // missing, time and counts stay and only the maps are drawn.
                    if (time == null || DateTime.UtcNow >= ParseTime(time))
                    {
                        daily.Clear();
                        daily["time"] = NextResetTime(DateTime.UtcNow);
                    }
                    daily["maps"] = PickRandom(allMapids, DailyCount);
                    data.Value = daily;
                    return TransactionResult.Success(data);
                }), transactionTask =>
                {
                    if (transactionTask.IsFaulted || transactionTask.IsCanceled)
                    {
                        Debug.LogError("daily map update failed: " + transactionTask.Exception);
                        done(null);
                        return;
                    }
                    done(transactionTask.Result);
                });
            });
        });
    }

    private static bool NeedsNewDaily(string time, bool hasMaps)
    {
        // A new set is due when no time is stored, the time is reached, or no maps are stored.
        return time == null || DateTime.UtcNow >= ParseTime(time) || !hasMaps;
    }

    private static DateTime ParseTime(string time)
    {
        // Both styles make the result a UTC DateTime, so it compares correctly with
        // DateTime.UtcNow.
        return DateTime.ParseExact(time, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }

    private static string NextResetTime(DateTime now)
    {
        // Today's 15:00 UTC, or tomorrow's when that moment has already come: at 09:00 UTC the
        // result is 15:00 the same day, at 15:00 or 16:30 UTC it is 15:00 the next day.
        DateTime reset = new DateTime(now.Year, now.Month, now.Day, DailyResetHour, 0, 0, DateTimeKind.Utc);
        if (reset <= now)
            reset = reset.AddDays(1);
        return reset.ToString(TimeFormat, CultureInfo.InvariantCulture);
    }

    #endregion

    #region users

    public void UpdateUser(UserData user, string uuid)
    {
        reference.Child("users").Child(uuid).SetValueAsync(ToDictionary(user));
    }

    // The player's record, or null when there is none yet.
    public void getUserData(string uuid, Action<UserData> callback)
    {
        Then(reference.Child("users").Child(uuid).GetValueAsync(), task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("getUserData failed: " + task.Exception);
                callback(null);
                return;
            }
            // A node that does not exist yields null rather than an empty record, so callers can
            // tell a new player apart.
            callback(task.Result.Exists ? ToUserData(task.Result) : null);
        });
    }

    #endregion

    #region helpers

    /// <summary>
    /// Starts one read per id at once; each result goes into its own slot so the output keeps the
    /// input order whatever order the reads finish in.
    /// </summary>
    private void GetMaps(List<string> mapids, Action<List<MapData>> callback)
    {
        MapData[] found = new MapData[mapids.Count];
        int left = mapids.Count;
        bool failed = false;
        if (left == 0)
        {
            callback(new List<MapData>());
            return;
        }
        for (int i = 0; i < mapids.Count; i++)
        {
            // Copied so each callback keeps its own index instead of sharing the loop variable.
            int index = i;
            Then(reference.Child("maps").Child(mapids[i]).GetValueAsync(), task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("map read failed: " + task.Exception);
                    failed = true;
                }
                else if (task.Result.Exists)
                {
                    found[index] = ToMapData(task.Result);
                }
                // Only the last read to finish builds the result; earlier ones just record theirs.
                if (--left > 0)
                    return;
                // A single failed read makes the whole call yield null, even if the other reads
                // succeeded.
                if (failed)
                {
                    callback(null);
                    return;
                }
                List<MapData> maps = new List<MapData>();
                // Ids whose node no longer exists left their slot null and are skipped here.
                foreach (MapData map in found)
                    if (map != null)
                        maps.Add(map);
                callback(maps);
            });
        }
    }

    // Changes an existing map's counters in one transaction; the difficulty follows the perfect-clear rate.
    private void ChangeMap(string mapid, Action<Dictionary<string, object>> change)
    {
        reference.Child("maps").Child(mapid).RunTransaction(data =>
        {
            Dictionary<string, object> map = data.Value as Dictionary<string, object>;
            if (map == null)
                return TransactionResult.Success(data);     // not held here: Firebase runs it again on the stored map (none: stays none)
            change(map);
            // Recomputed after every change. Example: playcount 3, perfectclear 2 gives rate
            // 0.667, at least 2/3, so Easy; perfectclear 1 gives 1/3, not below 1/3, so Normal;
            // perfectclear 0 gives Hard.
            map["difficulty"] = (int)Difficulty(ToInt(Field(map, "playcount")), ToInt(Field(map, "perfectclear")));
            data.Value = map;
            return TransactionResult.Success(data);
        });
    }

    // Unplayed maps are Normal; then by the share of three-star clears.
    private static GameDifficulty Difficulty(int playcount, int perfectclear)
    {
        if (playcount == 0)
            return GameDifficulty.Normal;
        float rate = (float)perfectclear / playcount;
        if (rate >= 2f / 3f)
            return GameDifficulty.Easy;
        if (rate < 1f / 3f)
            return GameDifficulty.Hard;
        return GameDifficulty.Normal;
    }

    private static void Increase(Dictionary<string, object> map, string field, int amount)
    {
        map[field] = ToInt(Field(map, field)) + amount;
    }

    private static object Field(Dictionary<string, object> map, string field)
    {
        object value;
        return map.TryGetValue(field, out value) ? value : null;
    }

    private static int ToInt(object value)
    {
        // Numbers read back from the database can come as long or double; Convert.ToInt32 takes
        // either, and a missing field becomes 0.
        return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    private static List<T> PickRandom<T>(List<T> list, int count)
    {
        // Works on a copy, removing each pick, so no element is chosen twice and the caller's list
        // is untouched; an empty list gives an empty result.
        List<T> pool = new List<T>(list);
        List<T> picked = new List<T>();
        while (pool.Count > 0 && picked.Count < count)
        {
            int i = UnityEngine.Random.Range(0, pool.Count);
            picked.Add(pool[i]);
            pool.RemoveAt(i);
        }
        return picked;
    }

    private static List<MapData> ToMapList(Task<DataSnapshot> task)
    {
        if (task.IsFaulted || task.IsCanceled)
        {
            Debug.LogError("map list read failed: " + task.Exception);
            return null;
        }
        List<MapData> maps = new List<MapData>();
        foreach (DataSnapshot child in task.Result.Children)
            maps.Add(ToMapData(child));
        return maps;
    }

    private static Dictionary<string, object> ToDictionary(MapData map)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        result["mapid"] = map.mapid;
        result["userid"] = map.userid;
        result["mapname"] = map.mapname;
        result["username"] = map.username;
        result["country"] = map.country;
        result["playcount"] = map.playcount;
        result["good"] = map.good;
        result["bad"] = map.bad;
        result["perfectclear"] = map.perfectclear;
        // Difficulty is stored alongside the counters so SearchMap can filter on it.
        result["difficulty"] = (int)Difficulty(map.playcount, map.perfectclear);
        return result;
    }

    private static MapData ToMapData(DataSnapshot snapshot)
    {
        // The map id is the node key; string fields that are missing come back null.
        MapData map = new MapData(snapshot.Key,
            snapshot.Child("userid").Value as string,
            snapshot.Child("mapname").Value as string,
            snapshot.Child("username").Value as string,
            snapshot.Child("country").Value as string);
        map.playcount = ToInt(snapshot.Child("playcount").Value);
        map.good = ToInt(snapshot.Child("good").Value);
        map.bad = ToInt(snapshot.Child("bad").Value);
        map.perfectclear = ToInt(snapshot.Child("perfectclear").Value);
        return map;
    }

    private static Dictionary<string, object> ToDictionary(UserData user)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        result["uid"] = user.uid;
        // Only each entry's mapid is stored; a null list is written as an empty one.
        result["favorites"] = ToList(user.favorites);
        result["star"] = user.star;
        result["username"] = user.username;
        result["country"] = user.country;
        result["clearmap"] = ToList(user.clearmap);
        return result;
    }

    private static List<object> ToList(List<MapUser> maps)
    {
        List<object> result = new List<object>();
        if (maps != null)
        {
            foreach (MapUser map in maps)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry["mapid"] = map.mapid;
                result.Add(entry);
            }
        }
        return result;
    }

    private static UserData ToUserData(DataSnapshot snapshot)
    {
        // Falls back to the node key when uid is missing, and to empty strings for name and
        // country.
        return new UserData(snapshot.Child("uid").Value as string ?? snapshot.Key,
            ToMapUsers(snapshot.Child("favorites")),
            ToInt(snapshot.Child("star").Value),
            snapshot.Child("username").Value as string ?? string.Empty,
            snapshot.Child("country").Value as string ?? string.Empty,
            ToMapUsers(snapshot.Child("clearmap")));
    }

    private static List<MapUser> ToMapUsers(DataSnapshot snapshot)
    {
        List<MapUser> maps = new List<MapUser>();
        foreach (DataSnapshot child in snapshot.Children)
        {
            MapUser map = new MapUser();
            map.mapid = child.Child("mapid").Value as string;
            maps.Add(map);
        }
        return maps;
    }

    // Runs next when the task is done: at once when it already is, else on the main thread (callers touch Unity objects).
    private static void Then<T>(Task<T> task, Action<Task<T>> next)
    {
        if (task.IsCompleted)
            next(task);
        else
            task.ContinueWith(next, TaskScheduler.FromCurrentSynchronizationContext());
    }

    #endregion
}
