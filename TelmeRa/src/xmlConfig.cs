/*
 * The settings store: one XML file, config.xml, in the TelmeRa folder under the user's local
 * application data, holding one element per key under <config>. ReadConfig returns the stored text
 * of a key, or its default when the file or the key is missing; WriteConfig stores a key and saves
 * the file at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TelmeRa
{
    /// <summary>
    /// Reads and writes the program's settings.
    /// </summary>
    public class xmlConfig
    {
        /// <summary>
        /// The value of every key the program reads, for a key that was never written.
        /// </summary>
        private static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
        {
            { "Language", "en-US" },
            { "TempUnit", "°C" },
            { "LengthUnit", "m" },
            { "BrushWidth", "1" },
            { "BorderColor", "#FF0000FF" },
            { "SelectColor", "#FFD0BE42" },
            { "UnSelColor", "#FFFFFFFF" },
            { "MaxTempColor", "#FFFF0000" },
            { "MinTempColor", "#FF0000FF" },
            { "ShowTemp", "True" },
            { "ShowMaxTemp", "True" },
            { "ShowMinTemp", "True" },
            { "Lock", "False" },
            { "SavePath", "" },
            { "VideoSavePath", "" },
        };

        private readonly string fileName;
        private readonly XmlDocument doc = new XmlDocument();

        /// <summary>
        /// Loads the settings file, or starts an empty one when it is missing or unreadable.
        /// </summary>
        public xmlConfig()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), typeof(xmlConfig).Assembly.GetName().Name);
            fileName = Path.Combine(folder, "config.xml");
            try
            {
                doc.Load(fileName);
            }
            catch (Exception)
            {
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><config/>");
            }
        }

        /// <summary>
        /// The stored text of key, or its default ("" for a key without one).
        /// </summary>
        public string ReadConfig(string key)
        {
            XmlNode node = doc.DocumentElement.SelectSingleNode(key);
            if (node != null)
            {
                return node.InnerText;
            }
            string value;
            return Defaults.TryGetValue(key, out value) ? value : "";
        }

        /// <summary>
        /// Stores value under key and saves the file.
        /// </summary>
        public void WriteConfig(string key, string value)
        {
            XmlNode node = doc.DocumentElement.SelectSingleNode(key);
            if (node == null)
            {
                node = doc.DocumentElement.AppendChild(doc.CreateElement(key));
            }
            node.InnerText = value ?? "";
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            doc.Save(fileName);
        }
    }
}
