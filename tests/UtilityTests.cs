using System.IO;
using System.Linq;
using UnityEngine;
using Valmevia;
using Xunit;

/// <summary>Issue 21: the utility classes that no job reaches (PathHelper, Utilities, CSVReader, PoolManager), called as a caller would.</summary>
public class UtilityTests
{
    /// <summary>A relative listing of a folder given with its trailing separator keeps whole names; CopyDirectory puts files and
    /// subfolders inside the target; Copy without overwrite keeps an existing file; Delete without recursive keeps a full folder.</summary>
    [Fact]
    public void PathHelperFileOperationsKeepToTheirArguments()
    {
        string dir = Fresh.Start();
        string src = Path.Combine(dir, "Saves"), tgt = Path.Combine(dir, "Copy");
        Directory.CreateDirectory(Path.Combine(src, "sub"));
        File.WriteAllText(Path.Combine(src, "a.txt"), "a");
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");
        Assert.Equal(new[] { "a.txt", "sub/b.txt" }, PathHelper.GetFilesRelative(PathHelper.GetPathFromPersistentPath("Saves"), null).OrderBy(f => f));

        PathHelper.CopyDirectory(src, tgt);
        Assert.Equal("a", File.ReadAllText(Path.Combine(tgt, "a.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(tgt, "sub", "b.txt")));

        PathHelper.Copy(Path.Combine(src, "a.txt"), Path.Combine(tgt, "sub", "b.txt"), false);
        Assert.Equal("b", File.ReadAllText(Path.Combine(tgt, "sub", "b.txt")));

        Assert.Throws<IOException>(() => PathHelper.Delete(tgt, false));
        Assert.True(File.Exists(Path.Combine(tgt, "sub", "b.txt")));
    }

    [Fact]
    public void RuntimeUniqueIdsNeverRepeat()
    {
        ulong[] ids = Enumerable.Range(0, 10000).Select(_ => Utilities.GenerateRuntimeUniqueID()).ToArray();
        Assert.Equal(ids.Length, ids.Distinct().Count());
    }

    /// <summary>Three key columns are more than the reader keys by; the table is read without a key and keeps every row.</summary>
    [Fact]
    public void ACsvTableWithThreeKeyColumnsKeepsEveryRow()
    {
        CSVReader reader = CSVReader.ReadContent(string.Join(PathHelper.NewLine,
            "Chapter,Maze,Step,Text", "int,int,int,string", "primary,primary,primary,", "1,1,1,a", "1,1,2,b"), "Steps");
        Assert.Equal(2, reader.Count);
        Assert.Equal("b", reader.GetValueByField<string>("Text", reader.GetRowByField("Step", 2)));
    }

    [Fact]
    public void ANameReleasedFromAPoolTakesANewObject()
    {
        Fresh.Start();
        SpawnPool pool = MonoSingleton<PoolManager>.Instance.GetPool("Effects");
        pool.AddGo("Smoke", new GameObject("Smoke"));
        pool.ReleaseGo("Smoke");
        GameObject next = new GameObject("Smoke");
        pool.AddGo("Smoke", next);
        Assert.Same(next, pool.pools["Smoke"]);
    }
}
