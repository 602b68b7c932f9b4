using System.IO;
using UnityEngine;
using Assets.Scripts;

// The sister project's save file: persistentDataPath/save/<base64 of the nickname>.sav, the name the e-mail/SMS restore
// downloads it under (PopupManager.EmailPasteButton). It holds the player data as Player_IO keeps it (PlayerData.json).
// Load restores it: it becomes the local save and Data.pData.
public class Blue_IO
{
    string sFileName;

    public Blue_IO(string nickname)
    {
        sFileName = Data.GetBase64Encode(nickname) + ".sav";
    }

    public void Load()
    {
        string path = Application.persistentDataPath + "/save/" + sFileName;
        if (!File.Exists(path) || new FileInfo(path).Length == 0)
        {
            Debug.Log("Blue_IO: nothing to restore in " + path);
            return;
        }

        File.WriteAllText(Player_IO.FilePath(), File.ReadAllText(path));
        Data.pData = Player_IO.Load();
    }
}
