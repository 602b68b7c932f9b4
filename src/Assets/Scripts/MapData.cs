using System;

// A published custom map as kept in the database (maps/<mapid>).
[Serializable]
public class MapData
{
    public string mapid;
    public string userid;
    public string mapname;
    public string username;
    public string country;
    public int playcount;
    public int good;
    public int bad;
    public int perfectclear;    // clears with all three stars

    public MapData(string mapid, string userid, string mapname, string username, string country)
    {
        this.mapid = mapid;
        this.userid = userid;
        this.mapname = mapname;
        this.username = username;
        this.country = country;
    }

    // Share of the plays that were cleared with all three stars (0..1).
    public float PerfactClearRate()
    {
        if (playcount == 0)
            return 0f;
        return (float)perfectclear / playcount;
    }

    public override string ToString()
    {
        return "mapid: " + mapid + " userid: " + userid + " mapname: " + mapname + " username: " + username +
               " country: " + country + " playcount: " + playcount + " good: " + good + " bad: " + bad +
               " perfectclear: " + perfectclear;
    }
}
