using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class StringReader
    {
        //the lines of a text (csv) asset under Resources; null if there is none.
        public static string[] LoadCSV(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
                return null;

            List<string> lines = new List<string>();
            using (System.IO.StringReader reader = new System.IO.StringReader(asset.text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
            }
            return lines.ToArray();
        }
    }
}
