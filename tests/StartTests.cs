/*
 * Runs the start sequence end to end. The Update scene fetches the files listed in a served
 * Version.txt from a local python3 HTTP server, then the GameApp scene boots to the title window,
 * whose button leads to Main. The server address reaches HotUpdate through the DICE_SERVER_URL
 * variable, which must be set before HotUpdate is first used; LocalServer keeps one port for the
 * whole run to match. Download tests compare the persistent folder with the Bundles folder
 * afterwards. The other tests seed that folder as already updated and check scene ids, windows and
 * the GameApp root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmevia;
using Xunit;

/// <summary>The start (issue 4): hot update (J1), boot (J2) and the title screen (J3).</summary>
public class StartTests
{
    [Fact]
    public void HotUpdateFetchesTheServerFilesAndWritesEachTableInCodePage936()
    {
        string dir = Fresh.Start();
        string bundles = Path.Combine(Fresh.Assets, "Bundles");
        using (LocalServer server = new LocalServer(bundles))
        {
            Environment.SetEnvironmentVariable("DICE_SERVER_URL", server.Url);
            // HotUpdate reads the setting once, when its type is first used; never let it reach the code's own address.
            Assert.Equal(server.Url, typeof(HotUpdate).GetField("SERVER_CONFIG_URL", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            SceneManager.LoadScene("Update");
            Assert.True(Fresh.RunUntil(() => SceneManager.GetActiveScene().name == "GameApp"), "GameApp scene not reached");
        }
        // Each Version.txt line holds a path, such as "/Name.assetbundle", before its first comma;
        // blank lines are ignored.
        string[] served = File.ReadAllLines(Path.Combine(bundles, "Version.txt")).Where(l => l.Trim().Length > 0).ToArray();
        Assert.Equal(served.Select(l => l.Trim()).OrderBy(l => l),
            File.ReadAllLines(Path.Combine(dir, "Version.txt")).Where(l => l.Length > 0).Select(l => l.Trim()).OrderBy(l => l));
        foreach (string file in served.Select(l => l.Split(',')[0]))
        {
            // Paths begin with "/", so they are appended to the folder strings directly rather
            // than combined.
            Assert.Equal(File.ReadAllBytes(bundles + file), File.ReadAllBytes(dir + file));
            if (!file.EndsWith(".assetbundle")) continue;
            string csv = Path.Combine(dir, Path.GetFileNameWithoutExtension(file) + ".csv");
            // Each bundle's text, read as UTF-8 from the server copy, must equal the .csv decoded
            // with code page 936.
            Assert.Equal(File.ReadAllText(bundles + file, Encoding.UTF8), Encoding.GetEncoding(936).GetString(File.ReadAllBytes(csv)));
        }
    }

    [Fact]
    public void HotUpdateKeepsTheOldFileAndVersionWhenADownloadFailsOrDoesNotMatchItsListedMd5()
    {
        string dir = Fresh.Start();
        Fresh.SeedAsHotUpdated(dir);
        string bundles = Path.Combine(Fresh.Assets, "Bundles");
        string[] served = File.ReadAllLines(Path.Combine(bundles, "Version.txt")).Where(l => l.Trim().Length > 0).ToArray();
        string[] changed = { "/Monster.assetbundle", "/DropConfig.assetbundle" };
        // The local copies are of an older version; the server's Monster bundle arrives altered, its DropConfig is missing.
        File.WriteAllLines(Path.Combine(dir, "Version.txt"), served.Select(l => changed.Contains(l.Split(',')[0]) ? l.Split(',')[0] + ",0" : l));
        string root = Path.Combine(Path.GetTempPath(), "dice-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        foreach (string f in Directory.GetFiles(bundles)) File.Copy(f, Path.Combine(root, Path.GetFileName(f)));
        // One appended row makes the Monster bundle's content differ from its listed value.
        File.AppendAllText(root + changed[0], "6|102|x|M02|1.0|2|1.2|0|5,6,7,1|0|0\r\n");
        // Deleting DropConfig makes its download fail.
        File.Delete(root + changed[1]);
        // The Monster table before the update, kept to show it is not rewritten.
        byte[] csv = File.ReadAllBytes(Path.Combine(dir, "Monster.csv"));
        try
        {
            using (LocalServer server = new LocalServer(root))
            {
                Environment.SetEnvironmentVariable("DICE_SERVER_URL", server.Url);
                SceneManager.LoadScene("Update");
                Assert.True(Fresh.RunUntil(() => SceneManager.GetActiveScene().name == "GameApp"), "GameApp scene not reached");
            }
        }
        finally { Directory.Delete(root, true); }
        // Both bundles still hold the seeded bytes, which equal the Bundles copies.
        foreach (string file in changed) Assert.Equal(File.ReadAllBytes(bundles + file), File.ReadAllBytes(dir + file));
        Assert.Equal(csv, File.ReadAllBytes(Path.Combine(dir, "Monster.csv")));
        // Not recorded as current, so the next start fetches both again.
        Assert.Equal(served.Where(l => !changed.Contains(l.Split(',')[0])).Select(l => l.Trim()).OrderBy(l => l),
            File.ReadAllLines(Path.Combine(dir, "Version.txt")).Where(l => l.Length > 0).Select(l => l.Trim()).OrderBy(l => l));
    }

    [Fact]
    public void BootFromTheGameAppSceneOpensTheTitleWindow()
    {
        Fresh.SeedAsHotUpdated(Fresh.Start());
        SceneManager.LoadScene("GameApp");
        Assert.True(Fresh.RunUntil(() => Title() != null), "StartWindow not shown");
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        // Unity UI needs an EventSystem for clicks to reach buttons.
        Assert.NotNull(GameObject.Find("UIRoot/EventSystem"));
    }

    [Fact]
    public void TheTitleButtonLeadsToTheMaze()
    {
        Fresh.SeedAsHotUpdated(Fresh.Start());
        SceneManager.LoadScene("GameApp");
        Assert.True(Fresh.RunUntil(() => Title() != null));
        EngineRuntime.Run(1.5f);    // the scene's fade-in
        StringWriter o = new StringWriter();
        PlayerCommands.Click(Title().GetComponentInChildren<Button>().gameObject, o);
        // An empty writer means Click reported nothing.
        Assert.Equal("", o.ToString());
        Assert.True(Fresh.RunUntil(() => MonoSingleton<LevelManager>.Instance.CurrentSceneId == "Main"), "Main scene not entered");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }

    /// <summary>A double click on the title starts two exit fades; once the maze has faded in, no panel is left black over it.</summary>
    [Fact]
    public void ADoubleClickOnTheTitleLeavesNoBlackPanelOverTheMaze()
    {
        Fresh.SeedAsHotUpdated(Fresh.Start());
        SceneManager.LoadScene("GameApp");
        Assert.True(Fresh.RunUntil(() => Title() != null));
        EngineRuntime.Run(1.5f);
        Fresh.Click("StartWindow/Start");
        // No frames are run between the two clicks.
        Fresh.Click("StartWindow/Start");
        Assert.True(Fresh.RunUntil(() => MonoSingleton<LevelManager>.Instance.CurrentSceneId == "Main"));
        EngineRuntime.Run(1.5f);    // the maze's fade-in
        // Only active Image components are searched, and every FadePanel(Clone) among them must be
        // fully transparent.
        Assert.All(GameObject.Find("UIRoot").GetComponentsInChildren<Image>(false).Where(i => i.name == "FadePanel(Clone)"), i => Assert.Equal(0f, i.color.a));
    }

    /// <summary>Loading the GameApp scene again (its entry point is kept across loads) neither boots again nor leaves a second GameApp.</summary>
    [Fact]
    public void LoadingTheGameAppSceneAgainKeepsTheFirstEntryPoint()
    {
        Fresh.SeedAsHotUpdated(Fresh.Start());
        SceneManager.LoadScene("GameApp");
        Assert.True(Fresh.RunUntil(() => Title() != null));
        GameFrame first = GameFrame.game;
        SceneManager.LoadScene("GameApp");
        // Three seconds give a second boot time to show itself if one had started.
        EngineRuntime.Run(3f);
        Assert.Same(first, GameFrame.game);
        Assert.Single(EngineRuntime.Roots, g => g.name == "GameApp");
    }

    static GameObject Title()
    {
        GameObject w = GameObject.Find("StartWindow");
        return w != null && w.activeInHierarchy ? w : null;
    }

    /// <summary>The hot-update server stand-in (python3 http.server) on a free loopback port.</summary>
    sealed class LocalServer : IDisposable
    {
        readonly Process process;
        public readonly string Url;
        static int port;    // one for the whole run: HotUpdate reads the address once

        public LocalServer(string root)
        {
            // Binding to port 0 lets the OS pick a free port, which is read back and released for
            // python3 to take.
            if (port == 0)
            {
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            process = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + root + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // The empty handlers keep draining the redirected output so the child never blocks on
            // a full pipe.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            Stopwatch w = Stopwatch.StartNew();
            // Polls every 100 ms until the port accepts a connection; after 10 seconds, the last
            // SocketException is rethrown.
            while (true)
            {
                try { using (TcpClient c = new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { if (w.Elapsed.TotalSeconds > 10) throw; System.Threading.Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            // Kills the whole process tree and waits for it to exit, so the port is free for the
            // next server.
            process.Kill(true);
            process.WaitForExit();
        }
    }
}
