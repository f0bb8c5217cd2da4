using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class LoadingAssetBundle{
    public static bool hasBundleInstance = false;

    public static IEnumerator LoadAssetBundle(string fileName)
    {
        // Only files ending in ".assetbundle" are handled. A name with no dot throws here, because
        // LastIndexOf returns -1.
        if (fileName.Substring(fileName.LastIndexOf('.')) != ".assetbundle")
        {
            yield break;
        }

        string persistentPath = Application.persistentDataPath;
        string path = Application.persistentDataPath;
        if (Application.platform == RuntimePlatform.Android)
        {
            // fileName is joined directly onto the directory, so it must begin with a path
            // separator, for example "/Monster.assetbundle".
            path = "file:///" + path + fileName;
        }
        else
        {
            path = "file:///" + path + fileName;
        }

        WWW www = new WWW(path);

        yield return www;
        AssetBundle bundle = www.assetBundle;

        Debug.Log("LoadAssetBundle:  " + path);
        // This drops the leading separator and the extension. For example, "/Monster.assetbundle"
        // becomes "Monster".
        fileName = fileName.Substring(1, fileName.LastIndexOf('.') - 1);

        // The CSV is written in code page 936 because OpenDatabase.ReadFile decodes with that same
        // code page. The text is read before the file is opened, so a missing asset leaves the old
        // CSV as it was.
        byte[] data = System.Text.Encoding.GetEncoding(936).GetBytes(bundle.LoadAsset<TextAsset>(fileName + ".csv").text);
        bundle.Unload(false);

        // FileMode.Create truncates any existing CSV, so the new text fully replaces the old one.
        FileStream fs = new FileStream(persistentPath + "/" + fileName + ".csv", FileMode.Create);
        if (!File.Exists(persistentPath + "/" + fileName + ".csv"))
        {
            Debug.Log("创建本地资源文件失败！！！");
        }

        fs.Write(data, 0, data.Length);
        fs.Flush();
        fs.Close();


        www.Dispose();

        // The flag is set only after the file is written, so code waiting on it can read the CSV.
        hasBundleInstance = true;
    }
}
