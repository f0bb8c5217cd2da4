/*
 * Reads MazeConfig.xml from the persistent data folder and answers questions about one selected
 * maze. LoadXml must run first to parse the file into a shared XmlDocument. setCurrMaze then picks
 * a Maze element by its position in the document and stores it. GetSize, GetMazeAtrribute and
 * GetMazeEvent read child elements and attributes of that stored node. Calling a getter before a
 * maze has been selected throws NullReferenceException.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

public class MazeConfig
{
	private static XmlDocument xmlDocument;
	private static XmlNode currMaze;
	private static string path;
	/// <summary>
	/// Set to false only when LoadXml finishes; nothing here sets it to true.
	/// </summary>
	public static bool isLoading = false;
	/// <summary>
	/// Null until setCurrMaze finds a maze; a failed lookup leaves the previous maze selected.
	/// </summary>
	public static XmlNode CurrMaze
	{
		get{
			return currMaze;
		}
	}

    static MazeConfig()
    {
        SetPath();
    }


    private static void SetPath()
	{
		if (Application.platform == RuntimePlatform.Android) {
			path = Application.persistentDataPath + "/MazeConfig.xml";
		} else {
			path = Application.persistentDataPath + "/MazeConfig.xml";
		}
        Debug.Log("path:  " + path);

	}

	/// <summary>
	/// Decodes the bytes as UTF-8 and strips a leading byte-order-mark character so that the text
	/// handed to LoadXml begins with the XML itself.
	/// </summary>
	private static string ReadFile(FileStream fs)
	{
		byte[] data = new byte[fs.Length];
		fs.Read(data, 0, data.Length);
		return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
	}

	public static  void LoadXml()
	{
		FileStream fs = new FileStream (path,FileMode.Open);
		string text = ReadFile(fs);
		fs.Close ();
		xmlDocument = new XmlDocument ();
		// With no resolver, external DTDs and entities named in the file are not fetched.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(text);
		isLoading = false;
	}


	public static void setCurrMaze(int index)
	{
        Debug.Log("setCurrMaze(int index):     " + index);
		// "//Maze" matches Maze elements at any depth in document order, so the index counts
		// across all chapters.
		XmlNodeList xnl = xmlDocument.SelectNodes("//Maze");

        Debug.Log("xnl.Count:      " + xnl.Count);

        // An index past the last maze wraps to the first one.
        if (index >= xnl.Count)
        {
            index = 0;
        }

		// When the file has no Maze element, index is reset to 0 and xnl[0] is null, so the method
		// logs and returns.
		XmlNode xn = xnl[index];
		if (xn == null)
		{
			Debug.Log("Not Found Maze");
			
			return;
		}
		
		currMaze = xn;
	}


	/// <summary>
	/// Size, width, length and number attributes are required; a missing attribute is an empty
	/// string, and Convert.ToInt32 throws FormatException on it.
	/// </summary>
	public static Size GetSize()
	{
		Size size;
		size =new Size ();
		XmlElement xe = (XmlElement)currMaze.SelectSingleNode ("Size");

        size.width = Convert.ToInt32(xe.GetAttribute("width"));
        size.length = Convert.ToInt32(xe.GetAttribute("length"));
		size.number = Convert.ToInt32(xe.GetAttribute("number"));

		return size;
	}

	public static MazeAttribute GetMazeAtrribute()
	{
		MazeAttribute mazeAttribute;
		mazeAttribute = new MazeAttribute ();
		mazeAttribute.mazeID = ((XmlElement)currMaze).GetAttribute ("mazeID");
		// chapterID comes from the maze's parent element, so each Maze must sit inside an element
		// that carries that attribute.
		mazeAttribute.chapterID = ((XmlElement)currMaze.ParentNode).GetAttribute ("chapterID");
		XmlElement xe = (XmlElement)currMaze.SelectSingleNode ("Level");
		mazeAttribute.level = Convert.ToInt32 (xe.GetAttribute ("level"));


		xe = (XmlElement)currMaze.SelectSingleNode ("Background");
		mazeAttribute.background = xe.GetAttribute ("bg");
        mazeAttribute.fightBackground = xe.GetAttribute("fightBg");
		mazeAttribute.platform = xe.GetAttribute ("platform");
		mazeAttribute.bossPlatform = xe.GetAttribute ("bossPlatform");

		xe = (XmlElement)currMaze.SelectSingleNode ("BGM");
		mazeAttribute.bgm = xe.GetAttribute ("mazeBGM");
		mazeAttribute.battleBgm = xe.GetAttribute ("battleBGM");
		mazeAttribute.BossBattleBgm = xe.GetAttribute ("bossBattleBGM");

		xe = (XmlElement)currMaze.SelectSingleNode ("Other");
		mazeAttribute.OneMorePrice = xe.GetAttribute ("BonusPrice");

		return mazeAttribute;
	}

	public static MazeEvent GetMazeEvent()
	{
		MazeEvent mazeEvent;
		mazeEvent = new MazeEvent ();
		mazeEvent.events = new Dictionary<string, int> ();

		XmlElement xe = (XmlElement)currMaze.SelectSingleNode ("Item");
		mazeEvent.boss = Convert.ToInt32 (xe.GetAttribute("boss"));
		mazeEvent.box = Convert.ToInt32 (xe.GetAttribute("box"));
		mazeEvent.diamond = Convert.ToInt32 (xe.GetAttribute("diamond"));
		mazeEvent.shop = Convert.ToInt32 (xe.GetAttribute("shop"));

		XmlNodeList xnl = currMaze.SelectNodes ("Events/EventID");
		// If an id repeats, the first probability is kept and later ones are skipped.
		foreach (XmlElement node in xnl) {
			if(!mazeEvent.events.ContainsKey(node.GetAttribute("id")))
			{
				mazeEvent.events.Add (node.GetAttribute ("id"), Convert.ToInt32 (node.GetAttribute ("probability")));
			}
		}

		return mazeEvent;
	}

}
