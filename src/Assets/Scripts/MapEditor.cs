/*
 * Runs the level editor scene. At start it loads or creates the active level, then on each frame
 * it turns taps and drags into placing, selecting, moving or linking map objects, or into
 * scrolling the camera, depending on Global.nMode and the tool code held in Global.btnSelected.
 * Each edit is written twice: once into the level data through Global.activeLevel, and once into
 * the scene through GameEngine and each object's Destroy component, using the same world-to-grid
 * conversion of x + 4 and -y + 2. Open panels and popups are pushed onto Global.loadedObjects, and
 * the draw path does nothing while that list holds anything. Highlighting, link arrows and the
 * object picker share flags and sorting-order offsets that have to be raised and lowered in
 * matching pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Scripts;
using UnityEngine.EventSystems;

/// <summary>
/// MonoBehaviour behind every editor button and the per-frame input. Its static fields keep their
/// values across SceneManager.LoadScene calls, so the methods that reload or leave the scene clear
/// bErase themselves rather than relying on a fresh instance.
/// </summary>
public class MapEditor : MonoBehaviour {

    /// <summary>
    /// Eraser flag, public and static so it can be read without an instance. While it is true,
    /// Update_Editor skips its draw path entirely. ToggleEraser sets it, and ToggleBrushMode,
    /// ToggleEditObject and ToggleSelectMode clear it.
    /// </summary>
    public static bool bErase = false;

    /// <summary>
    /// Set in Start to the instance of the current scene, so static code such as ObjectDestroyed's
    /// callers can reach instance members.
    /// </summary>
    public static MapEditor mapEditor;

    /// <summary>
    /// Gate for the per-frame edit path in Update_Editor. ToggleBrushMode, PopupClose and ResetMap
    /// set it back to true, and DrawControl hands it over to bPrevDraw.
    /// </summary>
    private bool bDraw = true;
    public Vector2 hotSpot;
    public UISprite terrainButton;
    public GameObject terrainList;
    public GameObject GridButton;
    public Texture2D[] cursorTexture = new Texture2D[9];
    private bool bGrid = true;
    public UILabel txt_Gravity;
    public UILabel txt_Drag;
    public UILabel txt_Map;

    /// <summary>
    /// Width in columns chosen on the settings slider. InitiateMapSettings copies the level width
    /// into it, but it only becomes the level width when ToggleSettings closes the panel and calls
    /// setWidth.
    /// </summary>
    private int mapsize = 45;
    /// <summary>
    /// Extra columns the width slider can add on top of the base of 45, so ChangeMapSize yields
    /// widths from 45 to 135.
    /// </summary>
    private static int maxMapSize = 90;
    /// <summary>
    /// The gravity slider spans gravityRange steps on each side of zero, with each step worth
    /// fgravity_incr. Gravity therefore runs from -2.5 to +2.5 in 0.1 steps, across 51 slider
    /// positions.
    /// </summary>
    private static int gravityRange = 25;
    private static float fgravity_incr = 0.1f;
    /// <summary>
    /// Same layout for drag: 25 steps of 0.1 on each side of zero, covering -2.5 to +2.5.
    /// </summary>
    private static int resistRange = 25;
    private static float fresist_incr = 0.1f;
    /// <summary>
    /// The clone slider's 0..1 range maps to 0..9 clones in ChangeClones, and back again by
    /// dividing by 9 in InitiateMapSettings.
    /// </summary>
    private static int maxClones = 9;

    /// <summary>
    /// Index into backGrounds of the background being shown, kept equal to
    /// Global.activeLevel.nTerrain. ToggleMap indexes backGrounds with it directly, so it has to
    /// stay between 0 and backGrounds.Length - 1.
    /// </summary>
    private static int mapNum = 0;

    /// <summary>
    /// Last terrain brush code. ToggleBrushMode copies it back into Global.btnSelected, so
    /// returning from object mode or from the eraser restores the previous brush, including any
    /// rotation applied by RotateBrush.
    /// </summary>
    static int currentButton = -1;

    /// <summary>
    /// Settings rows used by setValue_temp. Entries 0 to 5 hold the ink inputs in the order white,
    /// blue, red, yellow, green and orange; entry 6 holds the clone input and entry 7 the width
    /// label.
    /// </summary>
    public UIButton[] buttons = new UIButton[8];
    public GameObject[] backGrounds;
    /// <summary>
    /// Companion flag to bDraw, read and written only by DrawControl.
    /// </summary>
    private bool bPrevDraw;
    /// <summary>
    /// True while object mode is showing. ToggleObjectMode flips it together with SwapTerrainOrder,
    /// so object colliders are enabled exactly when this is true. The select and link handlers also
    /// check it before building the picker.
    /// </summary>
    public static bool bObjectMode = false;
    public static bool bPlayerPlaced = false;
    static bool bPlayerDestroyed = false;
    /// <summary>
    /// Set by PlaceObject_edit once a ground tile is accepted. HandleObjectPlacement then places on
    /// every frame while the button is held and clears the flag on release.
    /// </summary>
    public static bool bDrag = false; // Is Dragging Mouse Button?
    /// <summary>
    /// When set, Update_Editor consumes it on the next frame and calls ToggleEditObject, unless
    /// nCursorType is 0.
    /// </summary>
    public static bool bCursorChanged = false;
    public static int nCursorType = 1;
    public static bool bObjectSelect = false;
    public static bool bBlockSelectUI = false;

    AudioSource audiosource;

    public Camera LevelCam;

    /// <summary>
    /// Panel slots switched by TogglePanels. Slot 0 is the settings panel used by ToggleSettings,
    /// slots 1 and 2 are opened by ToggleBrushPanel and ToggleObjectPanel, and slot 3 is the
    /// per-object control panel. TogglePanels has flags for exactly four slots.
    /// </summary>
    public GameObject[] panels;
    public GameObject terrainMode;
    public GameObject objectMode;
    public GameObject terrainRotateButton;
    /// <summary>
    /// Per-object control buttons. ToggleObjectControlPanel shows or hides entries 1 to 4 by type,
    /// WaterJetOnOffImage restyles entry 3, SetWarpLink entry 2, SetStarType entry 4 and
    /// ToggleObjectMove entry 5.
    /// </summary>
    public GameObject[] objectControlButtons;

    // Slider
    public UIProgressBar slider_mapsize;
    public UIProgressBar slider_gravity;
    public UIProgressBar slider_resistance;
    public UIProgressBar slider_clones;
    public UILabel label_mapsize;
    public UILabel label_gravity;
    public UILabel label_resistance;
    public UILabel label_clones;
    /// <summary>
    /// One label and one slider per ink, indexed 0 to 5 like Global.activeLevel.nInkAmount. A
    /// slider value maps to an amount by multiplying by 9, and back again by dividing by 9.
    /// </summary>
    public UILabel[] inklabels;
    public UISlider[] inksliders;

    // Link With Warp
    public UIButton linkWarp;
    public Transform linkArrow;
    /// <summary>
    /// Grid x, grid y and level id of the object whose links are being edited. ShowWarpLinks_Type
    /// fills it, and InitiateLink, EndWarpLink and both ShowWarpLinks paths read it, so it has to
    /// be set before any of those run.
    /// </summary>
    public static int[] selectedWarp = null;
    /// <summary>
    /// Arrow instances currently drawn. HideWarpLinks destroys all of them and empties the list,
    /// and ShowWarpLinks scans it for an arrow going the opposite way so the two can be drawn
    /// apart.
    /// </summary>
    public List<Transform> linkArrows = new List<Transform>();
    
    // ObjectDirector
    public GameObject selectedObject = null;
    /// <summary>
    /// Type code parsed from selectedObject's name, from its second '_'-separated part.
    /// CheckLinkable, SetLinkText, ToggleObject and RotateObject all decide their behaviour from
    /// it.
    /// </summary>
    public int selectedObjectType = -1;

    // Object Select
    public GameObject objectButton;
    public Transform objectSelectGrid;
    public GameObject objectSelectPanel;
    public UIPanel objectSelectScroll;
    public GameObject objectSelectArrow;
    public GameObject objectSelectSquare;

    // Popups
    public GameObject Popup_Exit;
    public GameObject Popup_NewMap;
    public GameObject Popup_Notice;
    public GameObject Popup_Menu;

    // HistroySlot
    public List<UIButton> History = new List<UIButton>();

    // Selected Panels
    public Transform SelectedPanel_1;
    public Transform SelectedPanel_2;

    // BrushModeSelect
    public Transform BrushModeSelect;

    // Highlight_Black
    public GameObject Highlight_Black;

    // Obects Move On Map
    public bool bObjectMove;

    // ObejctDirector
    public GameObject Object_Director;
    public UILabel Object_Director_Descript;

    // Start Count
    public int StarCount = 3;

    // Pause
    public bool bPause;

    // Object Tutorial
    public GameObject ObjectTutorial;

    
    // String Setting
    public UILabel txt_SettingLevel;
    public UILabel txt_Background;
    public UILabel txt_Param;
    public UILabel txt_Stardust;
    public UILabel txt_Background_1;
    public UILabel txt_Background_2;
    public UILabel txt_Background_3;
    public UILabel txt_Background_4;
    public UILabel txt_Background_5;
    public UILabel txt_Background_6;
    public UILabel txt_Background_7;
    public UILabel txt_Background_8;
    public UILabel txt_Background_9;
    public UILabel txt_Background_10;
    public UILabel txt_Background_11;
    public UILabel txt_gravity;
    public UILabel txt_Resist;
    public UILabel txt_clone;

    public UILabel txt_TerrainTitle;
    public UILabel txt_baseTerrain;
    public UILabel txt_OranmTerrain;

    public UILabel txt_ObjectTitle;

    public UILabel txt_MenuPopup_Title;
    public UILabel txt_Youtube;

    public UILabel txt_Exit_Title;
    public UILabel txt_Exit_Descript;

    public UILabel txt_Newmap_Title;
    public UILabel txt_Newmap_Descript;

    public UILabel txt_Notice_Title;
    public UILabel txt_Notice_Descript;

    public UILabel txt_ObjectSelect_Textbox;

    public UIButton[] MenuButtons;

    private Collider2D col;
    private float fTouchTimer;
    private GameObject moveObject;
    private bool bMove;
    /// <summary>
    /// Grid cell the moved object started in. It is recorded on mouse down and handed to moveObject
    /// on release, so the level can find the record being moved.
    /// </summary>
    private int orig_x;
    private int orig_y;
    private Vector3 orig_transform_pos;
    private TouchScreenKeyboard keyboard;
    private bool bUserInput;
    /// <summary>
    /// Largest x the camera may reach, kept at level width minus 27. Update_Camera uses it as the
    /// right clamp, with 18 as the left one.
    /// </summary>
    private float x_bound;
    /// <summary>
    /// Object that started link mode in SetWarpLink. ShowLinkableObject and HideLinkableObject
    /// leave it unraised, and a plain select tap clears it.
    /// </summary>
    private GameObject OriginLinkPortal;
    /// <summary>
    /// True while linkable objects have their sorting order raised by 25. It stops
    /// ShowLinkableObject and HideLinkableObject from applying their offset twice in a row.
    /// </summary>
    private bool bShowLinkable;
    private float perspectiveZoomSpeed = 0.5f;
    private float orthoZoomSpeed = 0.1f;



    /// <summary>
    /// Builds the editor once the scene loads. Global.activeLevel has to be non-null before
    /// InitiateMapSettings and loadlayout read it: in MapEditor_New mode it is loaded or created
    /// here, while in Edit mode whoever loaded the scene must have set it. The static instance and
    /// the cleared object list come first, so that loadlayout fills a fresh list.
    /// </summary>
    private void Start()
    {
        StringSetting();
        mapEditor = this;
        // gMapObjects is reached through its type and so outlives the scene. Clearing it drops the
        // entries left from the previous load before loadlayout fills it again.
        GameEngine.gMapObjects.Clear();

        Global.btnSelected = (int)GameEngine.Objects.Ground;

        bObjectMode = false;
        HistorySlot.bSelectedHistory = false;

        // Only a fresh entry reads the work-in-progress file. ToggleSettings reloads this scene in
        // Edit mode instead, so the level already in memory, with its new width, is kept.
        if(Global.nMode == Global.Mode.MapEditor_New) {
            // New Map
            Global.activeLevel = (Level_EX)Level_IO.LoadLevel("WIP.xml");
            // When LoadLevel returns null, a blank level is made and initialised instead, and
            // sCurrentFile is left unchanged.
            if (Global.activeLevel == null)
            {
                Global.activeLevel = new Level_EX();
                Global.activeLevel.Init();
            }
            else
            {
                Global.sCurrentFile = "WIP.xml"; //The file we are currently editing.
            }
            // Switching to Edit here means that a later reload of this scene skips the file load.
            Global.nMode = Global.Mode.MapEditor_Edit;
            // A new map opens with settings slot 0 shown, and that panel is recorded on
            // Global.loadedObjects.
            TogglePanels(0);
            
        } 

        InitiateMapSettings();

        GameEngine.loadlayout(Global.activeLevel);
        // Terrain mode is the starting mode, so the colliders of objects are turned off and
        // raycasts only meet terrain and UI.
        SwapTerrainOrder(false);
        terrainButton.spriteName = "Brick";
        terrainButton.MakePixelPerfect();
        terrainList.SetActive(false);
        mapNum = Global.activeLevel.nTerrain;
        ToggleMap();
        audiosource = GetComponent<AudioSource>();
        // The camera can scroll right until x = width - 27. For a 45-column level that gives 18,
        // the same value as the left clamp, so the view cannot move.
        x_bound = Global.activeLevel.width - 27;

        currentButton = (int)GameEngine.Objects.Ground;

        // The loop runs until this component is destroyed, which happens when the next scene
        // loads.
        StartCoroutine(AutoSaving());
    }

    /// <summary>
    /// Applies the language font and localized strings to every static label. Global.Language is
    /// treated as 1-based, so language 1 uses Fonts[0]. Row 19 of Global.Strings holds most editor
    /// texts, and a few shared titles come from rows 0 and 4.
    /// </summary>
    void StringSetting()
    {
        Object_Director_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_SettingLevel.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Param.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Stardust.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_1.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_2.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_3.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_4.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_5.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_6.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_7.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_8.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_9.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_10.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Background_11.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_gravity.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Resist.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_clone.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_TerrainTitle.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_baseTerrain.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_OranmTerrain.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_ObjectTitle.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Youtube.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Exit_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Exit_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Newmap_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Newmap_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Notice_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Notice_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_ObjectSelect_Textbox.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_MenuPopup_Title.bitmapFont = Global.Fonts[Global.Language - 1];


        txt_SettingLevel.text = Global.Strings[19][34];
        txt_Background.text = Global.Strings[19][35];
        txt_Param.text = Global.Strings[19][36];
        txt_Stardust.text = Global.Strings[19][37];
        txt_Background_1.text = Global.Strings[19][38];
        txt_Background_2.text = Global.Strings[19][39];
        txt_Background_3.text = Global.Strings[19][40];
        txt_Background_4.text = Global.Strings[19][41];
        txt_Background_5.text = Global.Strings[19][42];
        txt_Background_6.text = Global.Strings[19][43];
        txt_Background_7.text = Global.Strings[19][44];
        txt_Background_8.text = Global.Strings[19][45];
        txt_Background_9.text = Global.Strings[19][46];
        txt_Background_10.text = Global.Strings[19][47];
        txt_Background_11.text = Global.Strings[19][48];
        txt_gravity.text = Global.Strings[19][49];
        txt_Resist.text = Global.Strings[19][50];
        txt_clone.text = Global.Strings[19][51];
        txt_TerrainTitle.text = Global.Strings[19][96];
        txt_baseTerrain.text = Global.Strings[19][32];
        txt_OranmTerrain.text = Global.Strings[19][33];
        txt_ObjectTitle.text = Global.Strings[19][97];
        txt_Youtube.text = Global.Strings[19][53];
        txt_Exit_Title.text = Global.Strings[0][7];
        txt_Exit_Descript.text = Global.Strings[19][54];
        txt_Newmap_Title.text = Global.Strings[0][7];
        txt_Newmap_Descript.text = Global.Strings[19][55];
        txt_Notice_Title.text = Global.Strings[0][7];
        txt_Notice_Descript.text = Global.Strings[19][57];
        txt_ObjectSelect_Textbox.text = Global.Strings[19][61];
        txt_MenuPopup_Title.text = Global.Strings[4][3];
    }

    /// <summary>
    /// Pushes the level's values into the settings widgets using the inverse of the Change* slider
    /// formulas, so that reading a slider back gives the same value. Gravity 1.0 becomes (1.0 / 0.1
    /// + 25) / 50 = 0.7, and ChangeGravity turns 0.7 back into (int)(0.7 * 50 + 0.5) = 35, then (35
    /// - 25) * 0.1 = 1.0.
    /// </summary>
    void InitiateMapSettings()
    {
        mapsize = Global.activeLevel.width;
        slider_gravity.value = (Global.activeLevel.fGravity / fgravity_incr + gravityRange) / (gravityRange * 2);
        label_gravity.text = Global.activeLevel.fGravity.ToString();
        // Drag 0 maps to the slider centre, (0 / 0.1 + 25) / 50 = 0.5, and drag 0.5 maps to (5 +
        // 25) / 50 = 0.6.
        slider_resistance.value = (Global.activeLevel.fDrag / fresist_incr + resistRange) / (resistRange * 2);
        label_resistance.text = Global.activeLevel.fDrag.ToString();
        // The float cast keeps the division fractional: 3 clones gives 3 / 9, about 0.33, where
        // integer division would give 0.
        slider_clones.value = (float)Global.activeLevel.nCloneCount / maxClones;
        label_clones.text = Global.activeLevel.nCloneCount.ToString();

        // Six inks are expected in nInkAmount, inklabels and inksliders alike. Each amount from 0
        // to 9 becomes a slider value of amount / 9.
        for(int i = 0; i < 6; i++)
        {
            inklabels[i].text = Global.activeLevel.nInkAmount[i].ToString();
            inksliders[i].value = (float)Global.activeLevel.nInkAmount[i] / 9;
        }
    }

    /// <summary>
    /// Restores the default level parameters: background 0, gravity 1, no drag, 3 clones and 3 of
    /// each ink. It then refreshes the widgets and moves the background marker back onto the first
    /// background button.
    /// </summary>
    public void ResetMapSettings()
    {
        // Sets the level's nTerrain and the local mapNum together before ToggleMap reads mapNum.
        mapNum = Global.activeLevel.nTerrain = 0;
        ToggleMap();
        Global.activeLevel.fGravity = 1.0f;
        Global.activeLevel.fDrag = 0.0f;
        Global.activeLevel.nCloneCount = 3;
        for (int i = 0; i < 6; i++)
        {
            Global.activeLevel.nInkAmount[i] = 3;
        }
        InitiateMapSettings();
        // The first background button is looked up by name with GameObject.Find, which only finds
        // active objects, so List_Background_1 has to be active at that moment.
        BackgroundSelect.transform.SetParent(GameObject.Find("List_Background_1").transform);
        BackgroundSelect.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Opens panel slot type and closes the other three, or closes all four when type is -1;
    /// calling it again with the same slot closes that slot. Global.loadedObjects is kept in step
    /// with the panels: the top entry is popped when its panel closes, replaced when another panel
    /// takes over, and a new entry is pushed only when the list is empty.
    /// </summary>
    void TogglePanels(int type)
    {
        // All four flags start false, so at most the requested slot can end up open after the
        // SetActive calls below.
        bool[] checkpanel = { false, false, false, false };

        if (type != -1)
            checkpanel[type] = !panels[type].activeInHierarchy;

        if(type != -1)
        {
            // When the top entry is something other than a panel, such as a popup, the panel opens
            // without being recorded.
            if (Global.loadedObjects.Count > 0)
            {
                // The top entry is this same panel, which is now closing, so its entry is removed.
                if (Global.loadedObjects[Global.loadedObjects.Count - 1].name == panels[type].name)
                    Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
                else if (System.Array.IndexOf(panels, Global.loadedObjects[Global.loadedObjects.Count - 1]) >= 0)
                    Global.loadedObjects[Global.loadedObjects.Count - 1] = panels[type];    // the open panel closes as this one opens
            }
            else
            {
                // Empty list: the opening panel becomes the only recorded overlay, and this blocks
                // the draw path in Update_Editor until it is removed.
                Global.loadedObjects.Add(panels[type]);
            }
        }
        else
        {
            // Closing every panel also forgets every recorded overlay, including popups.
            Global.loadedObjects.Clear();
        }
        
        panels[0].SetActive(checkpanel[0]);
        panels[1].SetActive(checkpanel[1]);
        panels[2].SetActive(checkpanel[2]);
        panels[3].SetActive(checkpanel[3]);

        // Any highlighted selection is dropped whenever the panel layout changes.
        NoneHighLightObject(selectedObject, selectedObjectType);
    }

    void PopupLoadedObjects(int type)
    {
    }


    /// <summary>
    /// Shows or hides the menu popup, with bPause following its state so the draw path stops while
    /// it is open. On opening, the three toggle buttons are resynced with the current BGM, SFX and
    /// grid states, and every NGUI state sprite is set so that hovering or pressing does not bring
    /// back the old image.
    /// </summary>
    public void ToggleMenu()
    {
        Popup_Menu.SetActive(!Popup_Menu.activeInHierarchy);
        bPause = Popup_Menu.activeInHierarchy;
        if (Popup_Menu.activeInHierarchy)
        {
            if (Global.isBGM)
            {
                MenuButtons[0].GetComponent<UISprite>().spriteName = "Btn_BGM_On";
                MenuButtons[0].normalSprite = "Btn_BGM_On";
                MenuButtons[0].hoverSprite = "Btn_BGM_On";
                MenuButtons[0].pressedSprite = "Btn_BGM_On";
                MenuButtons[0].disabledSprite = "Btn_BGM_On";
            }
            else
            {
                MenuButtons[0].GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
                MenuButtons[0].normalSprite = "Btn_BGM_Off";
                MenuButtons[0].hoverSprite = "Btn_BGM_Off";
                MenuButtons[0].pressedSprite = "Btn_BGM_Off";
                MenuButtons[0].disabledSprite = "Btn_BGM_Off";
            }

            if (Global.isSFX)
            {
                MenuButtons[1].GetComponent<UISprite>().spriteName = "Btn_SoundOn";
                MenuButtons[1].normalSprite = "Btn_SoundOn";
                MenuButtons[1].hoverSprite = "Btn_SoundOn";
                MenuButtons[1].pressedSprite = "Btn_SoundOn";
                MenuButtons[1].disabledSprite = "Btn_SoundOn";
            }
            else
            {
                MenuButtons[1].GetComponent<UISprite>().spriteName = "Btn_SoundOff";
                MenuButtons[1].normalSprite = "Btn_SoundOff";
                MenuButtons[1].hoverSprite = "Btn_SoundOff";
                MenuButtons[1].pressedSprite = "Btn_SoundOff";
                MenuButtons[1].disabledSprite = "Btn_SoundOff";
            }

            if (bGrid)
            {
                MenuButtons[2].GetComponent<UISprite>().spriteName = "Btn_GridOn";
                MenuButtons[2].normalSprite = "Btn_GridOn";
                MenuButtons[2].hoverSprite = "Btn_GridOn";
                MenuButtons[2].pressedSprite = "Btn_GridOn";
                MenuButtons[2].disabledSprite = "Btn_GridOn";
            }
            else
            {
                MenuButtons[2].GetComponent<UISprite>().spriteName = "Btn_GridOff";
                MenuButtons[2].normalSprite = "Btn_GridOff";
                MenuButtons[2].hoverSprite = "Btn_GridOff";
                MenuButtons[2].pressedSprite = "Btn_GridOff";
                MenuButtons[2].disabledSprite = "Btn_GridOff";
            }
        }
    }

    /// <summary>
    /// Hands the draw gate between bDraw and bPrevDraw. After any call where either flag was true,
    /// bDraw ends false and bPrevDraw ends true; with both false, nothing changes.
    /// </summary>
    void DrawControl()
    {
        if (bPrevDraw) {
            bDraw = true;
            bPrevDraw = false;
        }
        if (bDraw) {
            bPrevDraw = bDraw;
            bDraw = false;
        }
    }
    /// <summary>
    /// Picks the On or Off image for water jet control button 3 from the type code. Types 58 to 61
    /// and 127 to 130 get the On image, and 63 to 66 and 131 to 134 get the Off image. Any other
    /// type leaves the button as it was.
    /// </summary>
    private void WaterJetOnOffImage(int type)
    {
        switch (type)
        {
            case 63:
            case 64:
            case 65:
            case 66:
            case 131:
            case 132:
            case 133:
            case 134:
                objectControlButtons[3].GetComponent<UISprite>().spriteName = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().disabledSprite = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().hoverSprite = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().normalSprite = "Btn_WaterJetOff";
                objectControlButtons[3].GetComponent<UIButton>().pressedSprite = "Btn_WaterJetOff";
                break;
            case 58:
            case 59:
            case 60:
            case 61:
            case 127:
            case 128:
            case 129:
            case 130:
                objectControlButtons[3].GetComponent<UISprite>().spriteName = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().disabledSprite = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().hoverSprite = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().normalSprite = "Btn_WaterJetOn";
                objectControlButtons[3].GetComponent<UIButton>().pressedSprite = "Btn_WaterJetOn";
                break;
        }
    }

    /// <summary>
    /// Swaps the selected object for another type in place. Only the scene object is removed first,
    /// so the level record survives and is then rewritten by Global.activeLevel.replaceObject with
    /// the old and new types. If GameEngine.PlaceObject returns false, neither the record nor the
    /// control panel is updated.
    /// </summary>
    private void replaceObject(int type)
    {
        WaterJetOnOffImage(type);

        int x = (int)selectedObject.transform.position.x;
        int y = (int)selectedObject.transform.position.y;

        // The (int) casts truncate toward zero. World (10, -5) becomes grid cell (14, 7), and
        // ShowWarpLinks maps it back with x - 4 and -(y - 2).
        int map_x = x + 4; //Player is 4 units to the left in map array
        int map_y = -y + 2; //Player is 2 units up in map array ranges 0-22

        selectedObject.GetComponent<Destroy>().Remove_GameObjectOnly();
        // The new object is placed at the same world coordinates the old one had.
        if (GameEngine.PlaceObject(type, x, y))
        {
            Global.activeLevel.replaceObject(map_x, map_y, selectedObjectType, type);
            // The new object is read as the last entry of gMapObjects and gets its control panel
            // opened, which also sets selectedObject and selectedObjectType to it.
            ToggleObjectControlPanel(GameEngine.gMapObjects[GameEngine.gMapObjects.Count - 1]);
        }
    }

    /// <summary>
    /// Replaces a given object through the normal placement path: the full Remove runs first, then
    /// PlaceObject_edit adds the new type to both the level and the scene at the same cell. The
    /// tool code is swapped in only for that call and restored afterwards, so the user's current
    /// tool is left as it was.
    /// </summary>
    private void replaceObject(GameObject selected, int type)
    {
        int x = (int)selected.transform.position.x;
        int y = (int)selected.transform.position.y;

        int map_x = x + 4; //Player is 4 units to the left in map array
        int map_y = -y + 2; //Player is 2 units up in map array ranges 0-22

        selected.GetComponent<Destroy>().Remove();
        int previousTool = Global.btnSelected;
        Global.btnSelected = type;
        PlaceObject_edit(x, y, map_x, map_y);
        Global.btnSelected = previousTool;
    }

    /// <summary>
    /// Flips a water jet between its paired codes, which WaterJetOnOffImage shows as On and Off.
    /// Codes 58 to 61 pair with 63 to 66, and 127 to 130 with 131 to 134, each pair swapping in
    /// both directions; for example 60 becomes 65 and 65 becomes 60. Other types are ignored.
    /// </summary>
    public void ToggleObject()
    {
        switch (selectedObjectType)
        {
            case 58:
                replaceObject(63);
                break;
            case 59:
                replaceObject(64);
                break;
            case 60:
                replaceObject(65);
                break;
            case 61:
                replaceObject(66);
                break;
            case 63:
                replaceObject(58);
                break;
            case 64:
                replaceObject(59);
                break;
            case 65:
                replaceObject(60);
                break;
            case 66:
                replaceObject(61);
                break;
            case 127:
                replaceObject(131);
                break;
            case 128:
                replaceObject(132);
                break;
            case 129:
                replaceObject(133);
                break;
            case 130:
                replaceObject(134);
                break;
            case 131:
                replaceObject(127);
                break;
            case 132:
                replaceObject(128);
                break;
            case 133:
                replaceObject(129);
                break;
            case 134:
                replaceObject(130);
                break;
        }
    }

    /// <summary>
    /// True only while RotateObject runs, so SetObjectHistory skips recording if it is called
    /// during the replacement.
    /// </summary>
    bool bRotate = false;
    /// <summary>
    /// Turns the selected object to its next orientation by replacing it with the next code in a
    /// cycle. Bars go 70→73→71→72→70 and 74→77→75→76→74, and spikes 5→16→6→17→7→18→8→19→5. Water
    /// jets stay in their On or Off group: 58→130→61→127→59→128→60→129→58 and
    /// 63→134→66→131→64→132→65→133→63. The fox is mirrored instead of replaced.
    /// </summary>
    public void RotateObject()
    {
        bRotate = true;
        switch (selectedObjectType)
        {
            case 70:
                replaceObject(73);
                break;
            case 71:
                replaceObject(72);
                break;
            case 72:
                replaceObject(70);
                break;
            case 73:
                replaceObject(71);
                break;
            case 74:
                replaceObject(77);
                break;
            case 75:
                replaceObject(76);
                break;
            case 76:
                replaceObject(74);
                break;
            case 77:
                replaceObject(75);
                break;
            case 58:
                replaceObject(130);
                break;
            case 59:
                replaceObject(128);
                break;
            case 60:
                replaceObject(129);
                break;
            case 61:
                replaceObject(127);
                break;
            case 63:
                replaceObject(134);
                break;
            case 64:
                replaceObject(132);
                break;
            case 65:
                replaceObject(133);
                break;
            case 66:
                replaceObject(131);
                break;
            case 127:
                replaceObject(59);
                break;
            case 128:
                replaceObject(60);
                break;
            case 129:
                replaceObject(58);
                break;
            case 130:
                replaceObject(61);
                break;
            case 131:
                replaceObject(64);
                break;
            case 132:
                replaceObject(65);
                break;
            case 133:
                replaceObject(63);
                break;
            case 134:
                replaceObject(66);
                break;
            case 5:
                replaceObject(16);
                break;
            case 6:
                replaceObject(17);
                break;
            case 7:
                replaceObject(18);
                break;
            case 8:
                replaceObject(19);
                break;
            case 16:
                replaceObject(6);
                break;
            case 17:
                replaceObject(7);
                break;
            case 18:
                replaceObject(8);
                break;
            case 19:
                replaceObject(5);
                break;
            // A direction of zero counts as unset and becomes +1. After that, each press
            // multiplies it by -1, so it alternates between +1 and -1.
            case (int)GameEngine.Objects.Fox:
                {
                    if (Global.activeLevel.nFoxDirection == 0)
                        Global.activeLevel.nFoxDirection = +1;
                    else
                        Global.activeLevel.nFoxDirection *= -1;
                    // A negative x scale mirrors the fox, and 0.8 is its size in both axes here.
                    GameEngine.Fox.transform.localScale = new Vector3(0.8f * Global.activeLevel.nFoxDirection, 0.8f, 1);
                }
                break;
        }
        // Cleared after the switch so that history recording resumes for later placements.
        bRotate = false;
    }

    /// <summary>
    /// Opens the control panel for a scene object. A different object becomes the new selection,
    /// and the previous one is released and unhighlighted; slot 3 is forced closed first so that
    /// the toggle below opens it. Calling this again with the same object toggles the panel,
    /// closing it if it is open.
    /// </summary>
    public void ToggleObjectControlPanel(GameObject obj)
    {
        if (!obj.Equals(selectedObject))
        {
            if(selectedObject != null)
            {
                selectedObject.GetComponent<Destroy>().bUIActive = false;
                NoneHighLightObject(selectedObject, selectedObjectType);
            }
            
            selectedObject = obj;
            // The type code is the part after the first underscore, so a name like A_58 gives 58.
            // int.Parse throws if that part is not a number.
            selectedObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);
            // Closing slot 3 here makes the following toggle always open it for the new object.
            panels[3].SetActive(false);
            ToggleObjectControlPanel(selectedObjectType);
        }
        else
        {
            ToggleObjectControlPanel(selectedObjectType);
        }
    }

    /// <summary>
    /// Does the panel work for a type code. -1 closes the panel and the director text, unhighlights
    /// and re-enables the anchor buttons. Any other value toggles slot 3; when it opens, buttons 1
    /// to 4 are shown according to the type's group and the object is highlighted. A type in no
    /// group keeps the buttons from the previous call.
    /// </summary>
    public void ToggleObjectControlPanel(int type)
    {
        if (type == -1)
        {
            bObjSelectedAlone = false;
            if (Object_Director.activeInHierarchy) Object_Director.SetActive(false);
            panels[3].SetActive(false);
            if (selectedObject != null) selectedObject.GetComponent<Destroy>().bUIActive = false;
            NoneHighLightObject(selectedObject, selectedObjectType);
            ActiveButtons();
        }
        else
        {
            panels[3].SetActive(!panels[3].activeInHierarchy);
            // Destroy.bUIActive follows whether the panel is open for this object.
            selectedObject.GetComponent<Destroy>().bUIActive = panels[3].activeInHierarchy;
            if (panels[3].activeInHierarchy)
            {
                switch (type)
                {
                    // Types for which RotateObject has a cycle get only button 1.
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 70:
                    case 71:
                    case 72:
                    case 73:
                    case 74:
                    case 75:
                    case 76:
                    case 77:
                        {
                            objectControlButtons[1].SetActive(true);
                            objectControlButtons[2].SetActive(false);
                            objectControlButtons[3].SetActive(false);
                            objectControlButtons[4].SetActive(false);
                        }
                        break;
                    // Link sources get only button 2. These are the selected types under which
                    // CheckLinkable accepts targets.
                    case (int)GameEngine.Objects.Warp_Orange:
                    case (int)GameEngine.Objects.Warp_Blue:
                    case (int)GameEngine.Objects.Orb_Green:
                    case (int)GameEngine.Objects.Orb_Blue:
                    case (int)GameEngine.Objects.Magic_Stone:
                        {
                            objectControlButtons[1].SetActive(false);
                            objectControlButtons[2].SetActive(true);
                            objectControlButtons[3].SetActive(false);
                            objectControlButtons[4].SetActive(false);
                        }
                        break;
                    // Water jets get button 1 for their rotation cycle and button 3 for the On/Off
                    // pairing in ToggleObject.
                    case 58:
                    case 59:
                    case 60:
                    case 61:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 127:
                    case 128:
                    case 129:
                    case 130:
                    case 131:
                    case 132:
                    case 133:
                    case 134:
                        {
                            objectControlButtons[1].SetActive(true);
                            objectControlButtons[2].SetActive(false);
                            objectControlButtons[3].SetActive(true);
                            objectControlButtons[4].SetActive(false);
                        }
                        break;
                    // Types with no per-object action show none of buttons 1 to 4. The fox is in
                    // this group, even though RotateObject has a case for it.
                    case (int)GameEngine.Objects.Fox:
                    case (int)GameEngine.Objects.Goal_Flag:
                    case (int)GameEngine.Objects.Star:
                    case (int)GameEngine.Objects.Marimo:
                    case (int)GameEngine.Objects.AirSpike:
                    case (int)GameEngine.Objects.Black_hole:
                    case (int)GameEngine.Objects.StarKey:
                    case (int)GameEngine.Objects.Magnet:
                    case (int)GameEngine.Objects.Shield:
                    case (int)GameEngine.Objects.GravityBall:
                    case (int)GameEngine.Objects.SuperchargedStar:
                    case 69:
                    case (int)GameEngine.Objects.BrickCracked:
                    case (int)GameEngine.Objects.BrickCracked2:
                        {
                            objectControlButtons[1].SetActive(false);
                            objectControlButtons[2].SetActive(false);
                            objectControlButtons[3].SetActive(false);
                            objectControlButtons[4].SetActive(false);
                        }
                        break;
                    // The light orb shows only button 4, which SetStarType uses to link stars to
                    // it.
                    case (int)GameEngine.Objects.LightOrb:
                        {
                            objectControlButtons[1].SetActive(false);
                            objectControlButtons[2].SetActive(false);
                            objectControlButtons[3].SetActive(false);
                            objectControlButtons[4].SetActive(true);
                        }
                        break;
                }

                panels[3].GetComponentInChildren<UIGrid>().enabled = true;
                HighLightObject(selectedObject, selectedObjectType);
            }
            else
            {
                NoneHighLightObject(selectedObject, selectedObjectType);
            }
        }
        // Runs for every type code, including -1. It only changes button 3 for water jet codes.
        WaterJetOnOffImage(type);
    }

    /// <summary>
    /// Switches between terrain and object editing. Both directions close panels, the director
    /// text, the history highlight and the brush marker, and clear the tool and the eraser. Going
    /// back to terrain moves the knob left, disables object colliders and reselects the brush,
    /// which restores currentButton. Going to objects moves the knob right and enables object
    /// colliders.
    /// </summary>
    public void ToggleObjectMode(Transform button)
    {
        Object_Director.SetActive(false);

        TogglePanels(-1);

        HistoryUnselect();
        BrushModeSelect.gameObject.SetActive(false);

        // -1 is the select tool code handled by HandleObjectSelect.
        Global.btnSelected = -1;
        if (bErase)
        {
            bErase = false;
        }
        if (bObjectMode)
        {
            terrainMode.SetActive(true);
            objectMode.SetActive(false);
            button.localPosition = new Vector3(-17, 0, 0);
            SwapTerrainOrder(false);
            // GameObject.Find only returns active objects, so an active btn_Brush has to exist
            // when returning to terrain mode.
            ToggleBrushMode(GameObject.Find("btn_Brush").transform);

        }
        else
        {
            terrainMode.SetActive(false);
            objectMode.SetActive(true);
            button.localPosition = new Vector3(17, 0, 0);
            SwapTerrainOrder(true);
        }
        // Flipped last, so the branch above reads the mode that is being left.
        bObjectMode = !bObjectMode;
    }

    /// <summary>
    /// Enables or disables the colliders of objects flagged bIsObject, while terrain tiles keep
    /// theirs. Each entry of gMapObjects needs both a Destroy and a Collider2D component, or this
    /// throws.
    /// </summary>
    void SwapTerrainOrder(bool front)
    {
        foreach (GameObject go in GameEngine.gMapObjects)
        {
            if (go.GetComponent<Destroy>().bIsObject)
            {
                go.GetComponent<Collider2D>().enabled = front;
            }
        }
    }

    /// <summary>
    /// Makes the brush the active tool. It shows the director text and moves the selection marker
    /// under the pressed button, re-enables the rotate button dimmed by the eraser, closes the
    /// panels, reopens the draw gate and restores the last terrain brush from currentButton.
    /// </summary>
    public void ToggleBrushMode(Transform pressed)
    {
        Object_Director.SetActive(true);
        BrushModeSelect.gameObject.SetActive(true);
        BrushModeSelect.SetParent(pressed);
        BrushModeSelect.localScale = new Vector3(1, 1, 1);
        BrushModeSelect.localPosition = new Vector3(0, 0, 0);
        terrainRotateButton.GetComponent<UISprite>().alpha = 1;
        terrainRotateButton.GetComponent<UIButton>().enabled = true;
        TogglePanels(-1);
        bDraw = true;
        bErase = false;
        // Restores the brush that was active before the eraser or object mode took over.
        Global.btnSelected = currentButton;
        if (Global.btnSelected == (int)GameEngine.Objects.Ground)
        {
            Object_Director_Descript.text = Global.Strings[19][31];
        }
        else
        {
            Object_Director_Descript.text = Global.Strings[19][31];
        }
    }

    /// <summary>
    /// Makes the eraser the active tool by setting tool code 4 and bErase. The rotate button is
    /// dimmed and disabled while erasing, and ToggleBrushMode and ToggleEditObject undo that.
    /// </summary>
    public void ToggleEraser(Transform pressed)
    {
        Object_Director.SetActive(true);
        Object_Director_Descript.text = Global.Strings[19][30];
        BrushModeSelect.gameObject.SetActive(true);
        BrushModeSelect.SetParent(pressed);
        BrushModeSelect.localScale = new Vector3(1, 1, 1);
        BrushModeSelect.localPosition = new Vector3(0, 0, 0);
        TogglePanels(-1);
        Global.btnSelected = 4;
        if(terrainRotateButton.activeInHierarchy)
        {
            terrainRotateButton.GetComponent<UISprite>().alpha = 0.5f;
            terrainRotateButton.GetComponent<UIButton>().enabled = false;
        }
        bErase = true;
    }

    /// <summary>
    /// Toggles slot 1; pressing again closes it and pops its entry.
    /// </summary>
    public void ToggleBrushPanel()
    {
        TogglePanels(1);
    }

    /// <summary>
    /// Toggles slot 2 in the same way.
    /// </summary>
    public void ToggleObjectPanel()
    {
        TogglePanels(2);
    }

    /// <summary>
    /// Per-frame editing. Deferred work runs first: a destroyed player's fire object is removed,
    /// and a pending tool change is applied. Then, with at most one touch and nothing blocking, the
    /// pointer is turned into a grid cell and passed to the handler for the current tool code.
    /// </summary>
    void Update_Editor()
    {
        // ObjectDestroyed is static and only raises this flag, so the FoxFire object is destroyed
        // here on the next frame.
        if (bPlayerDestroyed)
        {
            Destroy(GameEngine.FoxFire.gameObject);
            bPlayerDestroyed = false;
        }
        if (bCursorChanged)
        {
            if (nCursorType != 0)
            {
                ToggleEditObject();
            }
            bCursorChanged = false;
        }
        // With two or more touches, nothing is edited this frame.
        if (Input.touchCount <= 1)
        {

            // Editing needs the draw gate open, no eraser, no pause, and no panel or popup
            // recorded in Global.loadedObjects.
            if (bDraw &&
                !bErase &&
                !bPause &&
                Global.loadedObjects.Count == 0)
            {

                // Camera.main has to exist. Only x and y of the converted point are used.
                Vector3 inpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                int x = (int)inpos.x;
                int y = (int)inpos.y;

                int map_x = x + 4; //Player is 4 units to the left in map array
                int map_y = -y + 2; //Player is 2 units up in map array ranges 0-22
                // Outside the grid, the cell is clamped to the nearest edge, but only a move in
                // progress uses it: releasing outside ends the move at the edge cell. For example,
                // with width 45, map_x 50 becomes 44. Every other tool ignores such a frame.
                if (map_y < 0 || map_y >= 23 || map_x < 0 || map_x >= Global.activeLevel.width)
                {
                    if (map_y < 0) map_y = 0;
                    else if (map_y >= 23) map_y = 22;
                    if (map_x < 0) map_x = 0;
                    else if (map_x >= Global.activeLevel.width) map_x = Global.activeLevel.width - 1;
                    if (Global.btnSelected == -4) MouseUp(map_x, map_y, x, y);
                    return;
                }
                // Tool codes: -4 is move, -3 (SetStarType) and -2 (SetWarpLink) go to linking, as
                // does 21, and -1 is select. Any other value is an object or terrain code to
                // place.
                switch (Global.btnSelected)
                {
                    case -4:
                        HandleObjectMove(inpos, x, y, map_x, map_y);
                        break;
                    case -3:
                    case -2:
                    case 21:
                        HandleObjectLink(inpos, x, y, map_x, map_y);
                        break;
                    case -1:
                        HandleObjectSelect(inpos, x, y, map_x, map_y);
                        break;
                    default:
                        HandleObjectPlacement(inpos, x, y, map_x, map_y);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Drag-to-move for the selected object. A press has to hit selectedObject itself to start;
    /// while held, the object follows the pointer snapped to whole world units; release hands over
    /// to MouseUp to commit or revert.
    /// </summary>
    void HandleObjectMove(Vector3 inpos, int x, int y, int map_x, int map_y)
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos = new Vector2(inpos.x, inpos.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero);
            // Hits only count in object mode, when object colliders are enabled.
            if (hits.Length != 0 && bObjectMode)
            {
                foreach (RaycastHit2D hit in hits)
                {
                    if (hit.transform.gameObject == selectedObject)
                    {
                        bMove = true;
                        orig_transform_pos = selectedObject.transform.position;
                        // Stored as a grid cell with the same offsets used everywhere else, so
                        // moveObject can find the record at the starting position.
                        orig_y = -(int)selectedObject.transform.position.y + 2;
                        orig_x = (int)(selectedObject.transform.position.x + 4);
                        Debug.Log("Mouse DOWN!");
                        break;
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            MouseUp(map_x, map_y, x, y);
        }
        else
        {
            if (bMove)
            {
                if (Object_Director.activeInHierarchy) Object_Director.SetActive(false);
                Debug.Log("Move Mode: " + map_x + ", " + map_y);
                // Only the scene object moves during the drag. The level record changes on
                // release.
                selectedObject.transform.position = new Vector3(x, y);
            }
        }
    }

    /// <summary>
    /// Ends a move. It is called on release inside the grid and from Update_Editor when released
    /// outside it, and does nothing unless a drag was started. The director text comes back with
    /// the move hint.
    /// </summary>
    private void MouseUp(int map_x, int map_y, int x, int y)
    {
        if (bMove)
        {
            if (!Object_Director.activeInHierarchy)
            {
                Object_Director.SetActive(true);
                Object_Director_Descript.text = Global.Strings[19][60];
            }
            bMove = false;
            // moveObject returns 0 when no record matches, -1 when the target is out of bounds and
            // -2 when the target cell is taken. In those cases the object returns to where the
            // drag began; any other result snaps it to the target cell at world (map_x - 4,
            // -(map_y - 2)).
            int result = Global.activeLevel.moveObject(orig_x, orig_y, map_x, map_y, selectedObjectType);
            if (result == 0)
            {
                Debug.Log("Move Mode: Object Does Not Exist");
                selectedObject.transform.position = orig_transform_pos;
            }
            else if (result == -1)
            {
                Debug.Log("Move Mode: Out of Bounds");
                selectedObject.transform.position = orig_transform_pos;
            }
            else if (result == -2)
            {
                Debug.Log("Move Mode: Object Already Exists at Target Location");
                selectedObject.transform.position = orig_transform_pos;
            }
            else
                selectedObject.transform.position = new Vector3(map_x - 4, -(map_y - 2));
        }
    }

    /// <summary>
    /// Handles taps in link mode. Hits under the pointer that are map objects and linkable to the
    /// current selection are collected. Several matches open a picker where ObjectLinkEvent chooses
    /// one; exactly one is linked at once through Destroy.Link; no match, or no hit at all, closes
    /// an open picker and reopens the selection's control panel.
    /// </summary>
    void HandleObjectLink(Vector3 inpos, int x, int y, int map_x, int map_y)
    {
        if (Input.GetMouseButtonDown(0))
        {
            Debug.Log("Link Mode: " + map_x + ", " + map_y);
            objectSelectArrow.SetActive(false);
            objectSelectSquare.SetActive(false);
            Vector2 pos = new Vector2(inpos.x, inpos.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero);

            // The previous picker's raised candidates are lowered before the list is cleared. This
            // is done only when more than one was listed, which matches when HighLightLayerdObject
            // raised them.
            if (LayerdObjects.Count > 1)
            {
                NoneHighLightLayerdObject();
            }
            LayerdObjects.Clear();

            if (hits.Length != 0 && bObjectMode)
            {
                objectSelectSquare.transform.SetParent(objectSelectPanel.transform);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                // Old picker buttons are destroyed before new ones are added.
                NGUITools.DestroyChildren(objectSelectGrid);
                int count = 0;

                GameObject linked = null;
                foreach (RaycastHit2D hit in hits)
                {
                    Destroy dest_object = hit.transform.GetComponent<Destroy>();
                    if (dest_object != null)
                    {
                        // CheckLinkable judges each hit against selectedObjectType, the source of
                        // the link.
                        if (dest_object.bIsObject == true && CheckLinkable(hit.transform.GetComponent<Destroy>().objectType))
                        {
                            linked = hit.transform.gameObject;
                            count++;
                            GameObject objectbutton = Instantiate(objectButton, Vector3.zero, Quaternion.identity);
                            objectbutton.transform.SetParent(objectSelectGrid, false);
                            UISprite sprite = objectbutton.GetComponent<UISprite>();
                            sprite.spriteName = GetObjectImageName(hit.transform.GetComponent<Destroy>().objectType);
                            sprite.MakePixelPerfect();
                            sprite.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                            // Each lambda captures its own hit and objectbutton, since since C# 5
                            // each foreach iteration gets a new variable and objectbutton is
                            // declared inside the loop.
                            EventDelegate.Add(objectbutton.GetComponent<UIButton>().onClick, delegate (){ ObjectLinkEvent(hit.transform.gameObject, objectbutton.transform); });
                            LayerdObjects.Add(hit.transform.gameObject);
                        }
                    }
                    Debug.Log("hit object : " + hit.collider.gameObject.name);
                }
                if (count > 1)
                {
                    // From six entries on, scrolling and the arrow hint are enabled; below that,
                    // the scroll view is disabled.
                    if (count >= 6)
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = true;
                        objectSelectArrow.SetActive(true);
                    }
                    else
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = false;
                    }
                    // The clip offset and position are reset, so the picker opens at its start
                    // each time.
                    objectSelectScroll.clipOffset = new Vector2(472, 0);
                    objectSelectScroll.transform.localPosition = new Vector3(0, 0, 0);
                    // The control panel and the linkable raise are dropped while picking, and the
                    // stacked candidates get the highlight instead.
                    ToggleObjectControlPanel(-1);
                    HideLinkableObject();
                    bObjectSelect = true;
                    objectSelectPanel.SetActive(true);
                    objectSelectGrid.GetComponent<UIGrid>().enabled = true;
                    HighLightLayerdObject();
                    Object_Director.SetActive(true);
                    Object_Director_Descript.text = Global.Strings[19][65];
                }
                else if (count == 0)
                {
                    // A tap on nothing linkable closes an open picker and returns to the
                    // selection's control panel with linkable objects raised again.
                    if (bObjectSelect) {
                        objectSelectPanel.SetActive(false);
                        ToggleObjectControlPanel(selectedObject);
                        bObjectSelect = false;
                        ShowLinkableObject();
                        if (EventObject != null)
                        {
                            NoneHighLightObject(EventObject, EventObjectType);
                            EventObject = null;
                        }
                    }
                }
                else
                {
                    // A single match is linked straight away, and SetLinkText resets the guide
                    // text for the source type.
                    SetLinkText();
                    linked.GetComponent<Destroy>().Link();
                    objectSelectPanel.SetActive(false);
                    bObjectSelect = false;
                }
            }
            else
            {
                // A tap on empty space with the picker open cancels picking in the same way.
                if (bObjectSelect) {
                    objectSelectPanel.SetActive(false);
                    ToggleObjectControlPanel(selectedObject);
                    bObjectSelect = false;
                    ShowLinkableObject();
                    if (EventObject != null)
                    {
                        NoneHighLightObject(EventObject, EventObjectType);
                        EventObject = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles taps with the select tool. Non-UI hits first clear the current selection and link
    /// origin; then, in object mode, the objects under the pointer fill the picker. Several open
    /// the picker and dim the anchor buttons until ObjectSelectEvent confirms one, a single object
    /// is selected directly, and none closes everything.
    /// </summary>
    void HandleObjectSelect(Vector3 inpos, int x, int y, int map_x, int map_y)
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Reset for each tap, then set once a layer-5 hit is seen.
            checkCollider = false;
            Vector2 pos = new Vector2(inpos.x, inpos.y);
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero);
            objectSelectArrow.SetActive(false);
            objectSelectSquare.SetActive(false);
            EventObject = null;
            

            if (hits.Length > 0)
            {
                if(Global.btnSelected == -1)
                {
                    for(int i = 0;i < hits.Length;i++)
                    {
                        // Layer 5 is Unity's built-in UI layer. The clearing below runs for each
                        // hit in array order until the first UI-layer hit, and stops from there
                        // on.
                        if (hits[i].collider.gameObject.layer == 5)
                            checkCollider = true;
                        if(!checkCollider)
                        {
                            if (selectedObject != null)
                            {
                                if (selectedObject == OriginLinkPortal)
                                    OriginLinkPortal = null;
                            }
                            if (OriginLinkPortal != null)
                                OriginLinkPortal = null;
                            ToggleObjectControlPanel(-1);
                            HideWarpLinks();
                            objectSelectPanel.SetActive(false);
                            Object_Director.SetActive(false);
                        }
                    }
                    
                }
            }

            // No hit at all closes the control panel, the link arrows and the picker.
            if (hits.Length == 0)
            {
                ToggleObjectControlPanel(-1);
                HideWarpLinks();
                objectSelectPanel.SetActive(false);
                Debug.Log("0 Hits");
            }
            else if (bObjectMode)
            {
                
                objectSelectSquare.transform.SetParent(objectSelectPanel.transform);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                NGUITools.DestroyChildren(objectSelectGrid);
                int count = 0;
                GameObject selected = null;

                foreach (RaycastHit2D hit in hits)
                {
                    // A UI hit other than the panel named DraggablePanel ends the tap here,
                    // leaving the picker untouched.
                    if (hit.collider.gameObject.layer == 5 && hit.collider.gameObject.name != "DraggablePanel")
                    {
                        Debug.Log("UI Hits");
                        return;
                    }
                    Destroy dest_object = hit.transform.GetComponent<Destroy>();
                    if (dest_object != null)
                    {
                        if(dest_object.bIsObject == true)
                        {
                            count++;
                            GameObject objectbutton = Instantiate(objectButton, Vector3.zero, Quaternion.identity);
                            objectbutton.transform.SetParent(objectSelectGrid, false);
                            UISprite sprite = objectbutton.GetComponent<UISprite>();
                            // The type code is taken from the object's name, as in
                            // ToggleObjectControlPanel.
                            int type = int.Parse(hit.transform.gameObject.name.Split('_')[1]);
                            sprite.spriteName = GetObjectImageName(type);
                            sprite.MakePixelPerfect();
                            sprite.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                            // Each button's lambda captures its own hit and objectbutton, for the
                            // same reason as in HandleObjectLink.
                            EventDelegate.Add(objectbutton.GetComponent<UIButton>().onClick, delegate () { ObjectSelectEvent(hit.transform.gameObject, objectbutton.transform); });
                            selected = hit.transform.gameObject;
                        }
                    }
                    Debug.Log("hit object : " + hit.collider.gameObject.name);
                }
                if (count > 1)
                {
                    if (count >= 6)
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = true;
                        objectSelectArrow.SetActive(true);
                    }
                    else
                    {
                        objectSelectScroll.GetComponent<UIScrollView>().enabled = false;
                    }
                    objectSelectScroll.clipOffset = new Vector2(472, 0);
                    objectSelectScroll.transform.localPosition = new Vector3(0, 0, 0);
                    ToggleObjectControlPanel(-1);
                    HideWarpLinks();
                    objectSelectPanel.SetActive(true);
                    objectSelectGrid.GetComponent<UIGrid>().enabled = true;
                    // Anchor buttons are dimmed and disabled while choosing; the confirming tap in
                    // ObjectSelectEvent re-enables them through ActiveButtons.
                    for (int i = 0; i < AnchorButtons.Length; i++)
                    {
                        AnchorButtons[i].GetComponent<UISprite>().alpha = 0.5f;
                        AnchorButtons[i].enabled = false;
                    }
                    Object_Director.SetActive(true);
                    Object_Director_Descript.text = Global.Strings[19][62];
                }
                else if (count == 0)
                {
                    ToggleObjectControlPanel(-1);
                    HideWarpLinks();
                    objectSelectPanel.SetActive(false);
                }
                else
                {
                    // Tapping a lone object flips bObjSelectedAlone, so the guide text shows on
                    // one tap and hides on the next, in step with the control panel toggle below.
                    bObjSelectedAlone = !bObjSelectedAlone;
                    Object_Director.SetActive(bObjSelectedAlone);
                    Object_Director_Descript.text = Global.Strings[19][59];
                    objectSelectPanel.SetActive(false);
                    ToggleObjectControlPanel(selected);
                }
            }
        }
    }
    /// <summary>
    /// Set when the current tap reached a UI-layer collider.
    /// </summary>
    bool checkCollider;
    /// <summary>
    /// Whether the single-selection director text is showing. ToggleObjectControlPanel(-1) resets
    /// it.
    /// </summary>
    bool bObjSelectedAlone;

    /// <summary>
    /// Places the current tool at the pointer cell. In drag mode, which ground tiles start, it
    /// places on every frame until release. Otherwise a press places once and, if that worked,
    /// switches to the select tool with the new object selected and its panel open.
    /// </summary>
    void HandleObjectPlacement(Vector3 inpos, int x, int y, int map_x, int map_y)
    {
        if (bDrag)
        {
            if (Object_Director.activeInHierarchy) Object_Director.SetActive(false);
            PlaceObject_edit(x, y, map_x, map_y);
            if (Input.GetMouseButtonUp(0))
            {
                bDrag = false;
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                Debug.Log(Input.mousePosition);
                // Presses within 27 pixels of the bottom of the screen are ignored, because
                // Input.mousePosition measures y from the bottom edge.
                if(Input.mousePosition.y > 27)
                {
                    if (Object_Director.activeInHierarchy) Object_Director.SetActive(false);
                    if(PlaceObject_edit(x, y, map_x, map_y))
                    {
                        // After a successful single placement the tool becomes select, so the next
                        // tap selects instead of placing again.
                        Global.btnSelected = -1;
                        ToggleObjectControlPanel(GameEngine.gMapObjects[GameEngine.gMapObjects.Count - 1]);
                        Object_Director.SetActive(true);
                        Object_Director_Descript.text = Global.Strings[19][59];
                        objectSelectPanel.SetActive(false);
                        Debug.Log("Object Placed");
                    }
                    // Any press above that strip also ends link mode, removes arrows and clears
                    // the history highlight, whether or not the placement worked.
                    bLinkMode = false;
                    HideWarpLinks();
                    HistoryUnselect();
                }
            }
        }
    }

    /// <summary>
    /// Candidate currently chosen in the picker, or null. Its type is cached in EventObjectType so
    /// the highlight can be removed later.
    /// </summary>
    GameObject EventObject = null;
    int EventObjectType;
    /// <summary>
    /// Picker button handler in link mode, chosen in two taps. The first tap on a button moves the
    /// frame onto it and highlights only that object; a second tap on the same button links it,
    /// closes the picker and returns to the selection's panel.
    /// </summary>
    void ObjectLinkEvent(GameObject obj, Transform pos)
    {
        if (EventObject != obj)
        {
            if (pos != null)
            {
                objectSelectSquare.transform.SetParent(pos);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                objectSelectSquare.SetActive(true);
            }
            if (EventObject != null) { NoneHighLightObject(EventObject, EventObjectType); }
            EventObject = obj;
            EventObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);
            // The raised stack is lowered before the single highlight, since both share the
            // bHighlighted flag and a pending raise would block the new one.
            NoneHighLightLayerdObject();
            LayerdObjects.Clear();
            HighLightObject(EventObject, EventObjectType);
        }
        else
        {
            obj.GetComponent<Destroy>().Link();
            objectSelectPanel.SetActive(false);
            bObjectSelect = false;
            ToggleObjectControlPanel(selectedObject);
            EventObject = null;
        }
    }

    /// <summary>
    /// Picker button handler in select mode, also two taps. The first tap selects and highlights
    /// the object behind the button; the second confirms, re-enables the anchor buttons, closes the
    /// picker and opens the control panel.
    /// </summary>
    void ObjectSelectEvent(GameObject obj, Transform pos)
    {
        if (EventObject != obj)
        {
            if(pos != null)
            {
                objectSelectSquare.transform.SetParent(pos);
                objectSelectSquare.transform.localPosition = new Vector3(0, 0, 0);
                objectSelectSquare.SetActive(true);
            }
            if (EventObject != null) { NoneHighLightObject(EventObject, EventObjectType); }
            EventObject = obj;
            EventObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);
            // The selection changes on the first tap, so actions started between the two taps act
            // on this object.
            selectedObject = EventObject;
            selectedObjectType = int.Parse(obj.gameObject.name.Split('_')[1]);
            HighLightObject(EventObject, EventObjectType);
        }
        else
        {
            ActiveButtons();
            // In link mode the director text is hidden instead of showing the selection hint.
            if (!bLinkMode) Object_Director_Descript.text = Global.Strings[19][59];
            else Object_Director.SetActive(false);
            objectSelectPanel.SetActive(false);
            ToggleObjectControlPanel(obj);
            EventObject = null;
        }
    }

    /// <summary>
    /// Maps a type code to the sprite shown on picker buttons. Variants of one object share a
    /// sprite; for example, all sixteen water jet codes give WaterJet. Codes not listed give null.
    /// </summary>
    string GetObjectImageName(int type)
    {
        switch (type)
        {
            case (int)GameEngine.Objects.Goal_Flag:
                return "Goal";
            case (int)GameEngine.Objects.Star:
                return "Star";
            case (int)GameEngine.Objects.Marimo:
                return "Marimo";
            case (int)GameEngine.Objects.Warp_Orange:
                return "Wormhole_Orange";
            case (int)GameEngine.Objects.Warp_Blue:
                return "Wormhole_Blue";
            case (int)GameEngine.Objects.AirSpike:
                return "AirSpike";
            case 5:
            case 6:
            case 7:
            case 8:
            case 16:
            case 17:
            case 18:
            case 19:
                return "Angle_Spike";
            case (int)GameEngine.Objects.Black_hole:
                return "MiniBlackhole";
            case (int)GameEngine.Objects.StarKey:
                return "StarKey";
            case (int)GameEngine.Objects.Fox:
                return "Fox";
            case 70:
            case 71:
            case 72:
            case 73:
                return "WhiteBar";
            case 74:
            case 75:
            case 76:
            case 77:
                return "YellowBar";
            case (int)GameEngine.Objects.Magnet:
                return "Magnet";
            case (int)GameEngine.Objects.Shield:
                return "Shield";
            case (int)GameEngine.Objects.GravityBall:
                return "GravityBall";
            case 58:
            case 59:
            case 60:
            case 61:
            case 63:
            case 64:
            case 65:
            case 66:
            case 127:
            case 128:
            case 129:
            case 130:
            case 131:
            case 132:
            case 133:
            case 134:
                return "WaterJet";
            case (int)GameEngine.Objects.Orb_Blue:
                return "BlueOrb";
            case (int)GameEngine.Objects.Orb_Green:
                return "GreenOrb";
            case (int)GameEngine.Objects.SuperchargedStar:
                return "SuperchargedStar";
            case 69:
                return "Star";
            case (int)GameEngine.Objects.BrickCracked:
                return "BreakBrick_1";
            case (int)GameEngine.Objects.BrickCracked2:
                return "BreakBrick_2";
            case (int)GameEngine.Objects.LightOrb:
                return "LightOrb";
            case (int)GameEngine.Objects.Magic_Stone:
                return "MagicStone";
        }
        return null;
    }

    /// <summary>
    /// Adds the current tool's object at the cell, level data first and scene second. addObject
    /// returning -1 rejects the placement without touching the scene. A fox is placed only when no
    /// player exists yet, and a second fox returns false. A true result means the scene object was
    /// created as well.
    /// </summary>
    bool PlaceObject_edit(int x, int y, int map_x, int map_y)
    {
        if(Global.btnSelected == (int)GameEngine.Objects.Fox)
        {
            if (!Global.activeLevel.PlayerExists())
            {
                if (Global.activeLevel.addObject(map_x, map_y, Global.btnSelected) == -1)
                {
                    return false;
                }
                else
                {
                    return GameEngine.PlaceObject(Global.btnSelected, x, y);
                }
            }
        }
        else
        {
            if (Global.activeLevel.addObject(map_x, map_y, Global.btnSelected) == -1)
            {
                return false;
            }
            else
            {
                // Ground tiles start drag painting, so holding the button keeps laying tiles.
                if (Global.btnSelected == (int)GameEngine.Objects.Ground)
                    bDrag = true;
                return GameEngine.PlaceObject(Global.btnSelected, x, y);
            }
        }
        return false;
    }

    /// <summary>
    /// Dispatches each frame by mode: both editing modes run Update_Editor, camera mode runs
    /// Update_Camera, and any other mode does nothing here.
    /// </summary>
    void Update()
    {
        if(Global.nMode ==  Global.Mode.MapEditor_Edit || Global.nMode == Global.Mode.MapEditor_New)
        {
            Update_Editor();
        }
        else if(Global.nMode == Global.Mode.MapEditor_Edit_Camera)
        {
            Update_Camera();
        }
    }

    /// <summary>
    /// Starts a blank map. The work-in-progress file is deleted and the scene is reloaded in
    /// MapEditor_New mode, so Start takes its new-map branch. bErase is static and would survive
    /// the reload, so it is cleared first.
    /// </summary>
    public void NewMap()
    {
        if (bErase)
            bErase = false;

        Level_IO.DeleteWIP();
        Global.activeLevel = null;
        Global.sCurrentFile = "None";
        Global.nMode = Global.Mode.MapEditor_New;
        SceneManager.LoadScene("MapEditor");
        // LoadScene does not finish until later in the frame, so this clearing still happens
        // before the new scene's Start runs.
        Global.loadedObjects.Clear();
    }

    /// <summary>
    /// Deletes the selected object through Destroy.Remove and closes its UI. Removing a star key
    /// drops the first entry of GameEngine.bBlueStar, and when that list becomes empty the goal
    /// animator is sent back to Idle.
    /// </summary>
    public void RemoveObject()
    {
        if (selectedObject != null)
        {
            if(selectedObjectType == (int)GameEngine.Objects.StarKey)
            {
                GameEngine.bBlueStar.RemoveAt(0);
                if(GameEngine.bBlueStar.Count == 0 && GameEngine.GoalTrigger != null)
                {
                    GameEngine.GoalTrigger.GetComponent<Animator>().SetTrigger("Idle");
                }
            }
            else if((selectedObjectType == (int)GameEngine.Objects.Star || selectedObjectType == 69) && !bLinkMode)
            {
                // A removed star, of either star type, adds one to StarCount unless link mode is
                // on. TogglePlay requires StarCount to be 0.
                StarCount++;
            }
            Global.btnSelected = -1;
            selectedObject.GetComponent<Destroy>().Remove();
            ToggleObjectControlPanel(-1);
            HideWarpLinks();
        }
    }

    /// <summary>
    /// Decides whether an object of the given type can be linked to the current selection. Water
    /// jets link to blue or green orbs, bars 70 to 77 to the magic stone, warps to either warp
    /// colour, and Star or type 69 to a light orb. Every other pairing returns false.
    /// </summary>
    bool CheckLinkable(int type)
    {
        bool linkable = false;
        switch(type)
        {
            case 58:
            case 59:
            case 60:
            case 61:
            case 63:
            case 64:
            case 65:
            case 66:
            case 127:
            case 128:
            case 129:
            case 130:
            case 131:
            case 132:
            case 133:
            case 134:
                if (selectedObjectType == (int)GameEngine.Objects.Orb_Blue ||
                    selectedObjectType == (int)GameEngine.Objects.Orb_Green)
                    linkable = true;
                break;
            case 70:
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
                if (selectedObjectType == (int)GameEngine.Objects.Magic_Stone)
                    linkable = true;
                break;
            case (int)GameEngine.Objects.Warp_Blue:
            case (int)GameEngine.Objects.Warp_Orange:
                if (selectedObjectType == (int)GameEngine.Objects.Warp_Blue ||
                    selectedObjectType == (int)GameEngine.Objects.Warp_Orange)
                    linkable = true;
                break;
            case (int)GameEngine.Objects.Star:
            case 69:
                if (selectedObjectType == (int)GameEngine.Objects.LightOrb)
                    linkable = true;
                break;
            default:
                linkable = false;
                break;
        }
        return linkable;
    }

    static int[] link_1 = null_link;
    static int[] link_2 = null_link;

    /// <summary>
    /// Triple meaning no link. ToggleEditObject's LinkObjects case resets link_1 and link_2 to it.
    /// </summary>
    static int[] null_link = { -99, -99, -99 };

    /// <summary>
    /// Toggles a link between the object in selectedWarp and a tapped target. The target's record
    /// is found by cell and type; if it already lists selectedWarp's id among its links, the two
    /// are unlinked, otherwise they are linked. The arrows are then redrawn. Types that are not
    /// linkable are ignored, and a missing record goes straight to the redraw.
    /// </summary>
    public void InitiateLink(Vector3 position, int type)
    {
        bool link = CheckLinkable(type);
        if (!link)
            return;
        
        int y = -(int)position.y + 2;
        int x = (int)(position.x + 4);

        MapObject mo = Global.activeLevel.FindObject_type(x, y, type);
        if (mo != null)
        {
            bool del = false;
            Debug.Log("Link 2(" + x + ", " + y + ") - Type : " + type + ", id: " + mo.id);
            // Kept as the second link end in the same x, y, id layout as selectedWarp.
            link_2 = new int[] { x, y, mo.id };
            foreach (Link l in mo.linkedObjects)
            {
                if (l.id == selectedWarp[2])
                {
                    del = true;
                    Global.activeLevel.UnLinkObjects(selectedWarp, link_2);
                    break;
                }
            }
            // Linking happens only when no existing link to the source was found.
            if(!del)
                Global.activeLevel.LinkObjects(selectedWarp, link_2);
        }
        ShowWarpLinks_Selected();
    }

    /// <summary>
    /// Called when a scene object is destroyed; it removes the object's record from the level at
    /// its grid cell. For the fox it also raises bPlayerDestroyed, leaving the fire object to
    /// Update_Editor.
    /// </summary>
    public static void ObjectDestroyed(Vector3 position, int type)
    {
        int y = -(int)position.y + 2;
        int x = (int)(position.x + 4);

        if(type == (int)GameEngine.Objects.Fox)
        {
            bPlayerDestroyed = true;
        }
        Global.activeLevel.removeObject(x, y, type);
    }

    /// <summary>
    /// Steps drag by 0.1 up or down depending on the pressed button's name. No limit applies here,
    /// unlike the slider's range of plus or minus 2.5.
    /// </summary>
    public void ModifyDrag(GameObject pressed)
    {

        if(pressed.gameObject.name == "MinusDrag")
            Global.activeLevel.fDrag -= 0.1f;
        else
            Global.activeLevel.fDrag += 0.1f;
        txt_Drag.text = Global.activeLevel.fDrag.ToString();
    }

    /// <summary>
    /// Steps gravity in the same way, also without a limit.
    /// </summary>
    public void ModifyGravity(GameObject pressed)
    {
        if (pressed.gameObject.name == "MinusGravity")
            Global.activeLevel.fGravity -= 0.1f;
        else
            Global.activeLevel.fGravity += 0.1f;
        txt_Gravity.text = Global.activeLevel.fGravity.ToString();
    }

    /// <summary>
    /// Steps the background index within 0 to backGrounds.Length - 1 and stores it in the level.
    /// With 11 backgrounds, the plus button stops at 10 and the minus button at 0.
    /// </summary>
    public void ModifyMap(GameObject pressed)
    {
        if (pressed.gameObject.name == "MinusMap")
        {
            if (mapNum > 0) mapNum--;
        }
        else
        {
            if (mapNum >= 0 && mapNum < backGrounds.Length - 1) mapNum++;
        }
        Global.activeLevel.nTerrain = mapNum;
        ToggleMap();
        txt_Map.text = mapNum.ToString();
    }

    /// <summary>
    /// Marker moved under whichever background button was chosen last.
    /// </summary>
    public GameObject BackgroundSelect;
    /// <summary>
    /// Chooses a background from its button, whose name's third '_' part is a 1-based number, so a
    /// name like A_B_4 gives mapNum 3. Each background also resets gravity and drag: 3 and 8 give
    /// 0.3 and 0.5, 4 and 9 give zero for both, and the rest give 1 and 0. The sliders are then
    /// recomputed; gravity 0.3 gives (3 + 25) / 50 = 0.56.
    /// </summary>
    public void ChangeBackground(GameObject pressed)
    {
        string[] btnName = pressed.name.Split('_');
        mapNum = int.Parse(btnName[2]) - 1;
        Global.activeLevel.nTerrain = mapNum;
        ToggleMap();
        txt_Map.text = mapNum.ToString();

        BackgroundSelect.transform.SetParent(pressed.transform);
        BackgroundSelect.transform.localPosition = new Vector3(0, 0, 0);

        switch (mapNum)
        {
            case 3:
            case 8:
                {
                    Global.activeLevel.fGravity = 0.3f; //Gravity
                    Global.activeLevel.fDrag = 0.5f; //Drag
                }
                break;
            case 4:
            case 9:
                {
                    Global.activeLevel.fGravity = 0.0f; //Gravity
                    Global.activeLevel.fDrag = 0.0f; //Drag
                }
                break;
            default:
                {
                    Global.activeLevel.fGravity = 1f; //Gravity
                    Global.activeLevel.fDrag = 0.0f; //Drag
                }
                break;
        }

        slider_gravity.value = (Global.activeLevel.fGravity / fgravity_incr + gravityRange) / (gravityRange * 2);
        label_gravity.text = Global.activeLevel.fGravity.ToString();
        slider_resistance.value = (Global.activeLevel.fDrag / fresist_incr + resistRange) / (resistRange * 2);
        label_resistance.text = Global.activeLevel.fDrag.ToString();
    }

    /// <summary>
    /// Shows only the background at mapNum. An out-of-range mapNum throws IndexOutOfRangeException
    /// after all backgrounds have been hidden.
    /// </summary>
    void ToggleMap()
    {
        for (int i = 0; i < backGrounds.Length; i++)
        {

            backGrounds[i].SetActive(false);
        }
        backGrounds[mapNum].SetActive(true);
    }

    /// <summary>
    /// Rotates the terrain brush and its preview, unless the eraser is on. Pairs 42/43, 44/45,
    /// 46/47 and 48/49 swap between 0 and -90 degrees. Codes 119→121→122→120→119 and
    /// 123→125→126→124→123 cycle the preview through four flips, and the angle blocks cycle
    /// Right→DownRight→DownLeft→Left→Right. Other codes are left alone.
    /// </summary>
    public void RotateBrush()
    {
        if(!bErase)
        {
            switch (Global.btnSelected)
            {
                case 42:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                        Global.btnSelected = 43;
                    }
                    break;
                case 43:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                        Global.btnSelected = 42;
                    }
                    break;
                case 44:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                        Global.btnSelected = 45;
                    }
                    break;
                case 45:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                        Global.btnSelected = 44;
                    }
                    break;
                case 46:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                        Global.btnSelected = 47;
                    }
                    break;
                case 47:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                        Global.btnSelected = 46;
                    }
                    break;
                case 48:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, -90);
                        Global.btnSelected = 49;
                    }
                    break;
                case 49:
                    {
                        terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);
                        Global.btnSelected = 48;
                    }
                    break;
                case 119:
                    {
                        terrainButton.transform.localScale = new Vector3(-1, 1, 1);
                        Global.btnSelected = 121;
                    }
                    break;
                case 120:
                    {
                        terrainButton.transform.localScale = new Vector3(-1, -1, 1);
                        Global.btnSelected = 119;
                    }
                    break;
                case 121:
                    {
                        terrainButton.transform.localScale = new Vector3(1, 1, 1);
                        Global.btnSelected = 122;
                    }
                    break;
                case 122:
                    {
                        terrainButton.transform.localScale = new Vector3(1, -1, 1);
                        Global.btnSelected = 120;
                    }
                    break;
                case 123:
                    {
                        terrainButton.transform.localScale = new Vector3(-1, 1, 1);
                        Global.btnSelected = 125;
                    }
                    break;
                case 124:
                    {
                        terrainButton.transform.localScale = new Vector3(-1, -1, 1);
                        Global.btnSelected = 123;
                    }
                    break;
                case 125:
                    {
                        terrainButton.transform.localScale = new Vector3(1, 1, 1);
                        Global.btnSelected = 126;
                    }
                    break;
                case 126:
                    {
                        terrainButton.transform.localScale = new Vector3(1, -1, 1);
                        Global.btnSelected = 124;
                    }
                    break;
                case (int)GameEngine.Objects.AngleBlock_Right:
                    {
                        terrainButton.transform.localScale = new Vector3(1, -1, 1);
                        Global.btnSelected = (int)GameEngine.Objects.AngleBlock_DownRight;
                    }
                    break;
                case (int)GameEngine.Objects.AngleBlock_Left:
                    {
                        terrainButton.transform.localScale = new Vector3(1, 1, 1);
                        Global.btnSelected = (int)GameEngine.Objects.AngleBlock_Right;
                    }
                    break;
                case (int)GameEngine.Objects.AngleBlock_DownRight:
                    {
                        terrainButton.transform.localScale = new Vector3(-1, -1, 1);
                        Global.btnSelected = (int)GameEngine.Objects.AngleBlock_DownLeft;
                    }
                    break;
                case (int)GameEngine.Objects.AngleBlock_DownLeft:
                    {
                        terrainButton.transform.localScale = new Vector3(-1, 1, 1);
                        Global.btnSelected = (int)GameEngine.Objects.AngleBlock_Left;
                    }
                    break;
                default:
                    break;
            }
            // The result becomes the remembered brush, so ToggleBrushMode brings back the rotated
            // version.
            currentButton = Global.btnSelected;
        }
    }

    /// <summary>
    /// Applies the tool named in Global.btnname. It sets Global.btnSelected, the cursor hot spot
    /// and, for terrain tools, the preview sprite, and rotatable brushes show the rotate button
    /// again. It first ends link mode, removes arrows, clears the eraser and resets the preview's
    /// flip and rotation. In terrain mode the choice also becomes currentButton and the brush is
    /// reactivated.
    /// </summary>
    public void ToggleEditObject()
    {
        Object_Director.SetActive(true);
        Object_Director_Descript.text = Global.Strings[19][58];
        // Coming from the select tool, ground becomes the tool whenever btnname matches no case
        // below.
        if (Global.btnSelected == -1)
        {
            Global.btnSelected = (int)GameEngine.Objects.Ground;
        }
        terrainButton.transform.localScale = new Vector3(1, 1, 1);
        terrainButton.transform.eulerAngles = new Vector3(0, 0, 0);

        bErase = false;
        bLinkMode = false;
        HideWarpLinks();
        linkWarp.gameObject.SetActive(false);
        terrainRotateButton.GetComponent<UISprite>().alpha = 1;
        terrainRotateButton.GetComponent<UIButton>().enabled = true;
        // In terrain mode the rotate button starts hidden, and only the rotatable cases show it
        // again.
        if (terrainMode.activeInHierarchy)
        {
            terrainRotateButton.SetActive(false);
        }
        switch (Global.btnname)
        {
            // Only one fox may exist; if one is already placed, the tool code stays as it was.
            case "Obj_Fox":
                if (!Global.activeLevel.PlayerExists())
                {
                    Global.btnSelected = (int)GameEngine.Objects.Fox;
                    hotSpot.x = 23.5f;
                    hotSpot.y = 23.5f;
                    break;
                }
                break;
            case "Ground":
                Global.btnSelected = (int)GameEngine.Objects.Ground;
                hotSpot.x = 17f;
                hotSpot.y = 22.5f;
                terrainButton.spriteName = "Brick";
                break;
            case "Obj_Goal":
                Global.btnSelected = (int)GameEngine.Objects.Goal_Flag;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                break;
            case "Obj_Star":
                Global.btnSelected = (int)GameEngine.Objects.Star;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                break;
            case "Obj_Spike":
                Global.btnSelected = (int)GameEngine.Objects.Spike;
                hotSpot.x = 32f;
                hotSpot.y = 16f;
                break;
            // The angle brush starts at AngleBlock_Right, the first state of RotateBrush's
            // angle-block cycle.
            case "AngleGround":
                Global.btnSelected = (int)GameEngine.Objects.AngleBlock_Right;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                terrainButton.spriteName = "diagonalBrick";
                terrainRotateButton.SetActive(true);
                break;
            case "RoundGround":
                Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Left_Up;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                terrainButton.spriteName = "Diagonal_Round_Down";
                terrainRotateButton.SetActive(true);
                break;
            case "InvertRound_Ground":
                Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Left_Up_In;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                terrainButton.spriteName = "Diagonal_Round_Up";
                terrainRotateButton.SetActive(true);
                break;
            case "AngleBlock_Right":
                Global.btnSelected = (int)GameEngine.Objects.AngleBlock_Right;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                terrainButton.spriteName = "Cursor_AngleBlock_Right";
                break;
            case "AngleBlock_Left":
                Global.btnSelected = (int)GameEngine.Objects.AngleBlock_Left;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                terrainButton.spriteName = "Cursor_AngleBlock_Left";
                break;
            case "AngleBlock_DownRight":
                Global.btnSelected = (int)GameEngine.Objects.AngleBlock_DownRight;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                terrainButton.spriteName = "Cursor_AngleBlock_DownRight";
                break;
            case "AngleBlock_DownLeft":
                Global.btnSelected = (int)GameEngine.Objects.AngleBlock_DownLeft;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                terrainButton.spriteName = "Cursor_AngleBlock_DownLeft";
                break;
            case "Obj_Marimo":
                Global.btnSelected = (int)GameEngine.Objects.Marimo;
                hotSpot.x = 64f;
                hotSpot.y = 63f;
                break;
            case "Obj_Warp_Orange":
                Global.btnSelected = (int)GameEngine.Objects.Warp_Orange;
                hotSpot.x = 64f;
                hotSpot.y = 63f;
                break;
            case "Obj_Warp_Blue":
                Global.btnSelected = (int)GameEngine.Objects.Warp_Blue;
                hotSpot.x = 64f;
                hotSpot.y = 63f;
                break;
            case "Obj_Airspike":
                Global.btnSelected = (int)GameEngine.Objects.AirSpike;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            // Starting a link clears both link ends.
            case "LinkObjects":
                Global.btnSelected = (int)GameEngine.Objects.PreLinkObject;
                hotSpot.x = 10f;
                hotSpot.y = 15.5f;
                link_1 = null_link;
                link_2 = null_link;
                break;
            case "Obj_Blackhole":
                Global.btnSelected = (int)GameEngine.Objects.Black_hole;
                hotSpot.x = 64f;
                hotSpot.y = 63f;
                break;
            case "Grass_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Grass_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Grass_1";
                }
                break;
            case "Grass_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Grass_2;
                    hotSpot.x = 50.5f;
                    hotSpot.y = 24.5f;
                    terrainButton.spriteName = "Grass_2";
                }
                break;
            case "Grass_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Grass_3;
                    hotSpot.x = 26f;
                    hotSpot.y = 30.5f;
                    terrainButton.spriteName = "Grass_3";
                }
                break;
            case "Bush_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Bush_1;
                    hotSpot.x = 44.5f;
                    hotSpot.y = 36f;
                    terrainButton.spriteName = "Bush_1";
                }
                break;
            case "Bush_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Bush_2;
                    hotSpot.x = 95f;
                    hotSpot.y = 22f;
                    terrainButton.spriteName = "Bush_2";
                }
                break;
            case "Flower_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Flower_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Flower_1";
                }
                break;
            case "Flower_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Flower_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Flower_2";
                }
                break;
            case "Mushroom":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Mushroom;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Mushroom";
                }
                break;
            case "Rock_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Rock_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Rock_1";
                }
                break;
            case "Rock_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Rock_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Rock_2";
                }
                break;
            case "Vine_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Vine_1;
                    hotSpot.x = 17f;
                    hotSpot.y = 29.5f;
                    terrainButton.spriteName = "Vine_1";
                }
                break;
            case "Vine_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Vine_2;
                    hotSpot.x = 47.5f;
                    hotSpot.y = 18.5f;
                    terrainButton.spriteName = "Vine_2";
                }
                break;
            case "Vine_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Vine_3;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Vine_3";
                }
                break;
            case "Branch_1_Left":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Branch_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Branch_1";
                }
                break;
            case "Branch_1_Right":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Branch_1_Right;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Branch_1_Right";
                }
                break;
            case "Branch_2_Left":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Branch_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Branch_2";
                }
                break;
            case "Branch_2_Right":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Branch_2_Right;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Branch_2_Right";
                }
                break;
            case "CliffRock":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CliffRock;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "CliffRock";
                }
                break;
            case "Obj_StarKey":
                Global.btnSelected = (int)GameEngine.Objects.StarKey;
                hotSpot.x = 23.5f;
                hotSpot.y = 23.5f;
                break;
            case "AngleGrass_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.AngleGrass_1;
                    hotSpot.x = 23.5f;
                    hotSpot.y = 23.5f;
                    terrainButton.spriteName = "AngleGrass_1";
                    terrainRotateButton.SetActive(true);
                }
                break;
            case "AngleGrass_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.AngleGrass_2;
                    hotSpot.x = 42.5f;
                    hotSpot.y = 41.5f;
                    terrainButton.spriteName = "AngleGrass_2";
                    terrainRotateButton.SetActive(true);
                }
                break;
            case "AngleGrass_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.AngleGrass_3;
                    hotSpot.x = 26f;
                    hotSpot.y = 27f;
                    terrainButton.spriteName = "AngleGrass_3";
                    terrainRotateButton.SetActive(true);
                }
                break;
            case "AngleFlower_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.AngleFlower_1;
                    hotSpot.x = 23.5f;
                    hotSpot.y = 23.5f;
                    terrainButton.spriteName = "AngleFlower_1";
                    terrainRotateButton.SetActive(true);
                }
                break;
            case "CliffRock_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CliffRock_1;
                    hotSpot.x = 23.5f;
                    hotSpot.y = 23.5f;
                    terrainButton.spriteName = "CliffRock_1";
                }
                break;
            case "CliffGrass_Left":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CliffGrass_Left;
                    hotSpot.x = 22f;
                    hotSpot.y = 31f;
                    terrainButton.spriteName = "CliffGrass";
                }
                break;
            case "CliffGrass_Right":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CliffGrass_Right;
                    hotSpot.x = 22f;
                    hotSpot.y = 31f;
                    terrainButton.spriteName = "CliffGrass";
                }
                break;
            case "Bird_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Bird_2;
                    hotSpot.x = 23.5f;
                    hotSpot.y = 23.5f;
                    terrainButton.spriteName = "Bird_2";
                }
                break;
            case "Bird_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Bird_1;
                    hotSpot.x = 23.5f;
                    hotSpot.y = 23.5f;
                    terrainButton.spriteName = "Bird_1";
                }
                break;
            case "Obj_Magnet":
                Global.btnSelected = (int)GameEngine.Objects.Magnet;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_Shield":
                Global.btnSelected = (int)GameEngine.Objects.Shield;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_GravityBall":
                Global.btnSelected = (int)GameEngine.Objects.GravityBall;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_WaterJet":
                Global.btnSelected = (int)GameEngine.Objects.Water_Jet_Up_Right;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_Orb_Blue":
                Global.btnSelected = (int)GameEngine.Objects.Orb_Blue;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_Orb_Green":
                Global.btnSelected = (int)GameEngine.Objects.Orb_Green;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_Star_Super":
                Global.btnSelected = (int)GameEngine.Objects.SuperchargedStar;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_Pillar_White":
                Global.btnSelected = (int)GameEngine.Objects.White_Pillar;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_Pillar_Yellow":
                Global.btnSelected = (int)GameEngine.Objects.Yellow_Pillar;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_MagicStone":
                Global.btnSelected = (int)GameEngine.Objects.Magic_Stone;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_BrickCracked":
                Global.btnSelected = (int)GameEngine.Objects.BrickCracked;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_BrickCracked2":
                Global.btnSelected = (int)GameEngine.Objects.BrickCracked2;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "Obj_Orb_Light":
                Global.btnSelected = (int)GameEngine.Objects.LightOrb;
                hotSpot.x = 32f;
                hotSpot.y = 32f;
                break;
            case "CeilingGrass_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CeilingGrass_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "CeilingGrass_1";
                }
                break;
            case "CeilingGrass_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CeilingGrass_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "CeilingGrass_2";
                }
                break;
            case "CeilingSeaWeed":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CeilingSeaWeed;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "CeilingSeaWeed";
                }
                break;
            case "CliffRock_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.CliffRock_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "CliffRock_2";
                }
                break;
            case "Coral_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Coral_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Coral_1";
                }
                break;
            case "Coral_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Coral_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Coral_2";
                }
                break;
            case "Coral_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Coral_3;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Coral_3";
                }
                break;
            case "Coral_4":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Coral_4;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Coral_4";
                }
                break;
            case "Coral_5":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Coral_5;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Coral_5";
                }
                break;
            case "Coral_6":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Coral_6;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Coral_6";
                }
                break;
            case "Coral_7":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Coral_7;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Coral_7";
                }
                break;
            case "LightFlower_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.LightFlower_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "LightFlower_1";
                }
                break;
            case "LightFlower_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.LightFlower_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "LightFlower_2";
                }
                break;
            case "LightFlower_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.LightFlower_3;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "LightFlower_3";
                }
                break;
            case "Rock_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Rock_3;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Rock_3";
                }
                break;
            case "Rock_4":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Rock_4;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Rock_4";
                }
                break;
            case "Rock_5":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Rock_5;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Rock_5";
                }
                break;
            case "Root_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Root_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Root_1";
                }
                break;
            case "Root_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Root_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Root_2";
                }
                break;
            case "Root_Grass_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Root_Grass_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Root_Grass_1";
                }
                break;
            case "Sea_Rock_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Sea_Rock_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Sea_Rock_1";
                }
                break;
            case "Sea_Rock_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Sea_Rock_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Sea_Rock_2";
                }
                break;
            case "Sea_Rock_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Sea_Rock_3;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Sea_Rock_3";
                }
                break;
            case "Sea_Rock_4":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Sea_Rock_4;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Sea_Rock_4";
                }
                break;
            case "SeaWeed_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.SeaWeed_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "SeaWeed_1";
                }
                break;
            case "SeaWeed_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.SeaWeed_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "SeaWeed_2";
                }
                break;
            case "SeaWeed_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.SeaWeed_3;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "SeaWeed_3";
                }
                break;
            case "SeaWeed_4":
                {
                    Global.btnSelected = (int)GameEngine.Objects.SeaWeed_4;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "SeaWeed_4";
                }
                break;
            case "SeaWeed_5":
                {
                    Global.btnSelected = (int)GameEngine.Objects.SeaWeed_5;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "SeaWeed_5";
                }
                break;
            case "SeaWeed_6":
                {
                    Global.btnSelected = (int)GameEngine.Objects.SeaWeed_6;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "SeaWeed_6";
                }
                break;
            case "Shattered_Rock_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Shattered_Rock_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Shattered_Rock_1";
                }
                break;
            case "Shattered_Rock_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Shattered_Rock_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Shattered_Rock_2";
                }
                break;
            case "Shattered_Rock_3":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Shattered_Rock_3;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Shattered_Rock_3";
                }
                break;
            case "Shattered_Rock_4":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Shattered_Rock_4;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Shattered_Rock_4";
                }
                break;
            case "ShellFish_1":
                {
                    Global.btnSelected = (int)GameEngine.Objects.ShellFish_1;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "ShellFish_1";
                }
                break;
            case "ShellFish_2":
                {
                    Global.btnSelected = (int)GameEngine.Objects.ShellFish_2;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "ShellFish_2";
                }
                break;
            case "Star_Rock":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Star_Rock;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Star_Rock";
                }
                break;
            case "Diagonal_Round_DownLeft":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Right;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_Round_DownLeft";
                }
                break;
            case "Diagonal_Round_DownRight":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Left;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_Round_DownRight";
                }
                break;
            case "Diagonal_Round_UpLeft":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Right_Up;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_Round_UpLeft";
                }
                break;
            case "Diagonal_Round_UpRight":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Left_Up;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_Round_UpRight";
                }
                break;
            case "Diagonal_InRound_DownLeft":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Right_In;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_InRound_DownLeft";
                }
                break;
            case "Diagonal_InRound_DownRight":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Left_In;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_InRound_DownRight";
                }
                break;
            case "Diagonal_InRound_UpLeft":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Right_Up_In;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_InRound_UpLeft";
                }
                break;
            case "Diagonal_InRound_UpRight":
                {
                    Global.btnSelected = (int)GameEngine.Objects.Four_Unround_Left_Up_In;
                    hotSpot.x = 32;
                    hotSpot.y = 32;
                    terrainButton.spriteName = "Diagonal_InRound_UpRight";
                }
                break;
        }

        // The preview is resized to its new sprite's native size, since the sprite may have
        // changed above.
        terrainButton.MakePixelPerfect();
        TogglePanels(-1);
        // In object mode the terrain brush and currentButton are left untouched.
        if (!bObjectMode)
        {
            currentButton = Global.btnSelected;
            ToggleBrushMode(GameObject.Find("btn_Brush").transform);
        }
    }

    /// <summary>
    /// Entry point for a tool button. It plays the click sound when effects are on, stores the
    /// button's name for ToggleEditObject, and moves the selection frame under the button in
    /// whichever list panel is open.
    /// </summary>
    public void ToggleEditObject_temp(GameObject pressed)
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[18]);
        }
        Global.btnname = pressed.gameObject.name;

        // Only one frame is moved: slot 1's if that panel is open, otherwise slot 2's if it is
        // open.
        if (panels[1].activeInHierarchy)
        {
            SelectedPanel_1.SetParent(pressed.transform);
            SelectedPanel_1.localPosition = new Vector3(0, 0, 0);
            SelectedPanel_1.localScale = new Vector3(1, 1, 1);
        }
        else if (panels[2].activeInHierarchy)
        {
            SelectedPanel_2.SetParent(pressed.transform);
            SelectedPanel_2.localPosition = new Vector3(0, 0, 0);
            SelectedPanel_2.localScale = new Vector3(1, 1, 1);
        }

        ToggleEditObject();
        HistoryUnselect();
    }

    /// <summary>
    /// Reads a typed value from the settings input named by the pressed object. int.Parse throws
    /// FormatException on text that is not a number, so these fields need numeric content. An ink
    /// amount of -1 marks that ink as inactive.
    /// </summary>
    public void setValue_temp(GameObject pressed)
    {

        Debug.Log(pressed);
        Global.btnname = pressed.gameObject.name;
        switch (Global.btnname)
        {
            case "CloneInput":
                // The clone input is read from its value, while the ink inputs below read their
                // label text.
                Global.activeLevel.nCloneCount = int.Parse(buttons[6].gameObject.transform.FindChild("CloneInput").GetComponent<UIInput>().value);
                buttons[6].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = Global.activeLevel.nCloneCount.ToString();
                break;
            case "ToggleWhiteInput":
                Global.activeLevel.nInkAmount[0] = int.Parse(buttons[0].gameObject.transform.FindChild("ToggleWhiteInput").GetComponent<UIInput>().label.text);
                if (Global.activeLevel.nInkAmount[0] == -1)
                    Global.activeLevel.bActiveInk[0] = false;
                break;
            case "ToggleBlueInput":
                Global.activeLevel.nInkAmount[1] = int.Parse(buttons[1].gameObject.transform.FindChild("ToggleBlueInput").GetComponent<UIInput>().label.text);
                if (Global.activeLevel.nInkAmount[1] == -1)
                    Global.activeLevel.bActiveInk[1] = false;
                break;
            case "ToggleRedInput":
                Global.activeLevel.nInkAmount[2] = int.Parse(buttons[2].gameObject.transform.FindChild("ToggleRedInput").GetComponent<UIInput>().label.text);
                if (Global.activeLevel.nInkAmount[2] == -1)
                    Global.activeLevel.bActiveInk[2] = false;
                break;
            case "ToggleYellowInput":
                Global.activeLevel.nInkAmount[3] = int.Parse(buttons[3].gameObject.transform.FindChild("ToggleYellowInput").GetComponent<UIInput>().label.text);
                if (Global.activeLevel.nInkAmount[3] == -1)
                    Global.activeLevel.bActiveInk[3] = false;
                break;
            case "ToggleGreenInput":
                Global.activeLevel.nInkAmount[4] = int.Parse(buttons[4].gameObject.transform.FindChild("ToggleGreenInput").GetComponent<UIInput>().label.text);
                if (Global.activeLevel.nInkAmount[4] == -1)
                    Global.activeLevel.bActiveInk[4] = false;
                break;
            case "ToggleOrangeInput":
                Global.activeLevel.nInkAmount[5] = int.Parse(buttons[5].gameObject.transform.FindChild("ToggleOrangeInput").GetComponent<UIInput>().label.text);
                if (Global.activeLevel.nInkAmount[5] == -1)
                    Global.activeLevel.bActiveInk[5] = false;
                break;
            case "WidthInput":
                {
                    // Width goes through setWidth and is then read back, so the label and the
                    // field show whatever width the level stored.
                    Global.activeLevel.setWidth(int.Parse(pressed.GetComponent<UIInput>().value));
                    buttons[7].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = Global.activeLevel.width.ToString();
                    pressed.GetComponent<UIInput>().value = Global.activeLevel.width.ToString();
                    // x_bound follows the new width, so camera scrolling matches it.
                    x_bound = Global.activeLevel.width - 27;
                }
                break;
            default:
                break;
        }

    }

    public void UpdateInk()
    {
    }

    /// <summary>
    /// Starts a test play only when StarCount is 0, a player exists and a goal trigger exists,
    /// writing the background index into the level first. Otherwise the notice popup opens and is
    /// pushed onto Global.loadedObjects, so PopupDisable can close it.
    /// </summary>
    public void TogglePlay()
    {
        if (StarCount == 0 &&
            Global.activeLevel.PlayerExists() &&
            GameEngine.GoalTrigger != null)
        {
            Global.activeLevel.nTerrain = mapNum;
            Global.nMode = Global.Mode.MapEditor_Play;
            SceneManager.LoadScene("GameScene");
        }
        else
        {
            Popup_Notice.SetActive(true);
            Global.loadedObjects.Add(Popup_Notice);
        }
        // Cleared in both cases, since the static flag would otherwise carry into the next scene.
        if (bErase)
        {
            bErase = false;
        }
    }

    public void Restart_Fresh()
    {
    }

    public void Restart_Dirty()
    {
    }

    /// <summary>
    /// Destroys every map object together with the fox and its fire, clears the object and trigger
    /// lists, and reopens the draw gate.
    /// </summary>
    private void ResetMap()
    {
        foreach (GameObject go in GameEngine.gMapObjects)
        {
            Destroy(go);
        }
        GameEngine.gMapObjects.Clear();
        GameEngine.triggerMap.Clear();
        Destroy(GameEngine.Fox.gameObject);
        Destroy(GameEngine.FoxFire);
        bDraw = true;
    }

    public void TogglePlayer()
    {

    }

    /// <summary>
    /// Opens the exit confirmation and records it as the top overlay, which also stops editing.
    /// </summary>
    public void ExitPopup()
    {
        Popup_Exit.SetActive(true);
        Global.loadedObjects.Add(Popup_Exit);
    }

    // Exit Map Editor
    public void Exit()
    {
        // Returns to Main Screen
        if (bErase)
        {
            bErase = false;
        }
        // Leaving: the overlay list is cleared, the main screen state is set to 1, the level is
        // autosaved and then Main is loaded.
        Global.loadedObjects.Clear();
        Global.mainState = 1;
        AutoSave();
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Saves the level with the second argument true, which is the form the 30-second loop uses. If
    /// no user id is stored yet, one is fetched and written to PlayerPrefs under UserID first.
    /// </summary>
    public void AutoSave()
    {
        if (Global.sUserID == string.Empty)
        {
            Global.sUserID = Data.pData.GetID();
            PlayerPrefs.SetString("UserID", Global.sUserID);
        }

        Level_IO.SaveLevel(Global.activeLevel, true);
    }

    /// <summary>
    /// Autosave loop: waits 30 seconds, saves, and repeats. Unity stops it when this object is
    /// destroyed.
    /// </summary>
    IEnumerator AutoSaving()
    {
        while(true)
        {
            yield return new WaitForSeconds(30);
            AutoSave();
            Debug.Log("Saving!");
        }
    }

    /// <summary>
    /// Manual save: same user id step, then SaveLevel with false as the second argument.
    /// </summary>
    public void Save()
    {
        if (Global.sUserID == string.Empty)
        {
            Global.sUserID = Data.pData.GetID();
            PlayerPrefs.SetString("UserID", Global.sUserID);
        }
        Level_IO.SaveLevel(Global.activeLevel, false);
    }

    /// <summary>
    /// Opens the level list scene after clearing the static eraser flag, and records the current
    /// build index in Global.nPreviousScene.
    /// </summary>
    public void LoadLevels()
    {
        if (bErase)
        {
            bErase = false;
        }

        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene("MapEditorLevel");
    }

    // Terrain Functions
    public void ToggleTerrains()
    {
        bErase = false;
        terrainList.SetActive(true);
        // Opens the terrain list at a fixed local offset, with the eraser off.
        terrainList.transform.localPosition = new Vector3(28, 0, 0);
    }

    /// <summary>
    /// Flips the grid overlay, setting every state sprite on the button to match the new state.
    /// </summary>
    public void GridOnOff(UIButton button)
    {
        if (bGrid)
        {
            GridButton.SetActive(false);
            button.GetComponent<UISprite>().spriteName = "Btn_GridOff";
            button.normalSprite = "Btn_GridOff";
            button.hoverSprite = "Btn_GridOff";
            button.pressedSprite = "Btn_GridOff";
            button.disabledSprite = "Btn_GridOff";
            bGrid = false;
        }
        else
        {
            GridButton.SetActive(true);
            button.GetComponent<UISprite>().spriteName = "Btn_GridOn";
            button.normalSprite = "Btn_GridOn";
            button.hoverSprite = "Btn_GridOn";
            button.pressedSprite = "Btn_GridOn";
            button.disabledSprite = "Btn_GridOn";
            bGrid = true;
        }
    }

    // Popup Close. Determines when player can start editing again
    public void PopupClose()
    {
        // If Erase mode is selected, return back to erasing.
        if (Global.btnname == "ToggleEraser")
        {
            bErase = true;
        }
        else
        {
            bErase = false;
        }
        // Also reopens the draw gate and closes the terrain list.
        bDraw = true;
        terrainList.SetActive(false);
    }

    /// <summary>
    /// Toggles between editing and camera scrolling; from any other mode nothing changes.
    /// </summary>
    public void ToggleCamera()
    {
        switch (Global.nMode)
        {
            case Global.Mode.MapEditor_Edit:
                Global.nMode = Global.Mode.MapEditor_Edit_Camera;
                break;
            case Global.Mode.MapEditor_Edit_Camera:
                Global.nMode = Global.Mode.MapEditor_Edit;
                break;
        }
    }
    public static bool bLongTouch = false;
    /// <summary>
    /// Horizontal camera drag. On press the pointer's world point is stored; while held, the camera
    /// moves by half the pointer's world delta in the opposite direction, clamped to 18..x_bound.
    /// The pointer is re-read after each move, so every frame uses a fresh delta.
    /// </summary>
    void Update_Camera()
    {
        if (Input.touchCount <= 1)
        {
            if(Input.GetMouseButtonDown(0))
            {
                lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                startmove = true;
            }
            else if(Input.GetMouseButtonUp(0))
            {
                startmove = false;
            }

            if (startmove)
            {
                Vector3 currentpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                // Moving opposite to the drag keeps the map under the finger, at half speed:
                // dragging from world x 30 to 26 moves the camera 2 units right.
                Campos = LevelCam.GetComponent<Transform>().position + new Vector3((lastpos.x - currentpos.x) / 2, 0);


                if (Campos.x < 18)
                {
                    Campos.x = 18;
                }
                else if (Campos.x > x_bound)
                {
                    Campos.x = x_bound;
                }
                
                LevelCam.GetComponent<Transform>().position = Campos;
                lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
            }
        }
    }

    bool startmove;
    Vector3 lastpos;
    Vector3 Campos;

    //Call Settings
    public void ToggleSettings()
    {
        // Toggles the settings panel. Closing it with a changed width applies the width and
        // reloads this scene in Edit mode, so the layout is rebuilt at the new size. Opening it
        // first closes the object control panel, the link arrows and the picker.
        if (panels[0].activeInHierarchy)
        {
            if(Global.activeLevel.width != mapsize)
            {
                if (bErase)
                {
                    bErase = false;
                }
                Global.activeLevel.setWidth(mapsize);
                Global.nMode = Global.Mode.MapEditor_Edit;
                SceneManager.LoadScene("MapEditor");
            }
        }
        else
        {
            ToggleObjectControlPanel(-1);
            HideWarpLinks();
            objectSelectPanel.SetActive(false);
        }
        TogglePanels(0);
    }

    public void ChangeMapSize()
    {
        // Widths run from 45 to 135: slider 0.5 gives 45 + 45 = 90 columns and an x_bound of 63.
        mapsize = 45 + (int)(slider_mapsize.value * maxMapSize);
        x_bound = mapsize - 27;
        label_mapsize.text = mapsize.ToString();
    }
    public void ChangeGravity()
    {
        // Adding 0.5 rounds to the nearest step: slider 0.56 gives (int)28.5 = 28, then (28 - 25)
        // * 0.1 = 0.3.
        int val = (int)(slider_gravity.value * (gravityRange * 2) + 0.5f);
        Global.activeLevel.fGravity = (val - gravityRange) * fgravity_incr;
        label_gravity.text = Global.activeLevel.fGravity.ToString();
    }
    public void ChangeResistance()
    {
        // This form truncates instead of rounding: slider 0.5 gives 25 - 25 = 0 drag, and 0.6
        // gives 30 - 25 = 5 steps, which is 0.5 drag.
        Global.activeLevel.fDrag = (((int)(slider_resistance.value * (resistRange * 2)) - resistRange) * fresist_incr);
        label_resistance.text = Global.activeLevel.fDrag.ToString();
    }
    public void ChangeClones()
    {
        // Truncates: slider 0.5 gives (int)4.5 = 4 clones.
        Global.activeLevel.nCloneCount = (int)(slider_clones.value * maxClones);
        label_clones.text = Global.activeLevel.nCloneCount.ToString();
    }

    /// <summary>
    /// The ink index is the third '_' part of the slider's name, so A_B_2 gives ink 2. The amount
    /// is slider value times 9, truncated, so 0.5 gives 4.
    /// </summary>
    public void ChangeInkCount(GameObject ink)
    {
        string[] btnName = ink.name.Split('_');
        int inkType = int.Parse(btnName[2]);
        Global.activeLevel.nInkAmount[inkType] = (int)(inksliders[inkType].value * 9);
        inklabels[inkType].text = Global.activeLevel.nInkAmount[inkType].ToString();
    }

    /// <summary>
    /// Steps the ink down by one, not below 0. Only the label is updated; the slider keeps its
    /// position.
    /// </summary>
    public void ChangeInkCount_Minus(GameObject ink)
    {
        string[] btnName = ink.name.Split('_');
        int inkType = int.Parse(btnName[2]);
        if (Global.activeLevel.nInkAmount[inkType] > 0)
        {
            Global.activeLevel.nInkAmount[inkType]--;
            inklabels[inkType].text = Global.activeLevel.nInkAmount[inkType].ToString();
        }
    }

    public void ChangeInkCount_Plus(GameObject ink)
    {
        string[] btnName = ink.name.Split('_');
        int inkType = int.Parse(btnName[2]);
        // Steps up by one, not above 9, the same ceiling the slider maps to.
        if (Global.activeLevel.nInkAmount[inkType] < 9)
        {
            Global.activeLevel.nInkAmount[inkType]++;
            inklabels[inkType].text = Global.activeLevel.nInkAmount[inkType].ToString();
        }
    }

    //Object Editor

    public void ToggleObjectMove()
    {
        // Toggles move mode. On, it sets tool -4, shows the move hint and uses the selected button
        // image. Off, it returns to the select tool, re-enables the anchor buttons if nothing else
        // holds them, and restores the button image.
        if(bObjectMove)
        {
            bObjectMove = false;
            Global.btnSelected = -1;
            moveObject = null;
            ActiveButtons();
            objectControlButtons[5].GetComponent<UISprite>().spriteName = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().normalSprite = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().disabledSprite = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().hoverSprite = "Btn_MoveObj";
            objectControlButtons[5].GetComponent<UIButton>().pressedSprite = "Btn_MoveObj";
        }
        else
        {
            bObjectMove = true;
            Global.btnSelected = -4;
            moveObject = selectedObject;
            Object_Director.SetActive(true);
            Object_Director_Descript.text = Global.Strings[19][60];
            objectControlButtons[5].GetComponent<UISprite>().spriteName = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().normalSprite = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().disabledSprite = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().hoverSprite = "Btn_MoveObj_Selected";
            objectControlButtons[5].GetComponent<UIButton>().pressedSprite = "Btn_MoveObj_Selected";
        }

    }

    /// <summary>
    /// Toggles star linking for a light orb. On, it sets tool -3, shows the hint and raises the
    /// linkable stars. Off, it returns to the select tool, lowers them and restores the button.
    /// </summary>
    public void SetStarType()
    {
        if(bLinkMode)
        {
            Global.btnSelected = -1;
            bLinkMode = false;
            HideLinkableObject();
            objectControlButtons[4].GetComponent<UISprite>().spriteName = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().normalSprite = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().disabledSprite = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().hoverSprite = "Btn_ChangeStar";
            objectControlButtons[4].GetComponent<UIButton>().pressedSprite = "Btn_ChangeStar";
        }
        else
        {
            Object_Director.SetActive(true);
            Object_Director_Descript.text = Global.Strings[19][66];
            // -3 routes taps to HandleObjectLink, where CheckLinkable accepts stars while a light
            // orb is selected.
            Global.btnSelected = -3;
            bLinkMode = true;
            ShowLinkableObject();
            objectControlButtons[4].GetComponent<UISprite>().spriteName = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().normalSprite = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().disabledSprite = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().hoverSprite = "Btn_ChangeStar_Selected";
            objectControlButtons[4].GetComponent<UIButton>().pressedSprite = "Btn_ChangeStar_Selected";
        }
    }

    /// <summary>
    /// Swaps a star between type 3 and type 69. For 69, the parent object is the one replaced when
    /// there is one. Any other type returns without change.
    /// </summary>
    public void SwapStars(GameObject passedObj, int type)
    {
        GameObject go = passedObj;
        int swapType;
        // 3 == Star, 69 == BlueStar
        if(type == 3)
        {
            swapType = 69;
        }
        else if(type == 69)
        {
            swapType = 3;
            if (passedObj.transform.parent != null)
                go = passedObj.transform.parent.gameObject;
        }
        else
        {
            return;
        }
        replaceObject(go, swapType);
    }

    /// <summary>
    /// Toggles object linking. On, it picks tool -2 for warps and PreLinkObject for other sources,
    /// records the source, draws its arrows, raises linkable objects and sets the hint. Off, it
    /// returns to the select tool and removes arrows and raise.
    /// </summary>
    public void SetWarpLink()
    {
        if (bLinkMode)
        {
            Global.btnSelected = -1;
            bLinkMode = false;
            HideWarpLinks();
            objectControlButtons[2].GetComponent<UISprite>().spriteName = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().normalSprite = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_ObjectLink";
            objectControlButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_ObjectLink";
        }
        else
        {
            if (selectedObjectType == (int)GameEngine.Objects.Warp_Orange ||
                selectedObjectType == (int)GameEngine.Objects.Warp_Blue)
            {
                Global.btnSelected = -2;
            }
            else
            {
                Global.btnSelected = (int)GameEngine.Objects.PreLinkObject;
            }
            bLinkMode = true;
            // Kept so the source itself is not raised together with its targets.
            OriginLinkPortal = selectedObject;
            ShowWarpLinks_Type(selectedObject.transform.position, selectedObjectType);
            SetLinkText();
            objectControlButtons[2].GetComponent<UISprite>().spriteName = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().normalSprite = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_ObjectLink_Selected";
            objectControlButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_ObjectLink_Selected";
        }
    }

    /// <summary>
    /// Shows the link hint for the source type. Other types leave the text as it was.
    /// </summary>
    void SetLinkText()
    {
        Object_Director.SetActive(true);
        switch (selectedObjectType)
        {
            case (int)GameEngine.Objects.Warp_Blue:
            case (int)GameEngine.Objects.Warp_Orange:
                Object_Director_Descript.text = Global.Strings[19][63];
                break;
            case (int)GameEngine.Objects.Orb_Blue:
            case (int)GameEngine.Objects.Orb_Green:
                Object_Director_Descript.text = Global.Strings[19][64];
                break;
            case (int)GameEngine.Objects.Magic_Stone:
                Object_Director_Descript.text = Global.Strings[19][67];
                break;
        }
    }

    /// <summary>
    /// Raises every linkable object except the source by 25 sorting-order steps, the same offset
    /// the highlight methods use. It runs once per show, until HideLinkableObject.
    /// </summary>
    void ShowLinkableObject()
    {
        if(!bShowLinkable)
        {
            foreach (GameObject go in GameEngine.gMapObjects)
            {
                if (go != OriginLinkPortal)
                {
                    if (CheckLinkable(go.GetComponent<Destroy>().objectType))
                    {
                        SpriteRenderer[] sprite = go.GetComponentsInChildren<SpriteRenderer>();
                        foreach (SpriteRenderer sr in sprite)
                        {
                            sr.sortingOrder += 25;
                        }
                        ParticleSystemRenderer[] particles = go.GetComponentsInChildren<ParticleSystemRenderer>();
                        foreach (ParticleSystemRenderer pr in particles)
                        {
                            pr.sortingOrder += 25;
                        }
                    }
                }
            }
            bShowLinkable = true;
        }
    }

    /// <summary>
    /// Lowers the same objects by 25. CheckLinkable and OriginLinkPortal must pick the same set as
    /// at show time, so selectedObjectType and OriginLinkPortal should not change while the raise
    /// is active.
    /// </summary>
    void HideLinkableObject()
    {
        if (bShowLinkable)
        {
            foreach (GameObject go in GameEngine.gMapObjects)
            {
                if (go != OriginLinkPortal)
                {
                    if (CheckLinkable(go.GetComponent<Destroy>().objectType))
                    {
                        SpriteRenderer[] sprite = go.GetComponentsInChildren<SpriteRenderer>();
                        foreach (SpriteRenderer sr in sprite)
                        {
                            sr.sortingOrder -= 25;
                        }
                        ParticleSystemRenderer[] particles = go.GetComponentsInChildren<ParticleSystemRenderer>();
                        foreach (ParticleSystemRenderer pr in particles)
                        {
                            pr.sortingOrder -= 25;
                        }
                    }
                }
            }
            bShowLinkable = false;
            // The anchor buttons come back only when link mode has ended.
            if (!bLinkMode)
                ActiveButtons();
        }
    }

    /// <summary>
    /// True while link mode is on. RemoveObject then skips its star count step, SetObjectHistory
    /// skips recording, and ActiveButtons keeps the anchor buttons off.
    /// </summary>
    public bool bLinkMode;

    /// <summary>
    /// Sets the outgoing link of the warp in selectedWarp to the warp at position. The old link is
    /// removed first, and a new one is added unless the target is the warp itself or the warp it
    /// was already linked to, so tapping the current target again unlinks it.
    /// </summary>
    public void EndWarpLink(Vector3 position, int type)
    {

        int y = -(int)position.y + 2;
        int x = (int)(position.x + 4);

        MapObject end_warp = Global.activeLevel.FindObject_type(x, y, type);
        MapObject start_warp = Global.activeLevel.FindObject_id(selectedWarp[0], selectedWarp[1], selectedWarp[2]);

        // RemoveWarpLink hands back the id the source was linked to, which is compared with the
        // new target.
        int oldLink = Global.activeLevel.RemoveWarpLink(start_warp.id);

        if (start_warp.id != end_warp.id &&
            end_warp.id != oldLink)
        {
            Global.activeLevel.AddWarpLink(start_warp.id, selectedWarp[0], selectedWarp[1], end_warp.id, x, y);
            Debug.Log("Linked Warp holes - " + start_warp.id + "(" + type + "), " + end_warp.id + "(" + type + ")");
        }
        else
        {
            Debug.Log("Selected Self");
        }

        ShowWarpLinks_Selected();
    }

    public void ShowWarpLinks_Selected()
    {
        HideWarpLinks();
        MapObject mo = Global.activeLevel.FindObject_id(selectedWarp[0], selectedWarp[1], selectedWarp[2]);
        ShowWarpLinks(mo);
    }

    /// <summary>
    /// Converts a world position to its cell, looks up the record there and stores it as
    /// selectedWarp before drawing. A record has to exist at that cell and type.
    /// </summary>
    public void ShowWarpLinks_Type(Vector3 position, int type)
    {
        HideWarpLinks();
        int y = -(int)position.y + 2;
        int x = (int)(position.x + 4);
        MapObject mo = Global.activeLevel.FindObject_type(x, y, type);
        selectedWarp = new int[] { x, y, mo.id };
        ShowWarpLinks(mo);
    }

    /// <summary>
    /// Draws one arrow per link of mo, after raising linkable objects. Warps use GetAllWarpLinks,
    /// whose entries hold the start cell at indices 1 and 2 and the end cell at 4 and 5; other
    /// sources draw from selectedWarp's cell to each entry of mo.linkedObjects. When an arrow in
    /// the opposite direction already exists, both are moved half a unit apart.
    /// </summary>
    public void ShowWarpLinks(MapObject mo)
    {
        ShowLinkableObject();
        if(mo.type == (int)GameEngine.Objects.Warp_Blue || mo.type == (int)GameEngine.Objects.Warp_Orange)
        {
            List<int[]> s_e_link = Global.activeLevel.GetAllWarpLinks(mo.id);
            foreach (int[] link in s_e_link)
            {
                // Grid cells are turned back into world points with x - 4 and -(y - 2).
                Vector3[] pos = { new Vector3(link[1] - 4, -(link[2] - 2)), new Vector3(link[4] - 4, -(link[5] - 2)) };

                Transform arrow = Instantiate(linkArrow, new Vector3(pos[0].x, pos[0].y), Quaternion.identity);
                LineRenderer lr = arrow.GetComponent<LineRenderer>();
                if (linkArrows.Count > 0)
                {
                    for (int i = 0; i < linkArrows.Count; i++)
                    {
                        if (linkArrows[i].GetComponent<LineRenderer>().GetPosition(0) == pos[1] &&
                            linkArrows[i].GetComponent<LineRenderer>().GetPosition(1) == pos[0])
                        {
                            // For a horizontal pair, dy is 0, so the angle is 0: the new arrow
                            // moves 0.5 down and the existing one 0.5 up. For a vertical pair, dy
                            // / 0 is infinite in float arithmetic, atan gives plus or minus pi/2,
                            // and the shift becomes 0.5 sideways.
                            float x_pos = pos[0].x - pos[1].x;
                            float y_pos = pos[0].y - pos[1].y;
                            float angle = Mathf.Atan(y_pos / x_pos);
                            float x_result = (Mathf.Sin(angle) / 2.0f);
                            float y_result = (Mathf.Cos(angle) / 2.0f);

                            LineRenderer tempLr = linkArrows[i].GetComponent<LineRenderer>();
                            pos[0] = new Vector3(pos[0].x + x_result, pos[0].y - y_result);
                            pos[1] = new Vector3(pos[1].x + x_result, pos[1].y - y_result);
                            tempLr.SetPosition(0, new Vector3(tempLr.GetPosition(0).x - x_result, tempLr.GetPosition(0).y + y_result));
                            tempLr.SetPosition(1, new Vector3(tempLr.GetPosition(1).x - x_result, tempLr.GetPosition(1).y + y_result));
                        }
                    }
                }
                // Arrows are drawn at sorting order 50, above objects raised by 25. numPositions
                // sets the two line points in this LineRenderer API.
                lr.sortingOrder = 50;
                lr.numPositions = 2;
                lr.SetPositions(pos);
                linkArrows.Add(arrow);
            }
        }
        else
        {
            foreach (Link link in mo.linkedObjects)
            {
                Vector3[] pos = { new Vector3(selectedWarp[0] - 4, -(selectedWarp[1] - 2)), new Vector3(link.x - 4, -(link.y - 2)) };

                Transform arrow = Instantiate(linkArrow, new Vector3(pos[0].x, pos[0].y), Quaternion.identity);
                LineRenderer lr = arrow.GetComponent<LineRenderer>();
                if (linkArrows.Count > 0)
                {
                    for (int i = 0; i < linkArrows.Count; i++)
                    {
                        if (linkArrows[i].GetComponent<LineRenderer>().GetPosition(0) == pos[1] &&
                            linkArrows[i].GetComponent<LineRenderer>().GetPosition(1) == pos[0])
                        {
                            LineRenderer tempLr = linkArrows[i].GetComponent<LineRenderer>();
                            float x_pos = pos[0].x - pos[1].x;
                            float y_pos = pos[0].y - pos[1].y;
                            float angle = Mathf.Atan(y_pos / x_pos);
                            float x_result = (Mathf.Sin(angle) / 2.0f);
                            float y_result = (Mathf.Cos(angle) / 2.0f);

                            pos[0] = new Vector3(pos[0].x + x_result, pos[0].y - y_result);
                            pos[1] = new Vector3(pos[1].x + x_result, pos[1].y - y_result);
                            tempLr.SetPosition(0, new Vector3(tempLr.GetPosition(0).x - x_result, tempLr.GetPosition(0).y + y_result));
                            tempLr.SetPosition(1, new Vector3(tempLr.GetPosition(1).x - x_result, tempLr.GetPosition(1).y + y_result));
                        }
                    }
                }
                lr.sortingOrder = 50;
                lr.numPositions = 2;
                lr.SetPositions(pos);
                linkArrows.Add(arrow);
            }
        }
    }

    /// <summary>
    /// Destroys all arrows, unhighlights the picker's chosen candidate, and lowers the linkable
    /// objects.
    /// </summary>
    public void HideWarpLinks()
    {
        foreach (Transform go in linkArrows)
        {
            Destroy(go.gameObject);
        }
        linkArrows.Clear();
        if(EventObject != null)
        {
            NoneHighLightObject(EventObject, EventObjectType);
        }
        HideLinkableObject();
    }

    /// <summary>
    /// Switches to the select tool, with the eraser off and no history slot marked.
    /// </summary>
    public void ToggleSelectMode()
    {
        bErase = false;
        Global.btnSelected = -1;
        HistoryUnselect();
    }

    /// <summary>
    /// Shows the Highlight_Black object and raises obj by 25, unless a raise is already pending.
    /// bHighlighted is shared with the stack highlight, so only one raise can be pending at a time.
    /// For the fox, the raise also covers its MeshRenderer, which has to exist.
    /// </summary>
    public void HighLightObject(GameObject obj, int type)
    {
        Highlight_Black.SetActive(true);
        if (!bHighlighted)
        {
            if (type == (int)GameEngine.Objects.Fox)
            {
                SpriteRenderer[] sprite = obj.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sr in sprite)
                {
                    sr.sortingOrder += 25;
                }
                ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer pr in particles)
                {
                    pr.sortingOrder += 25;
                }
                MeshRenderer mr = obj.GetComponentInChildren<MeshRenderer>();
                mr.sortingOrder += 25;
            }
            else
            {
                SpriteRenderer[] sprite = obj.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sr in sprite)
                {
                    sr.sortingOrder += 25;
                }
                ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer pr in particles)
                {
                    pr.sortingOrder += 25;
                }
            }
        }
        bHighlighted = true;
    }

    /// <summary>
    /// Hides Highlight_Black unless obj is the picker's current choice, then lowers obj by 25 if a
    /// raise is pending. The lowering goes to whatever obj is passed in, so it has to be the object
    /// that was raised.
    /// </summary>
    public void NoneHighLightObject(GameObject obj, int type)
    {
        if (obj != EventObject)
        {
            Highlight_Black.SetActive(false);
        }
        if (bHighlighted)
        {
            if (type == (int)GameEngine.Objects.Fox)
            {
                MeshRenderer mr = obj.GetComponentInChildren<MeshRenderer>();
                mr.sortingOrder -= 25;
            }
            SpriteRenderer[] sprite = obj.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in sprite)
            {
                sr.sortingOrder -= 25;
            }
            ParticleSystemRenderer[] particles = obj.GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (ParticleSystemRenderer pr in particles)
            {
                pr.sortingOrder -= 25;
            }
        }
        bHighlighted = false;
        Debug.Log("Highlight Off");
    }

    /// <summary>
    /// Raises every picker candidate in LayerdObjects by 25 and shows Highlight_Black, under the
    /// same single-raise rule as HighLightObject.
    /// </summary>
    public void HighLightLayerdObject()
    {
        Highlight_Black.SetActive(true);
        if (!bHighlighted)
        {
            for (int i = 0; i < LayerdObjects.Count; i++)
            {
                SpriteRenderer[] sprite = LayerdObjects[i].GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sr in sprite)
                {
                    sr.sortingOrder += 25;
                }
                ParticleSystemRenderer[] particles = LayerdObjects[i].GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer pr in particles)
                {
                    pr.sortingOrder += 25;
                }
            }
        }
        bHighlighted = true;
    }

    /// <summary>
    /// Lowers every candidate by 25 if a raise is pending. The list has to still hold the raised
    /// objects, which is why callers run this before clearing it.
    /// </summary>
    public void NoneHighLightLayerdObject()
    {
        Highlight_Black.SetActive(false);
        if (bHighlighted)
        {
            for (int i = 0; i < LayerdObjects.Count; i++)
            {
                SpriteRenderer[] sprite = LayerdObjects[i].GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sr in sprite)
                {
                    sr.sortingOrder -= 25;
                }
                ParticleSystemRenderer[] particles = LayerdObjects[i].GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer pr in particles)
                {
                    pr.sortingOrder -= 25;
                }
            }
        }
        bHighlighted = false;
    }

    /// <summary>
    /// Candidates of the current link picker, raised and lowered together.
    /// </summary>
    public List<GameObject> LayerdObjects = new List<GameObject>();
    bool bHighlighted;

    /// <summary>
    /// Buttons dimmed and disabled while link mode, move mode or the picker is active.
    /// </summary>
    public UIButton[] AnchorButtons;

    /// <summary>
    /// During link or move mode, dims and disables every anchor button except the pressed one;
    /// outside those modes it does nothing.
    /// </summary>
    public void InActiveButtons(UIButton button)
    {
        if (bLinkMode || bObjectMove)
        {
            for (int i = 0; i < AnchorButtons.Length; i++)
            {
                AnchorButtons[i].GetComponent<UISprite>().alpha = 0.5f;
                AnchorButtons[i].enabled = false;
            }
            button.GetComponent<UISprite>().alpha = 1;
            button.enabled = true;
        }
    }

    /// <summary>
    /// Hides the director text, then re-enables the anchor buttons only when no link mode, move
    /// mode or linkable raise is active.
    /// </summary>
    public void ActiveButtons()
    {
        if(Object_Director.activeInHierarchy)
            Object_Director.SetActive(false);
        if (!(bShowLinkable || bObjectMove || bLinkMode))
        {
            for (int i = 0; i < AnchorButtons.Length; i++)
            {
                AnchorButtons[i].GetComponent<UISprite>().alpha = 1;
                AnchorButtons[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Records the tool named in Global.btnname in the recent-tools slots, in object mode only when
    /// no move, link or rotation is running and the name is not already present. The oldest slot is
    /// recycled to the end, cleared and refilled, and all slots are renumbered.
    /// </summary>
    public void SetObjectHistory()
    {
        if(bObjectMode && !bObjectMove && !bLinkMode && !bRotate)
        {
            if (CheckHistory())
            {
                // Add and then RemoveAt(0) rotates the list: slots [s0, s1, s2] become [s1, s2,
                // s0], and s0 is the one refilled.
                History.Add(History[0]);
                History.RemoveAt(0);
                HistorySlot another = History[History.Count - 1].GetComponent<HistorySlot>();
                another.objName = null;
                another.SettingHistory();

                // Names become HistorySlot_0, HistorySlot_1 and so on, following the new order.
                for (int i = 0; i < History.Count; i++)
                {
                    History[i].name = "HistorySlot_" + i;
                }
                History[0].transform.parent.GetComponent<UIGrid>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Clears the static selected flag and every slot's marker.
    /// </summary>
    public void HistoryUnselect()
    {
        HistorySlot.bSelectedHistory = false;
        for(int i = 0;i < History.Count; i++)
        {
            History[i].GetComponent<HistorySlot>().Selected.SetActive(false);
        }
    }

    /// <summary>
    /// False when btnname already sits in a slot, so each tool appears at most once.
    /// </summary>
    private bool CheckHistory()
    {
        for(int i = 0;i < History.Count; i++)
        {
            if(Global.btnname == History[i].GetComponent<HistorySlot>().objName)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Opens the new-map confirmation and records it as the top overlay.
    /// </summary>
    public void NewMapPopup()
    {
        Popup_NewMap.SetActive(true);
        Global.loadedObjects.Add(Popup_NewMap);
    }

    /// <summary>
    /// Closes and pops the top overlay, and unpauses. At least one entry is needed; with an empty
    /// list the index is -1 and the call throws.
    /// </summary>
    public void PopupDisable()
    {
        bPause = false;
        Global.loadedObjects[Global.loadedObjects.Count - 1].SetActive(false);
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
    }

    /// <summary>
    /// Flips music, mirrors the state on the button, and saves it as True or False text in
    /// PlayerPrefs. BGMPlayer is told, then BackgroundLowMode when Global.bResolutionMode is 2,
    /// otherwise BackgroundEffects.
    /// </summary>
    public void BGMOnOff(UIButton button)
    {

        if (Global.isBGM)
        {
            Global.isBGM = false;
            button.GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
            button.normalSprite = "Btn_BGM_Off";
            button.hoverSprite = "Btn_BGM_Off";
            button.pressedSprite = "Btn_BGM_Off";
            button.disabledSprite = "Btn_BGM_Off";
        }
        else
        {
            Global.isBGM = true;
            button.GetComponent<UISprite>().spriteName = "Btn_BGM_On";
            button.normalSprite = "Btn_BGM_On";
            button.hoverSprite = "Btn_BGM_On";
            button.pressedSprite = "Btn_BGM_On";
            button.disabledSprite = "Btn_BGM_On";
        }
        PlayerPrefs.SetString("BGM", Global.isBGM.ToString());
        BGMPlayer.BGMStatus();
        if (Global.bResolutionMode == 2)
        {
            BackgroundLowMode.BGMStatus();
        }
        else
        {
            BackgroundEffects.BGMStatus();
        }

    }

    /// <summary>
    /// Flips sound effects, mirrors the state on the button and saves it. ToggleEditObject_temp
    /// checks the flag before playing its click.
    /// </summary>
    public void SFXOnOff(UIButton button)
    {
        if (Global.isSFX)
        {
            Global.isSFX = false;
            button.GetComponent<UISprite>().spriteName = "Btn_SoundOff";
            button.normalSprite = "Btn_SoundOff";
            button.hoverSprite = "Btn_SoundOff";
            button.pressedSprite = "Btn_SoundOff";
            button.disabledSprite = "Btn_SoundOff";
        }
        else
        {
            Global.isSFX = true;
            button.GetComponent<UISprite>().spriteName = "Btn_SoundOn";
            button.normalSprite = "Btn_SoundOn";
            button.hoverSprite = "Btn_SoundOn";
            button.pressedSprite = "Btn_SoundOn";
            button.disabledSprite = "Btn_SoundOn";
        }
        PlayerPrefs.SetString("SFX", Global.isSFX.ToString());
    }

    /// <summary>
    /// Fades the tutorial in from 0 to 1 over 0.2 seconds, restarting the tween from the beginning,
    /// enables its close button, and records it as an overlay, which stops editing while it is
    /// open.
    /// </summary>
    public void OpenObjectTutorial()
    {
        ObjectTutorial.GetComponent<ObjectTutorial>().btn_Close.enabled = true;
        ObjectTutorial.GetComponent<TweenAlpha>().from = 0;
        ObjectTutorial.GetComponent<TweenAlpha>().to = 1;
        ObjectTutorial.GetComponent<TweenAlpha>().duration = 0.2f;
        ObjectTutorial.GetComponent<TweenAlpha>().ResetToBeginning();
        ObjectTutorial.GetComponent<TweenAlpha>().enabled = true;
        Global.loadedObjects.Add(ObjectTutorial);
        ObjectTutorial.SetActive(true);
    }

    /// <summary>
    /// Opens a fixed external video address with Application.OpenURL.
    /// </summary>
    public void OpenYoutubeTutorial()
    {
        Application.OpenURL("https://youtu.be/cDeqrnWcKGg");
    }

}
