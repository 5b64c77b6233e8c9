/*
 * Turns the level editor into a play-only view through Harmony patches that Unity Mod Manager
 * applies when the mod is switched on. Start only registers a toggle handler: enabling records the
 * mod folder and the screen size, then patches every annotated class in this assembly, and
 * disabling removes those patches. The editor Start postfix hides the editing panels and builds an
 * overlay canvas of four image buttons from sprites in the mod's Asset folder. The Update postfix
 * shows that canvas only while nothing is playing, and the prefixes returning false skip saving,
 * new levels, backups, popups and floor selection.
 */
using System.IO;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityModManagerNet;
using static UnityModManagerNet.UnityModManager;

public class Main
{
    public static ModEntry.ModLogger Logger;
    /// <summary>
    /// Stays null until the mod is first enabled, which is why the disable branch uses a
    /// null-conditional call.
    /// </summary>
    static Harmony harmony;
    public static string modfolderpath;
    /// <summary>
    /// Screen size captured at enable time; it sets the canvas reference resolution and the button
    /// offsets, so a later resolution change does not update these values.
    /// </summary>
    public static float sw, sh;

    //加载MOD（modEntry.Path：MOD根目录路径）
    public static bool Start(ModEntry modEntry)
    {
        Logger = modEntry.Logger;
        // Returning true accepts both enabling and disabling.
        modEntry.OnToggle = (entry, v) =>
        {
            if (v)
            {
                // Sprites are read from Asset/ under this folder when the editor starts, so it
                // must be set before any editor scene loads.
                modfolderpath = Path.GetDirectoryName(modEntry.Path);
                sw = Screen.width; sh = Screen.height;

                // Patches are registered under the mod id, so unpatching by the same id removes
                // only this mod's patches.
                harmony = new Harmony(modEntry.Info.Id);
                harmony.PatchAll(Assembly.GetExecutingAssembly());
            }
            else
            {
                harmony?.UnpatchAll(modEntry.Info.Id);
            }
            return true;
        };
        return true;
    }

    public static bool IsPlaying
    {
        // False whenever either singleton is missing, so the overlay stays visible outside
        // gameplay as well as when paused.
        get => scrController.instance != null && scrConductor.instance != null && !scrController.instance.paused && scrConductor.instance.isGameWorld;
    }//获取播放状态

