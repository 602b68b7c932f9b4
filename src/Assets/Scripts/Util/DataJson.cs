/// <summary>
/// Plain serializable classes of public fields, one per message shape: account creation, login
/// checks and changes, saved user data, play statistics and special purchases. The field names are
/// what gets serialized, so renaming a field changes the data shape.
/// </summary>
[System.Serializable]
public class Data_id
{
	public string id;
}

[System.Serializable]
public class Data_CheckLogin
{
	public string id;
	public string gid;
}
[System.Serializable]
public class Data_CreateAccount
{
	public string id;
	public int uuid;
}

[System.Serializable]
public class Data_uuid
{
	public int uuid;
}
[System.Serializable]
public class Data_ChangeLogin
{
    public string device_id;
    public string google_id;
    public int uuid;
}
[System.Serializable]
public class Data_ChangePlayerData
{
	public int uuid;
	public string google_id;
	public string device_id;
	public bool setting;
	public string user_data;
	public int version;
}

[System.Serializable]
public class Data_UserData
{
	public int uuid;
	public int version;
	public string user_data;
}

/// <summary>
/// One counter per tracked play statistic, tied to a player by uuid.
/// </summary>
[System.Serializable]
public class Data_PlayData
{
	public int uuid;
	public int total_stroke;
	public int total_retry;
    public int total_fresh_retry;
	public int total_dirty_retry;
	public int star_collect;
	public int clone_create;
	public int total_death;
	public int total_stage_clear;
	public int total_play;
}

[System.Serializable]
public class Data_SpecialPurchaseData
{
	public int uuid;
	public string pid;
}
