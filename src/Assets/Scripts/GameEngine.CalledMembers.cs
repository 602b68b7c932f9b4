/*
 * Declares the numeric codes for map object types, plus a group of GameEngine fields and small
 * entry points that other code reaches. These cover the restart animator and resource loader, the
 * barrier and camera flags, the hint button sprite, the screen-switch objects and the review
 * button pair. It also holds three object pools and a gear-sound flag, all static so every
 * GameEngine shares them. ShowReview works only on the static review fields, so both must be
 * assigned before it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameEngine : MonoBehaviour
{
	// Map object types (Level_EX MapObject.type, the cases of PlaceObject)
	public enum Objects
	{
		/// <summary>
		/// The codes are not contiguous: 4, 6 to 8, 16 to 19 and others have no name. A stored type
		/// number must be cast and compared, not used as an index into a dense array.
		/// </summary>
		Fox = 0,
		Ground = 1,
		Goal_Flag = 2,
		Star = 3,
		Spike = 5,
		AngleBlock_Right = 9,
		AngleBlock_Left = 10,
		AngleBlock_DownRight = 11,
		AngleBlock_DownLeft = 12,
		Marimo = 13,
		Warp_Orange = 14,
		Warp_Blue = 15,
		AirSpike = 20,
		PreLinkObject = 21,
		Black_hole = 22,
		Grass_1 = 23,
		Grass_2 = 24,
		Grass_3 = 25,
		Bush_1 = 26,
		Bush_2 = 27,
		Flower_1 = 28,
		Flower_2 = 29,
		Mushroom = 30,
		Rock_1 = 31,
		Rock_2 = 32,
		Vine_1 = 33,
		Vine_2 = 34,
		Vine_3 = 35,
		Branch_1 = 36,
		Branch_1_Right = 37,
		Branch_2 = 38,
		Branch_2_Right = 39,
		CliffRock = 40,
		StarKey = 41,
		AngleGrass_1 = 42,
		/// <summary>
		/// The AngleGrass and AngleFlower entries step by two (42, 44, 46, 48), so the odd values
		/// between them are unnamed.
		/// </summary>
		AngleGrass_2 = 44,
		AngleGrass_3 = 46,
		AngleFlower_1 = 48,
		CliffRock_1 = 50,
		CliffGrass_Left = 51,
		CliffGrass_Right = 52,
		Bird_1 = 53,
		Bird_2 = 54,
		Magnet = 55,
		Shield = 56,
		GravityBall = 57,
		Orb_Blue = 62,
		Orb_Green = 67,
		SuperchargedStar = 68,
		White_Pillar = 70,
		Yellow_Pillar = 74,
		Magic_Stone = 78,
		BrickCracked = 79,
		BrickCracked2 = 80,
		LightOrb = 81,
		CeilingGrass_1 = 82,
		CeilingGrass_2 = 83,
		CeilingSeaWeed = 84,
		CliffRock_2 = 85,
		Coral_1 = 86,
		Coral_2 = 87,
		Coral_3 = 88,
		Coral_4 = 89,
		Coral_5 = 90,
		Coral_6 = 91,
		Coral_7 = 92,
		LightFlower_1 = 93,
		LightFlower_2 = 94,
		LightFlower_3 = 95,
		Rock_3 = 96,
		Rock_4 = 97,
		Rock_5 = 98,
		Root_1 = 99,
		Root_2 = 100,
		Root_Grass_1 = 101,
		Sea_Rock_1 = 102,
		Sea_Rock_2 = 103,
		Sea_Rock_3 = 104,
		Sea_Rock_4 = 105,
		SeaWeed_1 = 106,
		SeaWeed_2 = 107,
		SeaWeed_3 = 108,
		SeaWeed_4 = 109,
		SeaWeed_5 = 110,
		SeaWeed_6 = 111,
		Shattered_Rock_1 = 112,
		Shattered_Rock_2 = 113,
		Shattered_Rock_3 = 114,
		Shattered_Rock_4 = 115,
		ShellFish_1 = 116,
		ShellFish_2 = 117,
		Star_Rock = 118,
		Four_Unround_Right = 119,
		Four_Unround_Left = 120,
		Four_Unround_Right_Up = 121,
		Four_Unround_Left_Up = 122,
		Four_Unround_Right_In = 123,
		Four_Unround_Left_In = 124,
		Four_Unround_Right_Up_In = 125,
		Four_Unround_Left_Up_In = 126,
		Water_Jet_Up_Right = 129
	}

	// Restart
	public Animator anim;
	public ResourceLoad resourceLoad;
	private bool bRestarting;

	public GameObject NoBarrier;
	private bool bCameraMove;

	public UISprite hintButtonSprite;

	// Screen conversion
	public GameObject PC, HC, UPC, UHC;

	// Review
	public static GameObject NewReviewEnabled;
	public static GameObject NewReviewDisabled;

	/// <summary>
	/// These are static, so one set of lists is shared by every GameEngine. They are null until
	/// something assigns them.
	/// </summary>
	public static List<GameObject> RobjectsPool;
	public static List<GameObject> LobjectsPool;
	public static List<GameObject> UoperationPool;
	public static bool bGearSound;

	public int profile_effect_number;

	/// <summary>
	/// Exactly one of the pair ends up active: true shows NewReviewEnabled and hides
	/// NewReviewDisabled, false does the reverse.
	/// </summary>
	public static void ShowReview(bool bShow)
	{
		NewReviewEnabled.SetActive(bShow);
		NewReviewDisabled.SetActive(!bShow);
	}

	/// <summary>
	/// Hands the whole restart to RetryMode.
	/// </summary>
	public void Reset_Button()
	{
		RetryMode();
	}

	/// <summary>
	/// LoadScene uses single mode by default, so the current scene's objects are unloaded unless
	/// they are kept alive some other way.
	/// </summary>
	public void Go(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}
}
