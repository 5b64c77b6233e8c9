// What the mod does, each part through Main.Start and OnToggle as the loader joins them, on the game's stand-ins.
// Harmony's patches are process-wide: the tests are one class, so they run one at a time.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityModManagerNet.UnityModManager;

/// <summary>
/// xUnit makes a new instance for each test, so each test starts with the mod switched on and a
/// fresh editor, and Dispose switches the mod off again.
/// </summary>
public class MainTests : IDisposable
{
    readonly ModEntry entry = new ModEntry { Info = new ModInfo { Id = "OnlyPlay" }, Path = AppContext.BaseDirectory };
    readonly StringWriter output = new StringWriter();
    readonly scnEditor editor = new scnEditor();

    public MainTests()
    {
        Screen.width = 1280;
        Screen.height = 720;
        scrController.instance = new scrController();
        scrConductor.instance = new scrConductor();
        Main.Start(entry);
        entry.OnToggle(entry, true);
        // Output is redirected only after Start and OnToggle have run, so it holds nothing but
        // what the test's own calls print.
        Console.SetOut(output);
    }

    public void Dispose() => entry.OnToggle(entry, false);

    [Fact]
    public void SwitchingOnPatchesAndSwitchingOffUnpatches()
    {
        // entry.Path ends with a separator, but modfolderpath is expected without one.
        Assert.Equal(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory), Main.modfolderpath);
        Assert.Equal((1280f, 720f), (Main.sw, Main.sh));
        editor.SaveLevel();
        // Empty output shows the patch kept the original SaveLevel from running; once the mod is
        // switched off, the original prints its name.
        Assert.Equal("", output.ToString());
        Assert.True(entry.OnToggle(entry, false));
        editor.SaveLevel();
        Assert.Equal("scnEditor.SaveLevel()", output.ToString().Trim());
    }

    [Fact]
    public void EditorStartBuildsTheMenu()
    {
        editor.Start();
        GameObject canvas = Main.P_scnEditorStart.Op_Canvas;
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.GetComponent<Canvas>().renderMode);
        Assert.Equal(new Vector2(1280, 720), canvas.GetComponent<CanvasScaler>().referenceResolution);
        // Children enumerate in the order they were added, which fixes the order of the button
        // names.
        var buttons = canvas.transform.Cast<Transform>().Select(button => button.gameObject).ToList();
        Assert.Equal(new[] { "Op_Folder", "Op_Folderre", "Op_Exit", "Op_Setting" }, buttons.Select(button => button.name));
        // The width of 64 comes from the stub's LoadImage, which reads it from the image header.
        Assert.All(buttons, button => Assert.Equal(64, button.GetComponent<Image>().sprite.texture.width));
    }

    [Fact]
    public void DecorationAwakeLocksIt()
    {
        var decoration = new scrDecoration();
        decoration.Awake();
        Assert.True(decoration.forceLock);
    }

    [Fact]
    public void EditorStartLocksPathsAndHidesPanels()
    {
        editor.Start();
        Assert.True(editor.lockPathEditing);
        Assert.All(typeof(scnEditor).GetFields().Select(field => field.GetValue(editor)).OfType<GameObject>(), panel => Assert.False(panel.activeSelf));
    }

    [Fact]
    public void MenuButtonsCallTheGame()
    {
        editor.Start();
        foreach (Transform button in Main.P_scnEditorStart.Op_Canvas.transform) button.gameObject.GetComponent<Button>().onClick.Invoke();
        // "scnEditor.Start()" comes first, so the original Start still runs under the patch, and
        // each button then prints the game call it makes, in canvas order.
        Assert.Equal(new[] { "scnEditor.Start()", "scnEditor.OpenLevel()", "scnEditor.OpenRecent(True)", "scnEditor.TryQuitToMenu()", "scrTakeScreenshot.ShowPauseMenu(True)" },
            output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void MenuHidesOnlyWhileALevelPlays()
    {
        // Op_Canvas is static and keeps the previous test's canvas, so it is cleared to check that
        // Update copes with no canvas.
        Main.P_scnEditorStart.Op_Canvas = null;
        editor.Update();
        editor.Start();
        GameObject canvas = Main.P_scnEditorStart.Op_Canvas;
        scrConductor.instance.isGameWorld = true;
        editor.Update();
        // The menu is hidden only while a level plays and is not paused; pausing it or stopping it
        // shows the menu again.
        Assert.False(canvas.activeSelf);
        scrController.instance.paused = true;
        editor.Update();
        Assert.True(canvas.activeSelf);
        scrController.instance.paused = false;
        scrConductor.instance.isGameWorld = false;
        editor.Update();
        Assert.True(canvas.activeSelf);
    }

    [Fact]
    public void EditingIsBlocked()
    {
        editor.SaveLevel();
        editor.NewLevel();
        editor.ShowPopup();
        editor.UpdateSelectedFloor();
        editor.SaveBackup();
        Assert.Equal("", output.ToString());
        // The stub's backing field is true, so false here can only come from the mod's patch on
        // the getter.
        Assert.False(editor.unsavedChanges);
    }

    [Fact]
    public void LateUpdateHidesTheAngleInputButton()
    {
        editor.buttonToggleAngleInput.SetActive(true);
        editor.LateUpdate();
        Assert.False(editor.buttonToggleAngleInput.activeSelf);
    }

    [Fact]
    public void SwitchingOffBeforeOnReturnsTrue()
    {
        // Switching off first removes the patches before the field is cleared.
        entry.OnToggle(entry, false);
        // as loaded afresh, before any switch on
        typeof(Main).GetField("harmony", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.True(entry.OnToggle(entry, false));
    }
}
