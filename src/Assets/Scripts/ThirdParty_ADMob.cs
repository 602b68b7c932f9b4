using System;
using UnityEngine;
using GoogleMobileAds.Api;


using Heyzap;
using UnityEngine.UI;

public class ThirdParty_ADMob : MonoBehaviour 
{
	public bool bTestMode = false;
	HZBannerShowOptions showOptions = new HZBannerShowOptions ();
	
	public static int adtype;

	// 배너 광고 아이디
	const string sIDValue_AdmobBanner_Android = "YOUR_ADMOB_ANDROID_BANNER_UNIT_ID";

	// 배너 광고 아이디
	const string sIDValue_AdmobBanner_iOS = "YOUR_ADMOB_IOS_BANNER_UNIT_ID";


	BannerView BannerView_AdMob;

	public void Start ()
	{
	    InitMediation();


	}

	public void InitMediation()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
	
		setFrontAdListener();		// 전면 광고
		setRewardAdListener();		// 보상형 광고

		RequestBanner ();
		HideBanner ();
		
	}

	// 보상형 광고
	private void setRewardAdListener()
	{
		HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
		{
			if ( adState.Equals("failed")) {
				GameObject.Find("PopupManager").GetComponent<PopupManager>().PreventTouch.SetActive(false);
			}
			if ( adState.Equals("available") ) {
				
			}
			if ( adState.Equals("incentivized_result_complete") ) {
				Global.HandleReward (adtype);
			}
			if ( adState.Equals("incentivized_result_incomplete")) {
				GameObject.Find("PopupManager").GetComponent<PopupManager>().PreventTouch.SetActive(false);
			}
			
			Debug.Log( adState + " : " + adTag );
		};
		
		HZIncentivizedAd.SetDisplayListener( listener );
	}
	
	private void setFrontAdListener()
	{
		HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag)
		{
			if ( adState.Equals("show") ) {
				
			}
			if ( adState.Equals("hide") ) {
				
			}
			if ( adState.Equals("click") ) {
				
			}
			if ( adState.Equals("failed")) {
				
			}
			if ( adState.Equals("available") ) {
				
			}
			if ( adState.Equals("fetch_failed") ) {
			}
			if ( adState.Equals("audio_starting") ) {
				
			}
			if ( adState.Equals("audio_finished") ) {
				
			}
			
			Debug.Log( adState + " : " + adTag );
		};
		
		HZInterstitialAd.SetDisplayListener( listener );
	}


// AD Mob 배너광고
#region ------- AD Mob 배너광고
	private AdRequest CreateAdRequest()
	{
		if(bTestMode)
		{
			// 테스트 모드
			return new AdRequest.Builder()
				.AddTestDevice(AdRequest.TestDeviceSimulator)
						.AddTestDevice("33D24CB3D98B4890")
						.AddTestDevice("3D1EA6837ADAC1C4")
						.AddTestDevice("33FFDE3E9D0F693D")
						.AddTestDevice("34A3D483AAE8662F")
						.AddTestDevice("34024B9F9A9480CF")
						.Build();
		}
		else
		{
			// real
			return new AdRequest.Builder()
				.Build();
		}
	}

	public void RequestBanner()
	{
#if UNITY_EDITOR
        string adUnitId = "unused" ;
#elif UNITY_ANDROID
		string adUnitId = sIDValue_AdmobBanner_Android;
#elif UNITY_IPHONE
		string adUnitId = sIDValue_AdmobBanner_iOS;
#else
		string adUnitId = "unexpected_platform";
#endif

		float rate = Screen.width/1280.0f;
		float dp = 80.0f*rate*160.0f/Screen.dpi;


		BannerView_AdMob = new BannerView(adUnitId, 
		                    new AdSize((int)(dp*6.4f), (int)dp),
		                    AdPosition.Bottom);


		//==== AD 리스너 ====

		// AD. 광고 불러오기 완료시 
		// Called when an ad request has successfully loaded.
		BannerView_AdMob.OnAdLoaded += this.HandleAdLoaded;
		// AD. 광고 불러오기 실패시 
		// Called when an ad request failed to load.
		BannerView_AdMob.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		BannerView_AdMob.OnAdOpening += this.HandleAdOpened;
		// AD. 광고닫기시
		// Called when the user returned from the app after an ad click.
		BannerView_AdMob.OnAdClosed += this.HandleAdClosed;
		// AD. 다른 어플 실행
		// Called when the ad click caused the user to leave the application.
		BannerView_AdMob.OnAdLeavingApplication += this.HandleAdLeftApplication;

		BannerView_AdMob.LoadAd(this.CreateAdRequest());
	}
	
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLoaded event received");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
	}
	
#endregion

#region ------- AD Mob 광고

	//전면 광고
	public void RequestFrontAD()
	{
		HZInterstitialAd.Fetch();
	}

	public void RequestRewardAD()
	{
		HZIncentivizedAd.Fetch();
	}

	public bool RewardVideoIsLoaded()
	{
		return  MyAdsManager.Instance.IsAdsAvailable( eMyAdsTypes.VIDEO );
	}

	public void RewardVideoShow(int type)
	{
		MyAdsManager.Instance.SetCallback(OnAdsResult);
		adtype = type;
		MyAdsManager.Instance.ShowAds( eMyAdsTypes.VIDEO );
		
		Global.bViewAD=true;
	}
	
	public void ShowIntervalAD()
	{
		MyAdsManager.Instance.ShowAds( eMyAdsTypes.INTER );
	}



	public void ShowFrontAd()
	{
		if(Global.LevelType==0 && Global.selectedChapter==1 && Global.selectedLevel < 7 || PopupManager.bViewStaminaAD ) 
		{
			PopupManager.bViewStaminaAD= false;
			return ;
		}

		if(HZInterstitialAd.IsAvailable())
		{
			Global.bViewAD = true;
			Global.nShowAD = UnityEngine.Random.Range (2, 7);
			Global.nShowADStack = 0;
			Global.nShowADCount++;
			HZInterstitialAd.Show();
		}
	}
	
  #endregion

// 배너광고
#region ------- AD Mob 광고

	public void IngameBanner()
	{
		Global.bInGameBanner = true;
		Global.isShowBanner = false;

		BannerView_AdMob.Show();
	}
	public void ShowBanner() 
	{
		Global.isShowBanner = true;
		Global.bInGameBanner = false;

		BannerView_AdMob.Show();
	}

	public void HideBanner()
	{
		Global.isShowBanner = false;

		BannerView_AdMob.Hide();
	}
	
#endregion

#region ------- AD 결과

	public void OnAdsResult(eMyAdsTypes adsType, bool ret )
	{
		if( adsType != eMyAdsTypes.VIDEO )
			return;
		
		if( ret == true )
		{
			Global.HandleReward (adtype);
		}
	}
#endregion
}
