/*
 * Loads SkillConfig.xml from the persistent data folder into a static XmlDocument and reads
 * numeric skill attributes from it. LoadXml must run before either getValue overload. Each
 * overload looks up a skill element by name and returns a parsed float, or -1 when no child
 * matches.
 */
using UnityEngine;
using System.IO;
using System.Xml;

namespace Valmevia
{
    public class SkillConfig
    {
        /// <summary>
        /// Null until LoadXml runs, so calling getValue first throws NullReferenceException.
        /// </summary>
        static XmlDocument xml;
        static XmlNodeList xnl;

        private static string path;

        static SkillConfig()
        {
            SetPath();
        }


        private static void SetPath()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = Application.persistentDataPath + "/SkillConfig.xml";
            }
            else
            {
                path = Application.persistentDataPath + "/SkillConfig.xml";
            }

            Debug.Log("path:  " + path);

        }

        private static string ReadFile(FileStream fs)
        {
            string text;
            byte[] data = new byte[fs.Length];
            fs.Read(data, 0, data.Length);

            // Strips a leading byte-order-mark character so the text passes to LoadXml starting
            // with the XML itself.
            text = System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
            Debug.Log(text);

            return (text);
        }

        public static void LoadXml()
        {
            FileStream fs = new FileStream(path, FileMode.Open);
            string text = ReadFile(fs);
            fs.Close();
            xml = new XmlDocument();
            // Without a resolver, external DTDs and entities named in the file are not fetched.
            xml.XmlResolver = null;
            xml.LoadXml(text);
        }

        /// <summary>
        /// skillName is put into the XPath "//" + skillName, so it must be a valid element name; a
        /// skill not in the file makes SelectSingleNode return null and throws.
        /// </summary>
        public static float getValue(string skillName,string attributeName,string value)
        {
            XmlNodeList attributesList = xml.SelectSingleNode("//" + skillName).ChildNodes;
            foreach (XmlNode node in attributesList)
            {
                if (node.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }

                XmlElement ele = (XmlElement)node;
                if (ele.Name == attributeName)
                {

                    // Decimals in the file use a dot, whatever the device's locale. An empty
                    // attribute throws.
                    return float.Parse(ele.GetAttribute(value), System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            // A stored value of -1 cannot be told apart from a missing attribute element.
            return -1;
        }
        /// <summary>
        /// Same search as the other overload, with the attribute name fixed to "value".
        /// </summary>
        public static float getValue(string skillName, string attributeName)
        {
            XmlNodeList attributesList = xml.SelectSingleNode("//" + skillName).ChildNodes;
            foreach (XmlNode node in attributesList)
            {
                if (node.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }

                XmlElement ele = (XmlElement)node;
                if (ele.Name == attributeName)
                {
                    return float.Parse(ele.GetAttribute("value"), System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return -1;
        }
    }
}
