/*
 * Saves and loads levels as XML through XmlSerializer. The static sData holds the most recently
 * serialized or read text and passes it between steps. Custom levels live under Levels/CustomMap,
 * inside dataPath on desktop and persistentDataPath elsewhere. Built-in levels come from
 * Resources, in a Chapter or Challenge folder chosen by Global.LevelType and
 * Global.selectedChapter. Loading deserializes into the runtime type of Global.activeLevel, so
 * that object must already exist. Saving writes either WIP.xml or a numbered per-user file and
 * records the name in Global.sCurrentFile.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using UnityEngine;
using System.Text;

namespace Assets.Scripts
{
    public class Level_IO
    {
        #region attributes
        public static string sFileLocation;
        public static string sFileName = "WIP.xml";
        public static string sData;
        #endregion

        #region methods
        /// <summary>
        /// Serializes first so that CreateXML has sData ready to write.
        /// </summary>
        public static void SaveLevel (System.Object level, bool bWIP)
        {
            sData = SerializeObject(level);
            if (SystemInfo.deviceType == DeviceType.Desktop){
                sFileLocation = Application.dataPath;
            }else{
                sFileLocation = Application.persistentDataPath;
            }
            CreateXML(Global.sUserID, sFileLocation + "/Levels/CustomMap/", bWIP);
        }

        public static System.Object LoadLevel_Game(string filename)
        {
            TextAsset leveltext = null;
            // LevelType 0 reads from a Chapter folder and 1 from a Challenge folder, both numbered
            // by selectedChapter.
            if (Global.LevelType == 0){
				leveltext = Resources.Load<TextAsset>("Levels/Chapter" + Global.selectedChapter + "/" + filename);
            }else if(Global.LevelType == 1){
                leveltext = Resources.Load<TextAsset>("Levels/Challenge" + Global.selectedChapter + "/" + filename);
            }
            
            sData = leveltext.ToString();
            return DeserializeObject(sData, Global.activeLevel.GetType());
        }

        /// <summary>
        /// Returns null if the file can't be read or its text is empty.
        /// </summary>
        public static System.Object LoadLevel(string filename)
        {
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                sFileLocation = Application.dataPath;
            }
            else
            {
                sFileLocation = Application.persistentDataPath;
            }
            if (LoadXML(sFileLocation + "/Levels/CustomMap/" + filename))
            {
                if (sData.ToString() != string.Empty)
                {
                    return DeserializeObject(sData, Global.activeLevel.GetType());
                }
            }
            return null;
        }

        /// <summary>
        /// Any exception while opening or reading gives false and leaves sData as it was.
        /// </summary>
        public static bool LoadXML(string sFilePath)
        {
            try
            {
                StreamReader srd = File.OpenText(sFilePath);
                string text = srd.ReadToEnd();
                srd.Close();
                sData = text;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void DeleteWIP()
        {
            if (SystemInfo.deviceType == DeviceType.Desktop){
                sFileLocation = Application.dataPath;
            }else{
                sFileLocation = Application.persistentDataPath;
            }
            // Creating the directory first means Delete always has an existing folder, even before
            // any level has been saved.
            FileInfo file = new FileInfo(sFileLocation + "/Levels/CustomMap/WIP.xml");
            file.Directory.Create();
            file.Delete();
        }

        /// <summary>
        /// For a finished level, a sFileName of WIP.xml becomes userID_1.xml. Any other name is
        /// deleted here and rewritten below under the same name. Setting sCurrentFile to "None"
        /// sends a name clash into the numbering loop. Example: with u_1.xml and u_2.xml present,
        /// user u's new level is written as u_3.xml.
        /// </summary>
        static void CreateXML(string userID, string filelocation, bool bWIP)
        {
            if (bWIP)
            {
                sFileName = "WIP.xml";
            }
            else
            {
                FileInfo file1 = new FileInfo( filelocation + sFileName);
                file1.Directory.Create();
                if (sFileName == "WIP.xml")
                    sFileName = userID + "_1.xml";  //A finished level gets a file of its own; the work in progress stays.
                else
                    file1.Delete();
                Global.sCurrentFile = "None";
            }
            FileInfo file2 = new FileInfo(filelocation + sFileName);
            file2.Directory.Create();
            StreamWriter writer;
            if (!file2.Exists)
            {
                writer = file2.CreateText();
            }else{
                // When sCurrentFile names a file, the existing file is replaced in place instead
                // of getting a new number.
                if(Global.sCurrentFile == "None"){
                    int c = 1;
                    while (file2.Exists)
                    {
                        c++;
                        sFileName = userID + "_" + c + ".xml";
                        file2 = new FileInfo(filelocation + sFileName);
                    }
                    writer = file2.CreateText();
                }else{
                    file2.Delete();
                    writer = file2.CreateText();
                }
            }
            writer.Write(sData);
            writer.Close();
            // The next save uses this name to decide whether to overwrite or number a new file.
            Global.sCurrentFile = sFileName;
        }

        static System.Object DeserializeObject(string pXmlizedString, Type type)
        {
            XmlSerializer xs = new XmlSerializer(type);
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray (pXmlizedString));
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibiting DTDs and clearing the resolver stop the reader from processing DTDs or
            // resolving external entities while loading level text.
            settings.ProhibitDtd = true;
            settings.XmlResolver = null;
            XmlReader xmlReader = XmlReader.Create(memoryStream, settings);
            return xs.Deserialize(xmlReader);
        }

        static string SerializeObject(System.Object pObject)
        {
            string XmlizedString = null;
            MemoryStream memoryStream = new MemoryStream();
            // The runtime type is used, so the XML root matches the concrete level class that
            // DeserializeObject is later given.
            XmlSerializer xs = new XmlSerializer(pObject.GetType());
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, pObject);
            memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
            XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
            return XmlizedString;
        }

        public static string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
             UTF8Encoding encoding = new UTF8Encoding();
             byte[] byteArray = encoding.GetBytes(pXmlString);
             return byteArray;
        }
        #endregion
    }
}
