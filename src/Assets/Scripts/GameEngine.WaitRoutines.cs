/*
 * Coroutines for GameEngine that wait, on a timer or a fade, and then change the UI or leave the
 * scene. Most scene changes first tween `fade` to full alpha over `fadeDuration`, wait for that
 * time, then write shared `Global` state (mode, active level, ad counters) that the next scene
 * reads. The three level-loading routines share one ad gate driven by `Global.nADLeadChance`.
 * `StaminaEffect` reports that it is done through `bFinishStaminaEffect`, which other code can
 * poll.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GameEngine : MonoBehaviour
{
	/// <summary>
	/// Animates spending stamina and sets `bFinishStaminaEffect` about 4.5 seconds later.
	/// </summary>
	private IEnumerator StaminaEffect()
	{
		// Counts the empty slots. With staminaMax 5 and currentStamina 3 this is 2, so icons 0 and
		// 1 are dimmed, icons 2 to 4 are lit, and icon 2 is dimmed after the wait.
		int changeStaminaNum = Data.staminaMax - currentStamina;

			if (currentStamina <= Data.staminaMax)
			{
				overStamina.SetActive(false);
				for (int i = 0; i < Data.staminaMax; i++)
				{
					if (i < changeStaminaNum)
					{
						staminas[i].color = new Color(1, 1, 1, 0.5f);
						staminas[i].transform.FindChild("Glow").gameObject.SetActive(false);
					}
					else
					{
						staminas[i].color = new Color(1, 1, 1, 1);
						staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
					}
				}

				yield return new WaitForSeconds(2.5f);
				// Dims the leftmost lit icon, which is the point being spent, and spawns the spend
				// effect on it.
				staminas[changeStaminaNum].color = new Color(1, 1, 1, 0.5f);
				staminas[changeStaminaNum].transform.FindChild("Glow").gameObject.SetActive(false);

				GameObject waste = Instantiate(wasteStaminaEffect) as GameObject;
				waste.transform.SetParent(staminas[changeStaminaNum].transform);
				waste.transform.localPosition = new Vector3(0, 0, 0);
				waste.transform.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				// When stamina is over the cap, every icon stays lit and the "+N" label shows the
				// excess instead.
				if (currentStamina > Data.staminaMax)
				{
					overStamina.SetActive(true);
					overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text = "+" + (currentStamina - Data.staminaMax);
					for (int i = 0; i < staminas.Length; i++)
					{
						staminas[i].color = new Color(1, 1, 1, 1);
						staminas[i].transform.FindChild("Glow").gameObject.SetActive(true);
					}

					yield return new WaitForSeconds(2.5f);
					// Reads the value back from `Data.pData` so the label shows the stamina left
					// after spending, not the captured `currentStamina`.
					overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
					GameObject waste = Instantiate(wasteStaminaEffect_2) as GameObject;
					waste.transform.SetParent(overStamina.transform);
					waste.transform.localPosition = new Vector3(0, 0, 0);
					waste.transform.localScale = new Vector3(1, 1, 1);
				}
			}

			yield return new WaitForSeconds(2f);
			bFinishStaminaEffect = true;
	}

	private IEnumerator FailWait()
	{

		yield return new WaitForSeconds(1f);
		// Level types below 2 use the chapter reward panel, and all others use the custom one.
		if (Global.LevelType < 2)
		{
			ChapterReward_Panel.gameObject.SetActive(true);
		}
		else
		{
			Custom_ChapterReward_Panel.gameObject.SetActive(true);
		}
	}

	private IEnumerator RestoreTimeScale(float scale)
	{
		// Waiting for end of frame instead of using `WaitForSeconds`, which runs on scaled time,
		// lets this finish even when `Time.timeScale` is 0.
		yield return new WaitForEndOfFrame();
		Time.timeScale = scale;
	}

	public IEnumerator LoadDelay(float time, GameObject parent)
	{
		// Scaled time, so a zero `timeScale` stalls this routine.
		yield return new WaitForSeconds(time);
		parent.SetActive(false);
	}

	private IEnumerator GetValueLevelWait()
	{
		TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
		yield return new WaitForSeconds(fadeDuration);

		// Maps chapters to terrain indexes starting at 0. Chapter 1 gives terrain 0.
		if (Global.LevelType == 0)
		{
			Global.activeLevel.nTerrain = Global.selectedChapter - 1;
		}

		if (!Data.pData.PurchasedGame())
		{

			if (!GameEngine.bTutorial)
			{
				Global.nADNextScene = 1;
				// `Random.Range` on ints excludes the upper bound, so the odds are 1 in
				// `nADLeadChance`. Each miss lowers the chance by one and raises the odds, and at
				// 1 the roll is always 0. A hit resets the chance to 10.
				Global.nADLeadtoBuy = UnityEngine.Random.Range(0, Global.nADLeadChance);
				if (Global.nADLeadtoBuy == 0)
				{
					Global.nADLeadChance = 10;
					SceneManager.LoadScene("ADScene");
				}
				else
				{
					if (Global.nADLeadChance > 0)
						Global.nADLeadChance--;

					Global.pTP_ADMOB.ShowIntervalAD();
					SceneManager.LoadScene("GameScene");
				}
			}
			else
			{
				// During the tutorial, only chapter 1 level 8 of level type 0 goes to the ad
				// scene. Every other tutorial level loads the game with no ad.
				if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 8) //튜토리얼
				{
					Global.nADNextScene = 1;
					Global.nADLeadtoBuy = UnityEngine.Random.Range(0, Global.nADLeadChance);
					Global.pTP_ADMOB.ShowIntervalAD();
					Global.nADLeadChance = 10;
					SceneManager.LoadScene("ADScene");
				}
				else
				{
					SceneManager.LoadScene("GameScene");
				}
			}
		}
		else //광고 컨텐츠 구매.
		{
			Global.pTP_ADMOB.ShowIntervalAD();
			SceneManager.LoadScene("GameScene");
		}
	}

	/// <summary>
	/// Same flow as `GetValueLevelWait`, except that buyers see no interstitial while in the
	/// tutorial.
	/// </summary>
	private IEnumerator GetValueLevelSkipTutorialAdWait()
	{
		TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
		yield return new WaitForSeconds(fadeDuration);

		if (Global.LevelType == 0)
		{
			Global.activeLevel.nTerrain = Global.selectedChapter - 1;
		}

		if (!Data.pData.PurchasedGame())
		{
			if (!GameEngine.bTutorial)
			{
				Global.nADNextScene = 1;
				Global.nADLeadtoBuy = UnityEngine.Random.Range(0, Global.nADLeadChance);
				if (Global.nADLeadtoBuy == 0)
				{
					Global.nADLeadChance = 10;
					SceneManager.LoadScene("ADScene");
				}
				else
				{
					if (Global.nADLeadChance > 0)
						Global.nADLeadChance--;

					Global.pTP_ADMOB.ShowIntervalAD();
					SceneManager.LoadScene("GameScene");
				}
			}
			else
			{
				if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 8)
				{
					Global.nADNextScene = 1;
					Global.nADLeadtoBuy = UnityEngine.Random.Range(0, Global.nADLeadChance);
					Global.pTP_ADMOB.ShowIntervalAD();
					Global.nADLeadChance = 10;
					SceneManager.LoadScene("ADScene");
				}
				else
				{
					SceneManager.LoadScene("GameScene");
				}
			}
		}
		else
		{
			if (!GameEngine.bTutorial)
				Global.pTP_ADMOB.ShowIntervalAD();
			SceneManager.LoadScene("GameScene");
		}
	}

	/// <summary>
	/// Same flow again, but buyers get the `MyAdsManager` interstitial instead, and only outside
	/// the tutorial.
	/// </summary>
	private IEnumerator GetValueLevelMyAdsWait()
	{
		TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
		yield return new WaitForSeconds(fadeDuration);

		if (Global.LevelType == 0)
		{
			Global.activeLevel.nTerrain = Global.selectedChapter - 1;
		}

		if (!Data.pData.PurchasedGame())
		{
			if (!GameEngine.bTutorial)
			{
				Global.nADNextScene = 1;
				Global.nADLeadtoBuy = UnityEngine.Random.Range(0, Global.nADLeadChance);
				if (Global.nADLeadtoBuy == 0)
				{
					Global.nADLeadChance = 10;
					SceneManager.LoadScene("ADScene");
				}
				else
				{
					if (Global.nADLeadChance > 0)
						Global.nADLeadChance--;

					Global.pTP_ADMOB.ShowIntervalAD();
					SceneManager.LoadScene("GameScene");
				}
			}
			else
			{
				if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 8)
				{
					Global.nADNextScene = 1;
					Global.nADLeadtoBuy = UnityEngine.Random.Range(0, Global.nADLeadChance);
					Global.pTP_ADMOB.ShowIntervalAD();
					Global.nADLeadChance = 10;
					SceneManager.LoadScene("ADScene");
				}
				else
				{
					SceneManager.LoadScene("GameScene");
				}
			}
		}
		else
		{
			if (!GameEngine.bTutorial)
				MyAdsManager.Instance.ShowAds(eMyAdsTypes.Interstitial, "");
			SceneManager.LoadScene("GameScene");
		}
	}

	private IEnumerator GotoMenuWait()
	{
		TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
		yield return new WaitForSeconds(fadeDuration);
		SceneManager.LoadScene("Main");
	}

	private IEnumerator GotoNewMapEditorWait()
	{
		TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
		yield return new WaitForSeconds(fadeDuration);
		// Clears the work in progress, the active level and the file name so the editor opens
		// empty in `MapEditor_New` mode.
		bGameStart = false;
		Level_IO.DeleteWIP();
		Global.activeLevel = null;
		Global.sCurrentFile = "None";
		Global.nMode = Global.Mode.MapEditor_New;
		SceneManager.LoadScene("MapEditor");
		// A single-scene `LoadScene` takes effect on the next frame, so this clear still runs
		// before the editor scene starts.
		Global.loadedObjects.Clear();
	}

	private IEnumerator GotoMapEditorWait()
	{
		// Unlike the new-map path, this keeps `Global.activeLevel` so the editor opens the current
		// level in edit mode.
		bGameStart = false;
		TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
		yield return new WaitForSeconds(fadeDuration);
		Global.nMode = Global.Mode.MapEditor_Edit;
		UnityEngine.SceneManagement.SceneManager.LoadScene("MapEditor");
	}

}
