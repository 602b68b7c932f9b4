/*
 * Loads audio clips into a single static list through Unity's Resources API, in one of two ways.
 * Init reads a table of resource names, and LoadSound then adds the clip named at a given index.
 * IterativeAudioLoad is a coroutine that adds one clip per call from a fixed table of paths.
 * Callers look clips up by list position, so a position only matches its number when the loads run
 * once each, in ascending order, starting from an empty list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager
{
    public enum AudioList { GomSound = 25 }
    /// <summary>
    /// LOGO's value 66 is the position where IterativeAudioLoad's case 66 puts the LogoSound clip,
    /// provided the loads run in order.
    /// </summary>
    public enum SHList { LOGO = 66 }

    static public string[] audioName;
    /// <summary>
    /// Set by Init to 68, which is the number of cases (0 to 67) in IterativeAudioLoad; it does not
    /// depend on how many names the CSV holds.
    /// </summary>
    static public int total;

    /// <summary>
    /// Shared by every caller; LoadSound and IterativeAudioLoad only ever append to it, so a clip's
    /// position depends on call order.
    /// </summary>
    public static List<AudioClip> audioResource = new List<AudioClip>();

    public SoundManager() { }

    public static void Init()
    {
        // Must run before LoadSound, which indexes audioName; until then the array is null.
        audioName = Assets.Scripts.StringReader.LoadCSV("Text/AudioStrings");
        // Fixed to the number of cases in IterativeAudioLoad, not to audioName.Length.
        total = 68;
    }

    /// <summary>
    /// Appends the clip whose resource path is audioName[index], so index must lie within the CSV
    /// row range.
    /// </summary>
    public static void LoadSound(int index)
    {
        if (audioName[index].Equals(null))
            Debug.Log("Name Empty");
        else
            Debug.Log("Loading audio resource - " + audioName[index].ToString());
        // The clip is appended, not stored at index; it lands at position index only if indices 0
        // to index-1 were loaded first.
        audioResource.Add(Resources.Load<AudioClip>(audioName[index].ToString()));

        // Reading audioResource[index] assumes the list position equals the name index, for
        // example after 59 earlier in-order loads.
        if (index == 59)
            Debug.Log("audio name - " + audioResource[index].name);

    }
   
    /// <summary>
    /// Coroutine that adds exactly one clip per call for count 0 to 67 and nothing for any other
    /// count, then yields once. Calling it for count 0, 1, 2 and so on in turn makes each list
    /// position equal its case number.
    /// </summary>
    public static IEnumerator IterativeAudioLoad(int count)
    {
        switch (count)
        {
            // Position 0 holds the main theme BGM.
            case 0: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/StellarFoxMainThemeFull")); break;
            // Cases 1 to 10 hold the ambience loops, chapter by chapter.
            case 1: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter1_Day_Ambience")); break;
            case 2: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter1_Day_Rainy_Ambience")); break;
            case 3: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter1_Night_Ambience")); break;
            case 4: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter2_Day_Ambience")); break;
            case 5: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter2_Night_Ambience")); break;
            case 6: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter3_Day_Ambience")); break;
            case 7: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter3_Night_Ambience")); break;
            case 8: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter4_Ambience")); break;
            case 9: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter4_Ambience_Whale")); break;
            case 10: audioResource.Add(Resources.Load<AudioClip>("Audio/Ambience/Chapter5_Ambience")); break;
            // Cases 11 to 60 hold sound effects, in mostly alphabetical path order; 60 is out of
            // that order.
            case 11: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Bird_Fly_Less")); break;
            case 12: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Bird_Fly_More")); break;
            case 13: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Blackstar")); break;
            case 14: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/BlueOrb")); break;
            case 15: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/BreakableBrick_1")); break;
            case 16: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/BreakableBrick_2")); break;
            case 17: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Button_Back")); break;
            case 18: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Button_Default")); break;
            // This path sits in the SFX folder even though its name reads like ambience.
            case 19: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Chapter5_Ambience_WaterJet")); break;
            case 20: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Choice_Ink")); break;
            case 21: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Cleared")); break;
            case 22: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Clone_Dead")); break;
            case 23: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Create_Clone")); break;
            case 24: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Dead")); break;
            case 25: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Delete_Line")); break;
            case 26: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Draw_Line")); break;
            case 27: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Enter_Stage")); break;
            case 28: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Failed")); break;
            case 29: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/FoxInWaterjetHorizontal")); break;
            case 30: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/FoxInWaterjetVertical")); break;
            case 31: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Get_Star1")); break;
            case 32: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Get_Star2")); break;
            case 33: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Get_Star3")); break;
            case 34: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/GoalSound")); break;
            case 35: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Goal_Open")); break;
            case 36: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/GravityBallSound")); break;
            case 37: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/GreenOrb")); break;
            case 38: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/InGame_Get_Star1")); break;
            case 39: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/InGame_Get_Star2")); break;
            case 40: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/InGame_Get_Star3")); break;
            case 41: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Item_Gravity_Changer")); break;
            case 42: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Item_Magnet")); break;
            case 43: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Item_Shield")); break;
            case 44: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Key")); break;
            case 45: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Negative")); break;
            case 46: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Popup_Close")); break;
            case 47: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Positive")); break;
            case 48: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/RedStarSound")); break;
            case 49: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/RubberStick")); break;
            case 50: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/RubberStickSwitch")); break;
            case 51: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/SpikeSound")); break;
            case 52: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/SpringBallSound")); break;
            case 53: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/StarChanger")); break;
            case 54: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Start_Simulation")); break;
            case 55: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Surface_High")); break;
            case 56: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Surface_Low")); break;
            case 57: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Tutorial_Popup")); break;
            case 58: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Use_LevelSolution")); break;
            case 59: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/WormHole")); break;
            // Appended at 60, after the alphabetical SFX run.
            case 60: audioResource.Add(Resources.Load<AudioClip>("Audio/SFX/Popup_GoodsGet")); break;
            // Cases 61 to 65 hold the per-chapter BGM, so chapter n is at 60 + n (for example,
            // chapter 3 is at 63).
            case 61: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/Chapter1_BGM")); break;
            case 62: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/Chapter2_BGM")); break;
            case 63: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/Chapter3_BGM")); break;
            case 64: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/Chapter4_BGM")); break;
            case 65: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/Chapter5_BGM")); break;
            // Position 66 matches SHList.LOGO.
            case 66: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/LogoSound")); break;
            // The last case, 67, is total - 1.
            case 67: audioResource.Add(Resources.Load<AudioClip>("Audio/BGM/Lobby_BGM")); break;
        }
        // A single yield; the load above is synchronous, so the clip is already in the list when
        // the caller resumes.
        yield return true;
    }
}
