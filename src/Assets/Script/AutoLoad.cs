/*
 * After half a second, additively loads Prologue if Global.finishPrologue is 0, otherwise Main, at
 * low background priority.
 */
using UnityEngine;
using System.Collections;

public class AutoLoad : MonoBehaviour {
	private AsyncOperation async;

	void Start () {
		StartCoroutine(Load());
	}

	IEnumerator Load(){
		yield return new WaitForSeconds(0.5f );

			if(Global.finishPrologue == 0){
				async = Application.LoadLevelAdditiveAsync("Prologue");
				async.priority = 0;
			}
			else{
				async = Application.LoadLevelAdditiveAsync("Main");
				async.priority = 0;
			}
	}
}
