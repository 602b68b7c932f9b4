/*
 * Saves Data.pData as indented JSON in the app's persistent folder and reads a PlayerData back
 * from it, giving a fresh one when no file exists yet; both go through FilePath and the shared
 * settings.
 */
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Assets.Scripts
{
    //Data.pData <-> persistentDataPath/PlayerData.json (the fields of the [Serializable] PlayerData)
    public class Player_IO
    {
        #region attributes
        public static string sFileName = "PlayerData.json";

        /// <summary>
        /// Serializable types are written by their fields, private ones included, and Replace makes
        /// loaded lists take the place of those the constructor made instead of being appended to
        /// them.
        /// </summary>
        private static JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.Indented,
        };
        #endregion

        #region methods
        public static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, sFileName);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath(), JsonConvert.SerializeObject(Data.pData, settings));
        }

        //저장된 데이터, 없으면 새 데이터
        public static PlayerData Load()
        {
            if (!File.Exists(FilePath()))
                return new PlayerData();

            return JsonConvert.DeserializeObject<PlayerData>(File.ReadAllText(FilePath()), settings);
        }
        #endregion
    }
}
