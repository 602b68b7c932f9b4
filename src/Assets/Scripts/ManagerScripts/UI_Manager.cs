// The sister project's in-game UI manager. In GameScene, once the acquired-goods popup (PopupManager.GetPopup) is closed,
// OpenItemOrPause gives the game back: with no other popup left open the player can draw again.
public class UI_Manager
{
    /// <summary>
    /// Single shared instance, created when the class is first used.
    /// </summary>
    public static UI_Manager UIManager_Inst = new UI_Manager();

    public void OpenItemOrPause()
    {
        if (GameEngine.loadedObjects.Count == 0)
        {
            GameEngine.engine.bDraw = true;
        }
    }
}
