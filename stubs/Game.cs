// Stand-in for the game's own classes (A Dance of Fire and Ice): only what Main.cs and the start use.
// Each method that Main.cs patches or that its buttons call prints its name and argument, and is never inlined, so that it stays patchable.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using static System.Runtime.CompilerServices.MethodImplOptions;

public class ADOBase : MonoBehaviour
{
    public static scrController controller => scrController.instance;

    protected void Ran(object argument = null, [CallerMemberName] string method = null) => Console.WriteLine($"{GetType().Name}.{method}({argument})");
}

public class scrController : ADOBase
{
    public static scrController instance;
    public bool paused;
    public scrTakeScreenshot takeScreenshot = new scrTakeScreenshot();
}

public class scrTakeScreenshot : ADOBase
{
    [MethodImpl(NoInlining)] public void ShowPauseMenu(bool goToSettings) => Ran(goToSettings);
}

public class scrConductor : ADOBase
{
    public static scrConductor instance;
    public bool isGameWorld;
}

public class scrDecoration : ADOBase
{
    public bool forceLock;
    [MethodImpl(NoInlining)] public void Awake() => Ran();
}

public class scnEditor : ADOBase
{
    public bool lockPathEditing;
    public GameObject prefsContainer, floorButtonCanvas, levelEventsPanel, buttonNextPage, buttonPrevPage, levelStringPanel, shortcutsPanel,
        floorButtonContainer, floorButtonArbitraryContainer, inspectorTabs, inspectorPanels, shortcutTabPrefab, fileActionsPanel, popupPanel,
        settingsPanel, buttonToggleAngleInput;
    bool edited = true;

    // The scene gives the editor its panels.
    public scnEditor()
    {
        foreach (var field in GetType().GetFields())
            if (field.FieldType == typeof(GameObject)) field.SetValue(this, new GameObject(field.Name));
    }

    public bool unsavedChanges { [MethodImpl(NoInlining)] get => edited; }
    [MethodImpl(NoInlining)] public void Start() => Ran();
    [MethodImpl(NoInlining)] public void Update() => Ran();
    [MethodImpl(NoInlining)] public void LateUpdate() => Ran();
    [MethodImpl(NoInlining)] public void SaveLevel() => Ran();
    [MethodImpl(NoInlining)] public void NewLevel() => Ran();
    [MethodImpl(NoInlining)] public void ShowPopup() => Ran();
    [MethodImpl(NoInlining)] public void UpdateSelectedFloor() => Ran();
    [MethodImpl(NoInlining)] public void SaveBackup() => Ran();
    [MethodImpl(NoInlining)] public void OpenLevel() => Ran();
    [MethodImpl(NoInlining)] public void OpenRecent(bool b) => Ran(b);
    [MethodImpl(NoInlining)] public void TryQuitToMenu() => Ran();
}
