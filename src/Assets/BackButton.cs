/*
 * Loads the scene held in Global.nPreviousScene when Back is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButton : MonoBehaviour {
    private void Back()
    {
        SceneManager.LoadScene(Global.nPreviousScene);
    }
}
