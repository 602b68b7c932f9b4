using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Assets.Scripts;
using Firebase.Storage;
using UnityEngine;

// Custom-map level files in Firebase Storage (maps/<mapid>.xml).
// A download is saved in the custom-map folder under the map id, the name LevelManager loads it by.
public static class StorageHelper
{
    private static StorageReference MapFolder
    {
        get { return FirebaseStorage.DefaultInstance.RootReference.Child("maps"); }
    }

    // The folder Level_IO reads and writes custom maps in.
    private static string LocalFolder
    {
        get
        {
            string root;
            if (SystemInfo.deviceType == DeviceType.Desktop)
                root = Application.dataPath;
            else
                root = Application.persistentDataPath;
            return root + "/Levels/CustomMap/";
        }
    }

    // callback(mapid, success) when the upload ends.
    public static void UploadMap(string mapid, string localPath, Action<string, bool> callback = null)
    {
        Then(MapFolder.Child(mapid + ".xml").PutFileAsync(localPath), task =>
        {
            bool success = !(task.IsFaulted || task.IsCanceled);
            if (!success)
                Debug.LogError("upload map " + mapid + " failed: " + task.Exception);
            else
                Debug.Log("upload map " + mapid + " complete: " + task.Result.Path + " " + task.Result.SizeBytes + " bytes");
            if (callback != null)
                callback(mapid, success);
        });
    }

    // No callback: the map the level list asked for (its spinner is on) is loaded and previewed when it arrives;
    // the map of a received link is played.
    public static void DownloadMap(string mapid)
    {
        DownloadMap(mapid, OnDownloadMap);
    }

    public static void DownloadMap(string mapid, Action<string, bool> callback)
    {
        Directory.CreateDirectory(LocalFolder);
        Then(MapFolder.Child(mapid + ".xml").GetFileAsync(LocalFolder + mapid), task =>
        {
            bool success = !(task.IsFaulted || task.IsCanceled);
            if (!success)
                Debug.LogError("download map " + mapid + " failed: " + task.Exception);
            if (callback != null)
                callback(mapid, success);
        });
    }

    // callback(done, total, mapid, success) once for each map, done counting the finished downloads.
    public static void DownloadMaps(List<string> mapids, Action<int, int, string, bool> callback)
    {
        int total = mapids.Count;
        int done = 0;
        foreach (string id in mapids)
        {
            DownloadMap(id, (mapid, success) =>
            {
                done++;
                if (callback != null)
                    callback(done, total, mapid, success);
            });
        }
    }

    private static void OnDownloadMap(string mapid, bool success)
    {
        if (success)
        {
            Global.activeLevel = (Level_EX)Level_IO.LoadLevel(mapid);
            Global.sCurrentFile = mapid;
        }

        LevelManager levelManager = UnityEngine.Object.FindObjectOfType<LevelManager>();
        if (levelManager != null)
        {
            levelManager.CancelLoading();
            if (success)
                levelManager.ScenePreview();
        }
        else if (success && Global.bDynamic)
        {
            // The map of a received link (StartPreLoad): with its record it is played, as FinishedLoading does for a custom map.
            Singleton<DBHelper>.Instance.SearchMap(new List<string> { mapid }, maps =>
            {
                GameEngine.CurrentCustomMapData = maps[0];
                Global.currentMapid = mapid;
                Global.nMode = Global.Mode.CustomMap_Play;
                Global.bDynamic = false;
                StartPreLoad.FinishedLoading();
            });
        }
    }

    // Runs next when the task is done: at once when it already is, else on the main thread (Unity objects are touched).
    private static void Then(Task task, Action<Task> next)
    {
        if (task.IsCompleted)
            next(task);
        else
            task.ContinueWith(next, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private static void Then<T>(Task<T> task, Action<Task<T>> next)
    {
        if (task.IsCompleted)
            next(task);
        else
            task.ContinueWith(next, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
