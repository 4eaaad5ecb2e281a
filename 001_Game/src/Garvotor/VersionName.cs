/*
 * Reads the build version text from the VersionName resource and writes new text to
 * VersionName.txt under Assets/Resources.
 */
using System.IO;
using UnityEngine;

namespace Garvotor
{
    public class VersionName
    {
        const string name = "VersionName";
        const string ext = ".txt";
        const string path = "Assets/Resources/";

        string versionName = "NoVersion";

        public VersionName()
        {
            var tFile = Resources.Load<TextAsset>(name);
            // A missing resource gives "no version", so the "NoVersion" initialiser is always
            // overwritten.
            versionName =  tFile == null ? "no version" : tFile.text;
        }

        public static string Path {
            get
            {
                // Converts the separators to the platform's form; Save's path is relative to the
                // working directory.
                return path.Replace('/', System.IO.Path.DirectorySeparatorChar);
            }
        }

        public string Get {
            get { return versionName; }
        }

        public static void Save(string vname)
        {
            var fullPath = Path + name + ext;
            File.WriteAllText(fullPath, vname);
        }
    }
}
