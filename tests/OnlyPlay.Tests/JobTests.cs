// The mod's jobs, each through Main.Start and OnToggle as the loader joins them, on the game's stand-ins.
// Harmony's patches are process-wide: the tests are one class, so they run one at a time.
using UnityEngine;
using Xunit;
using static UnityModManagerNet.UnityModManager;

public class JobTests : IDisposable
{
    readonly ModEntry entry = new ModEntry { Info = new ModInfo { Id = "OnlyPlay" }, Path = AppContext.BaseDirectory };
    readonly StringWriter output = new StringWriter();
    readonly scnEditor editor = new scnEditor();

    public JobTests()
    {
        Screen.width = 1280;
        Screen.height = 720;
        scrController.instance = new scrController();
        scrConductor.instance = new scrConductor();
        Main.Start(entry);
        entry.OnToggle(entry, true);
        Console.SetOut(output);
    }

    public void Dispose() => entry.OnToggle(entry, false);

    [Fact]
    public void SwitchingOnPatchesAndSwitchingOffUnpatches()
    {
        Assert.Equal(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory), Main.modfolderpath);
        Assert.Equal((1280f, 720f), (Main.sw, Main.sh));
        editor.SaveLevel();
        Assert.Equal("", output.ToString());
        Assert.True(entry.OnToggle(entry, false));
        editor.SaveLevel();
        Assert.Equal("scnEditor.SaveLevel()", output.ToString().Trim());
    }
}
