using System;
using System.IO;
using UnityEngine;
using Assets.Scripts;

// The game's account-server client (Global.pNetwork): links the save to the Google Play account and keeps a copy of it on the
// game's own server (Global.GetServerURL(), a setting on this machine). A request is one WWW call to a page of the server with
// its DataJson shape as JSON in "data", answered with a DataJson shape. The server's uuid of the account is kept in
// PlayerPrefs "UUID". When the server does not answer, or answers an error, the request fails: nothing changes, the failure
// is logged, and the caller's callback still runs.
public class NetworkManager
{
	const int nDataVersion = 1;		// user_data(세이브 파일) 형식 버전

	bool bAccount;

	//구글 계정의 데이터가 서버에 있는지 확인한다
	public void IS_ACCOUNT(Action callback)
	{
		Data_CheckLogin data = new Data_CheckLogin();
		data.id = Data.pData.GetID();
		data.gid = Global.pTP_GPS.Get_GPGS_ID();

		Data_uuid answer = Request<Data_uuid>("check_login", data);
		if (answer != null)
			bAccount = answer.uuid != 0;

		if (callback != null)
			callback();
	}

	public bool IsAccount()
	{
		return bAccount;
	}

	//이 기기의 계정을 구글 계정으로 로그인하게 한다
	public void CHANGE_LOGIN()
	{
		Data_ChangeLogin data = new Data_ChangeLogin();
		data.device_id = SystemInfo.deviceUniqueIdentifier;
		data.google_id = Global.pTP_GPS.Get_GPGS_ID();
		data.uuid = PlayerPrefs.GetInt("UUID");

		Data_uuid answer = Request<Data_uuid>("change_login", data);
		if (answer == null)
			return;

		PlayerPrefs.SetInt("UUID", answer.uuid);
		Data.pData.SetID(data.google_id);
		Player_IO.Save();
	}

	//setting true: 구글 계정의 서버 데이터를 받아 온다, false: 이 기기의 데이터를 구글 계정에 올린다
	public void CHANGE_PLAYER_DATA(bool setting)
	{
		Data_ChangePlayerData data = new Data_ChangePlayerData();
		data.uuid = PlayerPrefs.GetInt("UUID");
		data.google_id = Global.pTP_GPS.Get_GPGS_ID();
		data.device_id = SystemInfo.deviceUniqueIdentifier;
		data.setting = setting;
		data.user_data = SaveText();
		data.version = nDataVersion;

		Data_UserData answer = Request<Data_UserData>("change_player_data", data);
		if (answer == null)
			return;

		PlayerPrefs.SetInt("UUID", answer.uuid);
		if (setting && !string.IsNullOrEmpty(answer.user_data))
		{
			File.WriteAllText(Player_IO.FilePath(), answer.user_data);
			Data.pData = Player_IO.Load();
		}
		Data.pData.SetID(data.google_id);
		Player_IO.Save();
	}

	//구매 뒤 이 기기의 데이터를 서버에 올린다 (계정이 있을 때)
	public void SET_USER_DATA()
	{
		Data_UserData data = new Data_UserData();
		data.uuid = PlayerPrefs.GetInt("UUID");
		data.version = nDataVersion;
		if (data.uuid == 0)
			return;

		data.user_data = SaveText();
		Request<Data_uuid>("set_user_data", data);
	}

	//Player_IO가 저장한 세이브 파일 그대로
	string SaveText()
	{
		Player_IO.Save();
		return File.ReadAllText(Player_IO.FilePath());
	}

	T Request<T>(string page, object data) where T : class
	{
		WWW www = new WWW(Global.GetServerURL() + page + "?data=" + Uri.EscapeDataString(JsonUtility.ToJson(data)));
		while (!www.isDone) { }

		T answer = null;
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
		{
			try
			{
				answer = JsonUtility.FromJson<T>(www.text);
			}
			catch (Exception e)
			{
				Debug.Log("NetworkManager " + page + ": " + e.Message);
			}
		}

		www.Dispose();

		if (answer == null)
			Debug.Log("NetworkManager " + page + " failed");
		return answer;
	}
}
