/*
 * Wraps Google Play Games sign-in, leaderboards and achievements behind Unity's Social API. Awake
 * first initializes and activates the Play Games platform, then tries to sign in. The sign-in
 * callbacks set isLogin and the PopupManager flags, and on the PreLoad scene they release
 * StartPreLoad. Score and progress reports are skipped while isLogin is false.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class ThirdParty_GPS : MonoBehaviour 
{
	public PlayGamesClientConfiguration config;

	public bool isLogin = false;

	/// <summary>
	/// SendLeaderBoardScore selects this ID for type 0 and the next one for type 1.
	/// </summary>
	string leaderboard_1 = "YOUR_LEADERBOARD_ID_1";		// Jump King Leaderboard
	string leaderboard_2 = "YOUR_LEADERBOARD_ID_2"; 		// hidden leaderboard
	string achievement =string.Empty;					// sample

	/// <summary>
	/// ActiveGPGS must run before Login so that the Play Games platform is active when Login
	/// authenticates.
	/// </summary>
	private void Awake()
	{
		ActiveGPGS();
		Login ();
	}

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public bool IsLogin()
	{
		return isLogin;
	}

	// 게임 시작 시 로그인시도
	public void ActiveGPGS()
	{
		Social.localUser.Authenticate((bool success) => {
			if(success)
			{
				Debug.Log("google play service Active Before Auth Success");
			}
			else
			{
				Debug.Log("google play service Active Before Auth Failed");
			}
		});			
		config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		
		PlayGamesPlatform.Activate();
	}

	// 게임가입 화면용
	public void LoginFromButton(UIButton button, PopupInformation info)
	{
		// This only acts when the user is not signed in yet. On success it asks the server whether
		// an account exists. If one does, a link-account question popup is shown. If not, the
		// login is switched over through CHANGE_LOGIN.
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) => {
				if(success)
				{
					isLogin = true;
					YSH.currentlyLoggedInAccount = new GoogleSignInAccount();
					
					Debug.Log("google play service login success");

					Global.pNetwork.IS_ACCOUNT( () => {
						
						PopupManager popupmanager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
						if(Global.pNetwork.IsAccount())
						{
							popupmanager.LinkAccountQuestionPopup();
						}
						else
						{
							Global.pNetwork.CHANGE_LOGIN();
						}
					});
				}
				else
				{
					Debug.Log("google play service login failed");
				}
			});
			
		}	
	}

	// 로그인
	public void Login()
	{
		// Success and failure both set bFinishLogin on the PreLoad scene, so that scene moves on
		// either way. Only success sets isLogin, and only failure sets PopupManager.bFailed.
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) => {
				if(success)
				{
					isLogin = true;
					PopupManager.bLoggedIn = true;
					YSH.currentlyLoggedInAccount = new GoogleSignInAccount();

					Scene scene = SceneManager.GetActiveScene();
					if(scene.name == "PreLoad")
					{
						GameObject.Find("PreLoad").GetComponent<StartPreLoad>().bFinishLogin=true;
					}

					Debug.Log("google play service login success");
				}
				else
				{
					PopupManager.bFailed = true;
					Scene scene = SceneManager.GetActiveScene();
					if(scene.name == "PreLoad")
					{
						GameObject.Find("PreLoad").GetComponent<StartPreLoad>().bFinishLogin=true;
					}
				
					Debug.Log("google play service login failed");
				}
			});

		}		
	}

	// 로그아웃
	public void Logout()
	{
		((PlayGamesPlatform)Social.Active).SignOut();
		// After sign-out the data ID goes back to the device's unique identifier.
		isLogin = false;
		Data.pData.SetID (SystemInfo.deviceUniqueIdentifier);

		Debug.Log("google play service logout");
	}

	// GPGS 아이디 가져오기
	public string Get_GPGS_ID()
	{
		return ((PlayGamesPlatform)Social.Active).GetUserId();
	}

	// 리더보드 보내기
	public void SendLeaderBoardScore(int type , int score)
	{
		//==== 로그인 안되어있으면 반환 ====
		if(isLogin == false)
			return;

		string leaderboard="";

		switch(type)
		{
		// 보물찾기
		case 0:	
			leaderboard = leaderboard_1;
			break;
		// 숨겨진조각 찾기
		case 1:
			leaderboard = leaderboard_2;
			break;
		}
		
		// The report is asynchronous, and its result is only logged.
		Social.ReportScore( score , leaderboard ,(bool success) => {

			if(success)
			{
				Debug.Log("google play service SendLeaderBoardScore success");
			}
			else
			{
				Debug.Log("google play service SendLeaderBoardScore failed");
			}
		});
	}

	// 업적
	public void SendAchievementScore(string id  , double score)
	{
		//==== 로그인 안되어있으면 반환 ====
		if(isLogin == false)
			return;

		// Unity's ReportProgress takes progress as a percentage, where 100.0 means complete.
		Social.ReportProgress(id , score , (bool sucess) => {
			if(sucess)
			{
				Debug.Log("google play service SendAchievementScore success");
			}
			else
			{
				Debug.Log("google play service SendAchievementScore failed");
			}
		});
	}

   // 리더보드 화면 띄우기
	public void ShowLeaderBoard()
	{
		// Login only starts authentication, and the UI call that follows does not wait for its
		// callback.
		Login();
		Social.ShowLeaderboardUI();
	}

	// 업적 화면 띄우기
	public void ShowAchieveBoard()
	{
		Login();
		Social.ShowAchievementsUI();
	}
}
