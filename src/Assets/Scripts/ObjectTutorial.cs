using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The object tutorial popup (map editor and play-test): opened by OpenObjectTutorial, closed by its close button or the back key.
public class ObjectTutorial : MonoBehaviour
{
    public UIButton btn_Close;

    public void ClosePopup()
    {
        if (btn_Close.GetComponent<ButtonSFX>() != null)
        {
            btn_Close.GetComponent<ButtonSFX>().OnClick();
        }
        btn_Close.enabled = false;

        // GameScene keeps its popups in GameEngine.loadedObjects, the map editor in Global.loadedObjects
        List<GameObject> popups = Global.loadedObjects;
        if (GameEngine.loadedObjects != null && GameEngine.loadedObjects.Contains(gameObject))
        {
            popups = GameEngine.loadedObjects;
        }
        popups.Remove(gameObject);

        GetComponent<TweenAlpha>().from = 1;
        GetComponent<TweenAlpha>().to = 0;
        GetComponent<TweenAlpha>().duration = 0.2f;
        GetComponent<TweenAlpha>().ResetToBeginning();
        GetComponent<TweenAlpha>().enabled = true;
        StartCoroutine(HidePopup(0.2f));
    }

    IEnumerator HidePopup(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
