using System;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSettings
{
    /// <summary>
    /// Before any engine type is touched, the persistent folder (DICE_PERSISTENT_PATH) becomes a fresh
    /// temporary folder for the whole test run, removed when the run ends.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        string dir = Path.Combine(Path.GetTempPath(), "dice-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("DICE_PERSISTENT_PATH", dir);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(dir, true);
    }
}
