/*
 * Runs the startup loading screen. Start checks the network and storage permission, then finds the
 * fox and fade objects and initialises sound. Update starts one sound load every third frame until
 * the last one has begun, then runs EndAnimation. EndAnimation plays the fox roll and black fade,
 * and FinishedLoading then picks the next scene from global state. The static fox and fade
 * references set in Start are what the static FoxAnimation and FoxTransformSkin use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Spine.Unity;

public class StartPreLoad : MonoBehaviour 
{
	AsyncOperation asyncLoad;
	AsyncOperation asyncLoad_next;
	public UILabel progressLabel;
	public UIProgressBar progressBar;
	static SkeletonAnimation spineAnim;
	static GameObject fade;
	public Transform UI_Camera;

	/// <summary>
	/// Static, so it stays true across scene loads once any instance has finished Start; Awake
	/// reads it to decide whether to persist.
	/// </summary>
	static bool bCreated = false;
	public bool bFinishLogin;
	bool bAudioLoaded;
	int count, time = 3;
	bool bFinished;
	bool phase_1;
	bool phase_2;

	void Start()
	{
		Global.rNetwork.CheckNetwork ();
		// With no connection only a quit popup is shown and Start returns, so the fox, fade and
		// sound setup below does not run.
		if(!Global.bConnectNetwork)
		{
			GameObject popup = Instantiate (Resources.Load<GameObject> ("Prefabs/Popups/NoticePopup"));
			PopupInformation popupinfo = popup.GetComponent<PopupInformation> ();
			popup.transform.parent = UI_Camera;
			popup.transform.localPosition = new Vector3 (0, 0);
			popup.transform.localScale = new Vector3 (1, 1);
			popup.GetComponent<UIPanel> ().sortingOrder = 12;
			popup.transform.FindChild ("txt_PopupTitle").GetComponent<UILabel> ().bitmapFont = Global.Fonts [Global.Language - 1];
			popup.transform.FindChild ("txt_Description").GetComponent<UILabel> ().bitmapFont = Global.Fonts [Global.Language - 1];
			popup.transform.FindChild ("txt_PopupTitle").GetComponent<UILabel> ().text = Global.Strings [(int)Global.StringType.BUTTON] [7];
			popup.transform.FindChild ("txt_Description").GetComponent<UILabel> ().text = Global.Strings [(int)Global.StringType.MENU] [95];
			EventDelegate.Add (popupinfo.btn_Yes.onClick, delegate() {
				Application.Quit();
			});
			return;
		}
		else
		{
			if(!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
			{
				Time.timeScale = 0;
				PopupManager popmgr = GameObject.Find("PopupManager").GetComponent<PopupManager>();
				popmgr.CheckPermission();
			}
		}

		spineAnim = GameObject.Find ("Fox").GetComponent<SkeletonAnimation> ();
		fade = GameObject.Find ("FadeBlack");
		Application.backgroundLoadingPriority = ThreadPriority.High;
		SoundManager.Init ();
		bCreated = true;
	}

	public void CheckAndroidPermissions()
	{
		StartCoroutine (Permissions());
	}

	IEnumerator Permissions()
	{
		// Time is restored before waiting because WaitForSeconds counts scaled time and would not
		// finish while timeScale is 0.
		Time.timeScale = 1;
		yield return new WaitForSeconds(0.1f);

		if(!UniAndroidPermission.IsPermitted (AndroidPermission.WRITE_EXTERNAL_STORAGE))
		{
			UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, () =>
				{

				}, 
				() => 
				{

				}
			);
		}

		yield return new WaitForSeconds(0.1f);
	}

	void Awake()
	{
		// The first instance wakes before its own Start sets bCreated, so only instances created
		// after that are kept across scene loads.
		if(bCreated)
		{
			DontDestroyOnLoad(this.transform.gameObject);
		}
	}

	public IEnumerator EndAnimation()
	{
		// The 2 second wait matches the 2 second fade started in FoxAnimation, so the scene change
		// follows the screen turning black.
		yield return new WaitForSeconds (0.5f);
		FoxAnimation ();
		yield return new WaitForSeconds (2f);
		FinishedLoading ();
	}

	public bool IterativeSoundLoad()
	{
		// With time 3, count 0 starts sound 0, count 3 starts sound 1 and count 6 starts sound 2,
		// while other counts only advance. Returning true once the last index has started makes
		// Update stop calling this method.
		if(count % time == 0)
		{
			int index = count / time;
			if(index < SoundManager.total)
			{
				StartCoroutine(SoundManager.IterativeAudioLoad(index));
				if (index == SoundManager.total - 1)
				{
					return true;
				}
			}
		}
		count++;
		return false;
	}

	public void StartAnimation()
	{
		StartCoroutine (EndAnimation ());
	}

	void Update()
	{
		if (!bAudioLoaded) {
			bAudioLoaded = IterativeSoundLoad ();
		} else if (bAudioLoaded && !bFinished) {
			bFinished = true;
			StartCoroutine (EndAnimation ());
		}
	}

	public static void FinishedLoading()
	{
		if (Global.bDynamic)
		{
			Debug.Log ("OnScreen DynamicLink_1");
			if (Global.bConnectNetwork)
			{
				Debug.Log ("DownLoad Request_1");
				Debug.Log (Global.mapid);
				StorageHelper.DownloadMap (Global.mapid);
			}
		}
		else if(Global.nMode != Global.Mode.CustomMap_Play)
		{
			// The prologue runs only when it was never finished and level (0, 1, 0) is not yet
			// available; otherwise the prologue is marked finished and saved.
			if(Global.finishPrologue == 0 && !Data.pData.GetLevelAvailability(0, 1, 0))
			{
				SceneManager.LoadSceneAsync("Prologue");
			}
			else
			{
				Global.finishPrologue = 1;
				PlayerPrefs.SetInt ("bFinishPrologue", Global.finishPrologue);
				SceneManager.LoadSceneAsync ("Main");
			}
		}
		else
		{
			// Leaving a custom map from GameScene first hides the banner for non-purchasers, stops
			// sound, unpauses and stops recording.
			if(SceneManager.GetActiveScene().name == "GameScene")
			{
				if(!Data.pData.PurchasedGame())
				{
					Global.bInGameBanner = false;
					Global.isShowBanner = false;
					Global.pTP_ADMOB.HideBanner();
					GameEngine.engine.BannerAD.SetActive(Global.isShowBanner);
				}
				Global.SFX.Stop();
				Time.timeScale = 1;
				Everyplay.StopRecording ();
				GameEngine.bGameStart = false;
				Global.bDynamic = true;
				SceneManager.LoadSceneAsync ("Loading");
			}else
			{
				Global.bDynamic = true;
				SceneManager.LoadSceneAsync ("Loading");
			}
		}
	}

	public static void FoxAnimation()
	{
		TweenAlpha.Begin (fade, 2f, 1f);
		spineAnim.state.SetAnimation(0, "Rolling", false);
		spineAnim.AnimationState.Event += FoxTransformSkin;
	}
	static void FoxTransformSkin(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		// The data is cleared and the animation reinitialised before the skin is set, and the
		// setup pose is reapplied so the new skin's attachments show.
		spineAnim.skeletonDataAsset.Clear ();
		spineAnim.Initialize (true);
		spineAnim.skeleton.SetSkin("RollingFox");
		spineAnim.skeleton.SetSlotsToSetupPose ();
	}


}
