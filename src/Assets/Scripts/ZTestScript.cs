/*
 * Unity component that, on start, calls Init on the DBHelper singleton and then requests a random
 * map list, logging what the callback returns. Its other private methods try out more DBHelper and
 * StorageHelper calls, such as latest, searched, daily and top-played map lists, map downloads and
 * uploads, good and bad votes, bulk dummy maps and user records, each reporting through Debug.Log
 * in its callbacks. Results always come back through delegates rather than return values. Two file
 * helpers write and read a text file in the map folder under the persistent data path, which the
 * upload test points at.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Serializable so that a list of these single map id entries can be stored inside a UserData
/// record.
/// </summary>
[System.Serializable]
public class MapUser
{
	public string mapid;
}

public class ZTestScript : MonoBehaviour
{

	// Use this for initialization
    void Start()
    {
        // Init is called before any query, so the singleton is set up before RandomMap is issued.
        Singleton<DBHelper>.Instance.Init();
        TestRandomMap ();
    }

    private void TestRandomMap()
    {
        Singleton<DBHelper>.Instance.RandomMap((List<MapData> maps) =>
        {
            Debug.Log("map data callback RandomMap");
            Debug.Log(maps.Count);
            Debug.Log(maps);
        });
    }
    private void TestNewMap()
    {
        Singleton<DBHelper>.Instance.LatestMap((List<MapData> maps) =>
        {
            Debug.Log("map data callback LatestMap");
            Debug.Log(maps.Count);
            Debug.Log(maps);
        });
    }

    private void TestMapDownload()
    {
        // The callback receives the map id and a success flag for that download.
        StorageHelper.DownloadMap("-KzX06GmqHjKRhH6y_tO", (id, success) =>
        {
            Debug.Log("download map1 " + id + " success: " + success);
        });
    }

    private void TestGetmapUser()
    {
        Singleton<DBHelper>.Instance.SearchMap("987638", (List<MapData> maps) => { Debug.Log("map data callback"); Debug.Log(maps); });
    }

    private void TestSearchMaps()
    {
        List<string> mapids = new List<string>();
        mapids.Add("-KyLpH4aShBKdAp5G6t2");
        mapids.Add("-KyLT2oOf3LYINpYiKM6");
        // Both ids go in one list, and the callback logs each returned MapData through its
        // ToString.
        Singleton<DBHelper>.Instance.SearchMap(mapids, (List<MapData> maps) => { Debug.Log("map data callback"); foreach (MapData m in maps) { Debug.Log(m.ToString()); } });


    }

    private void TestFileDownload()
    {
        StorageHelper.DownloadMap("-mapid01");
        
    }

    private void TestFileupload()
    {
        // This is the same path that makeFile writes, so that file has to exist before this upload
        // can find it.
        string filepath = Application.persistentDataPath + "/map/"+"test.xml";
        StorageHelper.UploadMap("-mapid01", filepath);
    }

    private void makeFile()
    {
        // make dir
        string dirname = Application.persistentDataPath + "/map";
        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dirname);
        if (di.Exists == false)
        {
            di.Create();
        }

        // make file path
        string filename = dirname + "/" + "test.xml";

        // make file
        FileStream fs = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        StreamWriter writer = new StreamWriter(fs);
        writer.WriteLine("Line to write");
        writer.WriteLine("Another Line");
        writer.Flush();
        writer.Close();
        fs.Close();
    }

    private static void readFile(string filename)
    {
        // The name is taken relative to the map folder under the persistent data path.
        string filepath = Application.persistentDataPath + "/map/" + filename;
        if (File.Exists(filepath) == true)
        {
            FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
            StreamReader reader = new StreamReader(fs);

            string data = System.String.Empty;
            // Each line is logged as it is read, and data ends up holding only the last line.
            while (reader.EndOfStream == false)
            {
                data = reader.ReadLine();
                Debug.Log("line=" + data);
            }
            reader.Close();
        }
        else
        {
            Debug.Log("file is not exits");
        }
    }

    private void TestDailyMap()
    {
        Debug.Log("getDailyMap Test Start");
        Singleton<DBHelper>.Instance.getDailyMap((List<MapData> maps) =>
            {
                Debug.Log("getDailyMap");
                // A null list skips the download step entirely.
                if(maps != null)
                {
                    List<string> mapids = new List<string>();
                    foreach (MapData map in maps)
                    {                        
                        mapids.Add(map.mapid);
                    }
                    Debug.Log("Map Meta Complete Start Map Download");
                    // Only map ids are passed on, and the callback receives an index, the total,
                    // the map id and a success flag.
                    StorageHelper.DownloadMaps(mapids, delegate(int i, int total, string mapid, bool success) {
                        Debug.Log("Download : "+success.ToString()+" "+i+"/"+total+" "+mapid);
                        
                    });

                }
            }
            ,(string time)=>
            {
                Debug.Log("Update Time "+time);
            }
            );
    }

    private void TestSearch()
    {
        Singleton<DBHelper>.Instance.TopPlayMapDaily((List<MapData> maps) =>
        {
            Debug.Log("getDailyMap");

        }
           , (string time) =>
           {
               Debug.Log("update Time" + time);
           }
           );
    }

    
    private void Testgoodmap()
    {
       string mapid = "-KzX06GmqHjKRhH6y_t";
       Singleton<DBHelper>.Instance.GoodMap(mapid);
    }

    private void Testbadmap()
    {
        string mapid = "-KzX06GmqHjKRhH6y_t0";
        Singleton<DBHelper>.Instance.BadMap(mapid);
    }
    
    // DB Data gen for test;
    private void TestDummyMap()
    {
        // Writes 100 dummy maps, and each one gets a fresh key from GetNewMapKey that is used both
        // in the MapData and as the key for UpdateNewMap.
        for (int i = 0; i < 100; ++i)
        {
            string mapid = Singleton<DBHelper>.Instance.GetNewMapKey();
            MapData map = new MapData(mapid, "userid", "mapName", "nickname", "KR");

            Singleton<DBHelper>.Instance.UpdateNewMap(map, mapid);
        }
    }

    private void TestUserSet()
    {
        List<MapUser> maps1 = new List<MapUser>();
        MapUser ma1 = new MapUser();
        ma1.mapid = "mapid 01";
        MapUser ma2 = new MapUser();
        ma2.mapid = "mapid 03";
        maps1.Add(ma1);
        maps1.Add(ma2);

        // The same maps1 list is passed for both list arguments, and "testid02" matches the key
        // used by UpdateUser and TestgetUser.
        UserData userdata = new UserData("testid02", maps1, 234, "username", "us", maps1);

        Singleton<DBHelper>.Instance.UpdateUser(userdata, "testid02");
    }

    private void TestgetUser()
    {
        Singleton<DBHelper>.Instance.getUserData("testid02", (UserData user) =>
            {
                // The callback can receive null, so the message is logged only when a user is
                // returned.
                if (user != null) Debug.Log("get User Data");
            }
        );
    }
}