    [HarmonyPatch(typeof(scrDecoration), nameof(scrDecoration.Awake))]
    public static class P_scrDecorationAwake
    {
        [HarmonyPostfix]
        public static void Postfix(scrDecoration __instance)
        {
            // Runs after every decoration's Awake, so each decoration the scene creates is locked.
            __instance.forceLock = true;
        }
    }

    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.Start))]
    public class P_scnEditorStart : MonoBehaviour
    {
        /// <summary>
        /// Holds the canvas from the most recent editor Start; the Update postfix reads it to
        /// toggle visibility.
        /// </summary>
        public static GameObject Op_Canvas;
        [HarmonyPostfix]
        public static void Postfix(scnEditor __instance)
        {
            // Path editing is locked and the editing UI below is hidden, leaving only the level
            // view and the custom buttons.
            __instance.lockPathEditing = true;
            __instance.prefsContainer.gameObject.SetActive(false);
            __instance.floorButtonCanvas.gameObject.SetActive(false);
            __instance.levelEventsPanel.gameObject.SetActive(false);
            __instance.buttonNextPage.gameObject.SetActive(false);
            __instance.buttonPrevPage.gameObject.SetActive(false);
            __instance.levelStringPanel.gameObject.SetActive(false);
            __instance.shortcutsPanel.gameObject.SetActive(false);
            __instance.floorButtonContainer.gameObject.SetActive(false);
            __instance.floorButtonArbitraryContainer.gameObject.SetActive(false);
            __instance.inspectorTabs.gameObject.SetActive(false);
            __instance.inspectorPanels.gameObject.SetActive(false);
            __instance.shortcutTabPrefab.gameObject.SetActive(false);
            __instance.fileActionsPanel.gameObject.SetActive(false);
            __instance.popupPanel.gameObject.SetActive(false);
            __instance.settingsPanel.gameObject.SetActive(false);
            __instance.buttonToggleAngleInput.gameObject.SetActive(false);

            //自定义菜单
            Op_Canvas = new GameObject("Op_Canvas");
            Canvas OpC = Op_Canvas.AddComponent<Canvas>();
            OpC.renderMode = RenderMode.ScreenSpaceOverlay;
            CanvasScaler CSOpC = Op_Canvas.AddComponent<CanvasScaler>();
            CSOpC.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // With the reference equal to the enable-time screen size and a 0.5 match, the scale
            // is 1 at that size; doubling both width and height later scales the buttons by 2.
            CSOpC.referenceResolution = new Vector2(sw, sh);
            CSOpC.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            CSOpC.matchWidthOrHeight = 0.5f;

            GameObject buttonOpLevelFolder = new GameObject("Op_Folder");
            RectTransform OpRectFolder = buttonOpLevelFolder.AddComponent<RectTransform>();
            Image OpImageFolder = buttonOpLevelFolder.AddComponent<Image>();
            Shadow OpshadowFolder = buttonOpLevelFolder.AddComponent<Shadow>();

            OpImageFolder.sprite = SpriteLoader(Path.Combine(modfolderpath, "Asset/Op_Folder.png"));
            // Anchors default to the canvas centre, so with pivot (1,0) the button's bottom-right
            // corner sits at the offset; on 1920x1080 that is (-729.6, 313.2), and the 200x200
            // square extends up and left.
            OpRectFolder.pivot = new Vector2(1, 0);
            OpRectFolder.anchoredPosition = new Vector2(sw * -0.38f, sh * 0.29f);
            OpRectFolder.sizeDelta = new Vector2(200, 200);
            // Passing false keeps the local layout values instead of preserving world position
            // while reparenting.
            buttonOpLevelFolder.transform.SetParent(Op_Canvas.transform, false);
            OpshadowFolder.effectColor = Color.gray;
            OpshadowFolder.effectDistance = new Vector2(6, -6);

            Button buttonOpFolder = buttonOpLevelFolder.AddComponent<Button>();
            buttonOpFolder.onClick.AddListener(() => { __instance.OpenLevel(); });
            buttonOpFolder.interactable = true;

            GameObject buttonOpFolderRecent = new GameObject("Op_Folderre");
            RectTransform OpRectFolderre = buttonOpFolderRecent.AddComponent<RectTransform>();
            Image OpImageFolderre = buttonOpFolderRecent.AddComponent<Image>();
            Shadow OpshadowFolderre = buttonOpFolderRecent.AddComponent<Shadow>();
            // GraphicRaycaster requires a Canvas, so each button gets its own nested canvas and
            // raycaster; the root canvas has none, and these are what let clicks reach the
            // buttons.
            buttonOpFolderRecent.AddComponent<GraphicRaycaster>();
            buttonOpLevelFolder.AddComponent<GraphicRaycaster>();
            OpImageFolderre.sprite = SpriteLoader(Path.Combine(modfolderpath, "Asset/Op_Folderre.png"));
            OpRectFolderre.pivot = new Vector2(1, 0);
            // On 1920x1080 this corner lands at (-672, 270), just below and right of the larger
            // folder button.
            OpRectFolderre.anchoredPosition = new Vector2(sw * -0.35f, sh * 0.25f);
            OpRectFolderre.sizeDelta = new Vector2(120, 120);
            buttonOpFolderRecent.transform.SetParent(Op_Canvas.transform, false);
            OpshadowFolderre.effectColor = Color.gray;
            OpshadowFolderre.effectDistance = new Vector2(6, -6);

            Button buttonOpRecent = buttonOpFolderRecent.AddComponent<Button>();
            buttonOpRecent.onClick.AddListener(() => { __instance.OpenRecent(true); });
            buttonOpRecent.interactable = true;

            GameObject buttonOpExit = new GameObject("Op_Exit");
            RectTransform OpRectExit = buttonOpExit.AddComponent<RectTransform>();
            Image OpImageExit = buttonOpExit.AddComponent<Image>();
            Shadow OpshadowExit = buttonOpExit.AddComponent<Shadow>();
            buttonOpExit.AddComponent<GraphicRaycaster>();
            OpImageExit.sprite = SpriteLoader(Path.Combine(modfolderpath, "Asset/Op_Exit.png"));
            // Pivot (0,0) mirrors the folder button: its bottom-left corner sits at (729.6, 313.2)
            // on 1920x1080 and it extends up and right.
            OpRectExit.pivot = new Vector2(0, 0);
            OpRectExit.anchoredPosition = new Vector2(sw * 0.38f, sh * 0.29f);
            OpRectExit.sizeDelta = new Vector2(200, 200);
            buttonOpExit.transform.SetParent(Op_Canvas.transform, false);
            OpshadowExit.effectColor = Color.gray;
            OpshadowExit.effectDistance = new Vector2(6, -6);

            Button buttonOpExitMenu = buttonOpExit.AddComponent<Button>();
            buttonOpExitMenu.onClick.AddListener(() => { __instance.TryQuitToMenu(); });
            buttonOpExitMenu.interactable = true;

            GameObject buttonOpSetting = new GameObject("Op_Setting");
            RectTransform OpRectSetting = buttonOpSetting.AddComponent<RectTransform>();
            Image OpImageSetting = buttonOpSetting.AddComponent<Image>();
            Shadow OpshadowSetting = buttonOpSetting.AddComponent<Shadow>();
            buttonOpSetting.AddComponent<GraphicRaycaster>();
            OpImageSetting.sprite = SpriteLoader(Path.Combine(modfolderpath, "Asset/Op_Setting.png"));
            OpRectSetting.pivot = new Vector2(0, 0);
            // On 1920x1080 this is (614.4, 410.4), above and left of the exit button.
            OpRectSetting.anchoredPosition = new Vector2(sw * 0.32f, sh * 0.38f);
            OpRectSetting.sizeDelta = new Vector2(100, 100);
            buttonOpSetting.transform.SetParent(Op_Canvas.transform, false);
            OpshadowSetting.effectColor = Color.gray;
            OpshadowSetting.effectDistance = new Vector2(6, -6);

            Button buttonOpSettings = buttonOpSetting.AddComponent<Button>();
            // The settings button opens the game's pause menu through the controller, not the
            // editor's settings panel.
            buttonOpSettings.onClick.AddListener(() => { ADOBase.controller.takeScreenshot.ShowPauseMenu(true); });
            buttonOpSettings.interactable = true;
        }

        //加载贴图转Sprite
        internal static Sprite SpriteLoader(string path)
        {
            // A missing file throws here, which ends the Start postfix early, so any buttons after
            // it are not built.
            byte[] fileData = File.ReadAllBytes(path);
            // The 2x2 size is only a placeholder; LoadImage resizes the texture to the image's
            // dimensions.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(fileData);
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            return newSprite;
        }
    }

    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.Update))]
    public class P_scnEditorUpdate
    {
        [HarmonyPostfix]
        public static void Postfix()
        {
            // The null check covers frames before the editor Start postfix has built the canvas.
            if (P_scnEditorStart.Op_Canvas != null) P_scnEditorStart.Op_Canvas.SetActive(!IsPlaying);
        }
    }

    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.unsavedChanges), MethodType.Getter)]
    public class P_scnEditorunsavedChanges
    {
        [HarmonyPrefix]
        public static bool Prefix()
        {
            // Skipping the getter leaves its result at the default false, so the editor always
            // reports no unsaved changes.
            return false;
        }
    }
    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.SaveLevel))]
    public class P_scnEditorSaveLevel
    {
        [HarmonyPrefix]
        public static bool Prefix()
        {
            // Returning false skips the original, so the level file is never written.
            return false;
        }
    }
    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.NewLevel))]
    public class P_scnEditorNewLevel
    {
        [HarmonyPrefix]
        public static bool Prefix()
        {
            return false;
        }
    }

    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.ShowPopup))]
    public class P_scnEditorShowPopup
    {
        [HarmonyPrefix]
        public static bool Prefix()
        {
            return false;
        }
    }

    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.UpdateSelectedFloor))]
    public class P_scnEditorUpdateSelectedFloor
    {
        [HarmonyPrefix]
        public static bool Prefix()
        {
            // Skipping this means clicking a tile never changes the selected floor.
            return false;
        }
    }

    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.SaveBackup))]
    public class P_scnEditorSaveBackup
    {
        [HarmonyPrefix]
        public static bool Prefix()
        {
            return false;
        }
    }

    [HarmonyPatch(typeof(scnEditor), nameof(scnEditor.LateUpdate))]
    public class P_scnEditorLateUpdate
    {
        [HarmonyPostfix]
        public static void Postfix(scnEditor __instance)
        {
            // Hidden again after every LateUpdate, so if anything shows the angle input button
            // during a frame, this hides it once more.
            __instance.buttonToggleAngleInput.gameObject.SetActive(false);
        }
    }
}
