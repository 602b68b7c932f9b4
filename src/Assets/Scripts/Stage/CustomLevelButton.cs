/*
 * Holds inspector-set references for one custom or daily map entry's labels, star and country
 * sprites and ranking objects, plus its map id, URL and favorite flag.
 */
using UnityEngine;

public class CustomLevelButton : MonoBehaviour
{
    public GameObject CustomUI;
    public GameObject DailyUI;
    public GameObject[] Ranking;
    public UILabel MapName;
    public UILabel PlayTime;
    public UILabel Rating;
    public UILabel Creator;
    public UILabel Like;
    public UILabel DisLike;
    public UISprite[] Stars;
    public UISprite Country;
    public string URL;
    public string mapid;
    public bool Favorite;

}
