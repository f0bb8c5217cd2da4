/*
 * Keeps the bundle files under Application.persistentDataPath in step with a server by comparing
 * two version lists that map each file name to a lowercase hex MD5. StartUpdate reads the local
 * list and then the server list through nested WWW callbacks. Once both are parsed, CompareVersion
 * fills downloadList with the files that differ and sets total and progress. StartDownLoad then
 * fetches the queued files one at a time, checks each hash, and overwrites the local copy. When
 * the queue is empty it rewrites the local version file. UpdateController polls total and progress
 * to drive its progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Text;

using System.Linq;
using Valmevia;
using UnityEngine;
using System;
using System.Security.Cryptography;

public class HotUpdate : MonoBehaviour
{
	/// <summary>
	/// Every version entry and the version file itself are appended to this base with no separator
	/// added, so the environment variable must end with a slash, as the built-in value does.
	/// </summary>
	private static string SERVER_CONFIG_URL = Environment.GetEnvironmentVariable("DICE_SERVER_URL") ?? "http://203.0.113.10:8888/DiceWar/Bundles/";
	private static string LOCAL_CONFIG_URL;
	private static string LOCAL_CONFIG_PATH;
	/// <summary>
	/// The leading slash is needed because paths are joined by plain concatenation. File keys in
	/// the version lists must also start with one to land inside the local directory.
	/// </summary>
	private static string VERSION = "/Version.txt";

	/// <summary>
	/// Each dictionary is keyed by file name and holds the MD5 text from its version file. Both are
	/// rebuilt on every StartUpdate.
	/// </summary>
	private Dictionary<string,string> localConfVersion;
	private Dictionary<string,string> serverConfVersion;

	/// <summary>
	/// The starting values -2 and -1 differ on purpose, so an observer that treats progress ==
	/// total as finished does not fire before CompareVersion sets total and resets progress to 0.
	/// </summary>
	public int total = -2;
	public int progress = -1;
	/// <summary>
	/// UpdateLocalVersionFile rewrites the local list only when this is true, that is, when
	/// CompareVersion queued at least one file.
	/// </summary>
	public static bool hasUpdate;

	public delegate void HandleFinishDownload(WWW www);

	private List<string> downloadList = new List<string>();

	public void StartUpdate()
	{
	   LOCAL_CONFIG_URL = "file:///" + Application.persistentDataPath;
	   LOCAL_CONFIG_PATH = Application.persistentDataPath;
	
	   localConfVersion = new Dictionary<string, string>();
	   serverConfVersion = new Dictionary<string, string>();
	   downloadList = new List<string>();
	
	   // On first run this creates an empty version file. Its empty text parses to no entries, so
	   // CompareVersion queues every file the server lists.
	   if (!File.Exists(LOCAL_CONFIG_PATH + VERSION))
	   {
	       File.Create(LOCAL_CONFIG_PATH + VERSION).Close();
	   }

	   Debug.Log("加载本地version配置");
	   // The server list is requested only inside the local callback, and the comparison only
	   // inside the server callback. Both dictionaries are therefore filled before CompareVersion
	   // runs.
	   StartCoroutine(DownLoad(LOCAL_CONFIG_URL + VERSION, (localVersion) =>
       {
           Debug.Log("保存本地的version在：" + LOCAL_CONFIG_URL);
           Debug.Log("本地version: " + localVersion.text);
           ParseVersionFile(localVersion.text, localConfVersion);

           Debug.Log("加载服务端version配置");
           StartCoroutine(DownLoad(SERVER_CONFIG_URL + VERSION, (serverVersion) =>
           {
               Debug.Log("保存服务端version ");
               Debug.Log("服务器version: " + serverVersion.text);
               ParseVersionFile(serverVersion.text, serverConfVersion);

               Debug.Log("计算出需要重新加载的资源");
               CompareVersion();

               Debug.Log("加载需要更新的资源");
               StartDownLoad();
           }));
       }));
	}

	/// <summary>
   /// 下载资源
   /// </summary>
	private void StartDownLoad()
	{
	    Debug.Log("需更新资源数：" + downloadList.Count);
	    // This ends the callback chain. It is reached on the first call when nothing differs, or
	    // after the last queued file completes.
	    if (downloadList.Count == 0)
	    {
	        UpdateLocalVersionFile();
	        return;
	    }
	
	
	    // The head of the queue is taken, and the next StartDownLoad is called only from the
	    // completion callback, so downloads run strictly one after another.
	    string file = downloadList[0];
	    downloadList.RemoveAt(0);
	    // A rejected path still increments progress, so progress can still reach total.
	    if (!IsInsideLocalPath(file))
	    {
	        Debug.LogError("资源路径不在本地目录内，跳过：" + file);
	        progress++;
	        StartDownLoad();
	        return;
	    }
	    StartCoroutine(DownLoad(SERVER_CONFIG_URL + file, (www) =>
        {
            // Progress counts finished attempts, failed ones included. The hash is the MD5 bytes
            // printed by BitConverter as "9E-10-…", with dashes removed and lowercased to "9e10…",
            // and it must equal the server entry exactly.
            progress++;
            //下载失败或与version中的md5不符：不替换本地文件，也不记录服务端版本，下次启动重新下载
            if (!string.IsNullOrEmpty(www.error) || !BitConverter.ToString(MD5.Create().ComputeHash(www.bytes)).Replace("-", "").ToLower().Equals(serverConfVersion[file]))
            {
                Debug.LogError("资源下载失败或校验不符：" + file);
                serverConfVersion.Remove(file);
                StartDownLoad();
                return;
            }
            // The local file is overwritten only after both the error check and the hash check
            // pass.
            ReplaceLocalFile(file, www.bytes);
            //在这里加载assetBundle
            StartCoroutine(LoadingAssetBundle.LoadAssetBundle(file));
            Debug.Log("progress:  " + progress);
            StartDownLoad();
        }));
	}

	/// <summary>
   /// 替换老的文件
   /// </summary>
   /// <param name="fileName"></param>
   /// <param name="data"></param>
	private static bool IsInsideLocalPath(string fileName)
	{
	    try
	    {
	        // Example: base "/data" and file "/a.bundle" give "/data/a.bundle", which starts with
	        // "/data/", so the result is true. "/../x" resolves to "/x", so the result is false.
	        // The trailing separator is trimmed and then added back, so "/database" cannot match
	        // the base "/data".
	        string basePath = Path.GetFullPath(LOCAL_CONFIG_PATH).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
	        string fullPath = Path.GetFullPath(LOCAL_CONFIG_PATH + fileName);
	        return fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal);
	    }
	    catch (Exception)
	    {
	        // Any exception from GetFullPath, such as one for illegal characters, counts as
	        // outside the directory.
	        return false;
	    }
	}

	private void ReplaceLocalFile(string fileName, byte[] data)
	{
	    //覆盖旧的文件
	    string oldfile = LOCAL_CONFIG_PATH + fileName;
	    // FileMode.Create truncates an existing file, so a shorter download leaves no old bytes
	    // behind.
	    FileStream fse = new FileStream(oldfile, FileMode.Create);
	    fse.Write(data, 0, data.Length);
	    fse.Flush();
	    fse.Close();
	}

	private void UpdateLocalVersionFile()
	{
	    if (hasUpdate)
	    {
	        StringBuilder sb = new StringBuilder();
	        foreach (KeyValuePair<string, string> v in serverConfVersion)
	        {
	            // The output uses the same "name,md5" per line form that ParseVersionFile reads
	            // back. Entries removed after a failed download are absent, so those files are
	            // queued again next time.
	            sb.Append(v.Key).Append(",").Append(v.Value).Append("\n");
	        }
	
	        FileStream fse = new FileStream(LOCAL_CONFIG_PATH + VERSION, FileMode.Create);
	        byte[] data = Encoding.UTF8.GetBytes(sb.ToString());
	        fse.Write(data, 0, data.Length);
	        fse.Flush();
	        fse.Close();
	    }
	}
	
	
	/// <summary>
   /// 比较version
   /// </summary>
   /// <returns></returns>
	private void CompareVersion()
	{
	    //对比服务器端与本地的version
	    foreach (KeyValuePair<string, string> kv in serverConfVersion)
	    {
	        string file = kv.Key;
	        string serverMd5 = kv.Value;
	
	        // A file is queued when the local list lacks it or holds a different hash. Example:
	        // server a=1,b=2 and local a=1,b=3 queue only b. Files listed only locally are
	        // ignored.
	        if (!localConfVersion.ContainsKey(file))
	        {
	            downloadList.Add(file);
	        }
	        else
	        {
	            string localMd5;
	            localConfVersion.TryGetValue(file, out localMd5);
	            if (!serverMd5.Equals(localMd5))
	            {
	                downloadList.Add(file);
	            }
	        }
	    }

	    total = downloadList.Count;
	    progress = 0;
	    // With nothing to download, total and progress are both 0, which observers see as already
	    // finished.
	    hasUpdate = total > 0;
	}
	
	/// <summary>
   /// 解析version文件
   /// </summary>
   /// <param name="content"></param>
   /// <param name="dict"></param>
	private void ParseVersionFile(string content, Dictionary<string, string> dict)
	{
	    if (content == null || content.Length == 0)
	    {
	        return;
	    }
	    // Each line must split into exactly two comma-separated parts, and other lines are
	    // skipped. A repeated file name makes Dictionary.Add throw.
	    string[] kvs = content.Split('\n');
	    foreach (string kv in kvs)
	    {
	        string[] d = kv.Split(',');
	        if (d != null && d.Length == 2)
	        {
	            dict.Add(d[0], d[1]);
	        }
	    }
	}

	IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
	{
	    Debug.Log("下载url:  " + url);
	    WWW www = new WWW(url);
	    yield return www;
	    if (finishFun != null)
	    {
	        finishFun(www);
	    }
	    Debug.Log("Error Info:  " + www.error);
	}
}
