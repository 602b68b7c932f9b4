using System.Collections;
using UnityEngine;

// GameEngine.resourceLoad: the steps of a retry that GameEngine starts as coroutines (screen fade, fresh and dirty stage rebuild).
public class ResourceLoad : MonoBehaviour
{
    // Fades the screen to black.
    public IEnumerator ScreenUpdate()
    {
        TweenAlpha.Begin(GameObject.Find("FadeBlack"), GameEngine.engine.fadeDuration, 1f);
        yield return new WaitForSeconds(GameEngine.engine.fadeDuration);
    }

    // Fresh retry: removes the strokes, gives the ink back and rebuilds the stage.
    public IEnumerator Stage_DestroyEditor()
    {
        GameEngine.engine.black.ResetToBeginning();
        GameEngine.engine.ClearStrokes();
        GameEngine.engine.ResetMap();
        yield return null;
    }

    // Dirty retry: rebuilds the stage with the strokes kept.
    public IEnumerator Restart_Dirty()
    {
        yield return GameEngine.engine.StartCoroutine("RetryRoutine");
        GameEngine.engine.StartCoroutine("ReleaseRetry");
    }
}
