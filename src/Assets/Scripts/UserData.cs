using System;
using System.Collections.Generic;

// A player's custom-map record as kept in the database (users/<uuid>).
[Serializable]
public class UserData
{
    public string uid;
    public List<MapUser> favorites;
    public int star;
    public string username;
    public string country;
    public List<MapUser> clearmap;  // maps already rated

    public UserData(string uid, List<MapUser> favorites, int star, string username, string country, List<MapUser> clearmap)
    {
        this.uid = uid;
        this.favorites = favorites;
        this.star = star;
        this.username = username;
        this.country = country;
        this.clearmap = clearmap;
    }
}
