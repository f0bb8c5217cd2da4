/*
 * Fetches SkillConfig.xml from the streaming assets folder with WWW inside a coroutine and parses
 * it into a static XmlDocument. getValue then reads numbers from it, so it must run only after the
 * coroutine has loaded the file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class MonsterConfig
{
    static XmlDocument xml;
    static XmlNodeList xnl;
    public static string localPath;

    public static IEnumerator IGetXML()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            localPath = Application.streamingAssetsPath + "/SkillConfig.xml";
            Debug.Log(localPath);
        }
        else
        {
            localPath = "file://" + Application.streamingAssetsPath + "/SkillConfig.xml";
            Debug.Log(localPath);
        }
        WWW www = new WWW(localPath);
        while (!www.isDone)
        {
            Debug.Log("Getting GetXML");
            // Yielding the WWW suspends the coroutine until the download finishes; the XML is then
            // parsed, isDone is true and the loop ends after one pass.
            yield return www;

            Debug.Log(www.text);
            LoadXml(www);
        }
    }
    static void LoadXml(WWW www)
    {
        xml = new XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(www.text);
    }

    /// <summary>
    /// Finds the first element named skillName anywhere in the document, then the first child
    /// element named attributeName, and parses the attribute named by value. For example, with
    /// &lt;Fire&gt;&lt;damage value="1.5"/&gt;&lt;/Fire&gt;, the call ("Fire","damage","value")
    /// gives 1.5. The method returns -1 when no child matches and throws when skillName is absent.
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

                return float.Parse(ele.GetAttribute(value), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        return -1;
    }
    /// <summary>
    /// Same lookup, with the attribute name fixed to "value".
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
