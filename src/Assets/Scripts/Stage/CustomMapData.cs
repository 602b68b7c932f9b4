/*
 * Data record for one user-made map: id, name, creator, country and URL, like and dislike counts,
 * creation time, play and perfect-clear counts, and favorite and rated flags.
 */
using UnityEngine;

public class CustomMapData : MonoBehaviour {
    public string MapID;
    public string MapName;
    public string CreatorName;
    public string MapURL;
    public string Country;
    public int Like;
    public int DisLike;
    public long CreateDate;
    public int PlayTimes;
    public int PerfectClear;
    public bool Favorite;
    public bool IsRated;

    public CustomMapData()
    {
    }

    /// <summary>
    /// Arguments are taken in parameter order, which differs from the field order: country comes
    /// third, before creatorName.
    /// </summary>
    public CustomMapData(string id, string name, string country, string creatorName, string url, int like, int dislike, long date, int playTimes, int perfectClear, bool favorite, bool rating)
    {
        MapID = id;
        MapName = name;
        CreatorName = creatorName;
        MapURL = url;
        Like = like;
        DisLike = dislike;
        CreateDate = date;
        PlayTimes = playTimes;
        PerfectClear = perfectClear;
        Country = country;
        Favorite = favorite;
        IsRated = rating;
    }
}
