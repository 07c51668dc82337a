/*
 * Holds a find pattern, a replace pattern and regex options, and round-trips them to an XML file
 * with XmlSerializer. Load reads a file back into a new instance, and Save writes this one,
 * creating the file or overwriting it.
 */
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.IO;

namespace Zalnomex.Decipher.GUI
{
    /// <summary>
    /// Summary description for SavedRegex.
    /// </summary>
    public class SavedRegex
    {
        public string           FindPattern = string.Empty;
        public string           ReplacePattern = string.Empty;
        /// <summary>
        /// This default only applies to a fresh instance; Load replaces it with whatever options
        /// the file stored.
        /// </summary>
        public RegexOptions     Options = RegexOptions.IgnoreCase;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to build the instance during
        /// Load.
        /// </summary>
        public SavedRegex()
        {
        }

        public static SavedRegex
            Load(string fileName)
        {
            FileStream fs = new FileStream(fileName,
                FileMode.Open, FileAccess.Read);

            XmlSerializer xs = new XmlSerializer(typeof(SavedRegex));
            try
            {
                return xs.Deserialize(fs) as SavedRegex;
            }
            finally
            {
                fs.Close();
            }
        }

        public void
            Save(string fileName)
        {
            FileStream fs = new FileStream(fileName,
                FileMode.Create, FileAccess.Write);

            XmlSerializer xs = new XmlSerializer(typeof(SavedRegex));
            try
            {
                xs.Serialize(fs, this);
            }
            finally
            {
                fs.Close();
            }
        }
    }
}
