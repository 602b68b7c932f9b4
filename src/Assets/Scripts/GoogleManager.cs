using GooglePlayGames;
using GooglePlayGames.BasicApi;

// The sister project's Google Play Games helper: starts Play Games and holds the game's cloud save.
public class GoogleManager
{
    public static GoogleManager pMyGPGS = new GoogleManager();

    public bool IsBased;                    // Play Games is started
    public string CloudSaveData = "";       // what the cloud save holds

    public void Initialize()
    {
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.Activate();
        IsBased = true;
    }

    public void SetCloudSaveData(string data)
    {
        CloudSaveData = data;
    }
}
