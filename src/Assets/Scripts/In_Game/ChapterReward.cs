/*
 * Shows a chapter's star progress and three reward buttons at fixed star goals, in one of two
 * modes that OnEnable picks from the active scene. Outside GameScene it reads the saved star total
 * and shows only unclaimed rewards. It highlights the rewards whose goal is met and wires each
 * click to PopupManager's reward popup or its lack-of-stars popup. In GameScene it hides the
 * buttons and lowers the count by the stars not yet counted, opens the popup for a goal the saved
 * total has just crossed, then runs GetStar, which counts back up before Update animates the bar.
 * LevelType below 2 uses goals 18/36/54; other values use 15/30/45 against GetAllDailyStars.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.SceneManagement;

public class ChapterReward : MonoBehaviour
{
    /// <summary>
    /// Cached in OnEnable and used by the click handlers and the GameScene popups; LackStars looks
    /// PopupManager up again instead.
    /// </summary>
    PopupManager popup;
    /// <summary>
    /// Reused for every "current/total" label; each use clears it first, or the new text would be
    /// appended to the old.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    public UILabel TotalStar;
    public UILabel Goal_1;
    public UILabel Goal_2;
    public UILabel Goal_3;

    public UIButton Reward_1;
    public UIButton Reward_2;
    public UIButton Reward_3;

    public UISprite Progress;

    /// <summary>
    /// Denominator for both the label and Progress.fillAmount.
    /// </summary>
    int totalStar;
    /// <summary>
    /// Star count being displayed; in GameScene it starts below the saved total and GetStar raises
    /// it back.
    /// </summary>
    int currentStar;
    /// <summary>
    /// Number of entries in GameEngine.nStars already counted; OnEnable subtracts only the
    /// uncounted ones, and GetStar counts the rest.
    /// </summary>
    public int getStar;
    float starGuage;
    /// <summary>
    /// Value the bar animation starts from in Update, fixed when OnEnable lowers currentStar.
    /// </summary>
    float startStar;

    /// <summary>
    /// Keys in Data.pData.playData whose presence marks a chapter reward slot as claimed.
    /// </summary>
    string RewardData_1;
    string RewardData_2;
    string RewardData_3;

    /// <summary>
    /// Goal slot (0, 1 or 2) whose popup was opened in GameScene.
    /// </summary>
    int type;

    /// <summary>
    /// Interpolation parameter for Update's bar animation; each frame adds elapsed seconds, so a
    /// full sweep takes about one second.
    /// </summary>
    public float CalculateTime;
    /// <summary>
    /// Set by GetStar once counting ends and cleared by Update when the bar reaches currentStar.
    /// </summary>
    bool bCalculate;

    public int ADBonus = 1;

    void OnEnable()
    {
        // Global.Language is 1-based, so it is lowered by one to index Fonts.
        TotalStar.bitmapFont = Global.Fonts[Global.Language - 1];
        Goal_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Goal_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Goal_3.bitmapFont = Global.Fonts[Global.Language - 1];

        popup = GameObject.Find("PopupManager").GetComponent<PopupManager>();
        // OnEnable adds click handlers on every enable; clearing first stops a second enable from
        // stacking them so that one click would open the popup twice.
        Reward_1.onClick.Clear();
        Reward_2.onClick.Clear();
        Reward_3.onClick.Clear();

        if (Global.LevelType < 2)
        {
            Goal_1.text = "18";
            Goal_2.text = "36";
            Goal_3.text = "54";

            // Key format is LevelType_chapter_slot; for example LevelType 0, chapter 3, slot 0
            // gives "0_3_0", the same key ChapterRewardPopup stores on claim.
            RewardData_1 = Global.LevelType + "_" + Global.selectedChapter + "_0";
            RewardData_2 = Global.LevelType + "_" + Global.selectedChapter + "_1";
            RewardData_3 = Global.LevelType + "_" + Global.selectedChapter + "_2";

            // Gem :: 75
            // Sol :: 1

            totalStar = Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3;
            // Chapters are stored 0-based, hence selectedChapter - 1; the total is the chapter's
            // first chapterLevelCount entry times 3.
            currentStar = Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType);

            // In GameScene the widget only reports progress, so the claim buttons are hidden.
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                Reward_1.gameObject.SetActive(false);
                Reward_2.gameObject.SetActive(false);
                Reward_3.gameObject.SetActive(false);

                // Worked example: saved rating 20, nStars.Count 3, getStar 0 gives a starting
                // display of 17, which GetStar then raises to 20.
                currentStar -= GameEngine.nStars.Count - getStar;
                startStar = currentStar;

                sb.Remove(0, sb.Length);
                TotalStar.text = sb.AppendFormat("{0}/{1}", currentStar, totalStar).ToString();
                Progress.fillAmount = (float)currentStar / (float)totalStar;

                // Checked from the highest goal down, so only the highest goal crossed opens a
                // popup: saved 40 with a start of 17 gives type 1 only. The top goal needs the
                // saved total to equal 54 exactly. The TweenAlpha delay is dropped so the panel
                // appears at once behind the popup.
                if (Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) == 54 && currentStar < 54)
                {
                    this.GetComponent<TweenAlpha>().delay = 0;
                    type = 2;
                    popup.ChapterRewardPopup(type);
                }
                else if (Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) >= 36 && currentStar < 36)
                {
                    this.GetComponent<TweenAlpha>().delay = 0;
                    type = 1;
                    popup.ChapterRewardPopup(type);
                }
                else if (Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) >= 18 && currentStar < 18)
                {
                    this.GetComponent<TweenAlpha>().delay = 0;
                    type = 0;
                    popup.ChapterRewardPopup(type);
                }

                // Starts the count-up; the bar keeps its lowered fill until GetStar hands over to
                // Update.
                StartCoroutine(GetStar());

                // Resetting before enabling replays the slide and fade from their start on every
                // enable, not only the first.
                this.transform.FindChild("Pos").GetComponent<TweenPosition>().ResetToBeginning();
                this.transform.FindChild("Pos").GetComponent<TweenPosition>().enabled = true;

                this.GetComponent<TweenAlpha>().ResetToBeginning();
                this.GetComponent<TweenAlpha>().enabled = true;
            }
            else
            {
                // Outside GameScene the label and bar show the saved total directly, with no
                // animation.
                sb.Remove(0, sb.Length);
                TotalStar.text = sb.AppendFormat("{0}/{1}", currentStar, totalStar).ToString();
                Progress.fillAmount = (float)currentStar / (float)totalStar;

                // A stored key means the slot was claimed, so its button is hidden; any handler
                // added below on a hidden button never fires.
                if (Data.pData.playData.ContainsKey(RewardData_1))
                {
                    Reward_1.gameObject.SetActive(false);
                }
                else
                {
                    Reward_1.gameObject.SetActive(true);
                }

                if (Data.pData.playData.ContainsKey(RewardData_2))
                {
                    Reward_2.gameObject.SetActive(false);
                }
                else
                {
                    Reward_2.gameObject.SetActive(true);
                }

                if (Data.pData.playData.ContainsKey(RewardData_3))
                {
                    Reward_3.gameObject.SetActive(false);
                }
                else
                {
                    Reward_3.gameObject.SetActive(true);
                }

                // Goals are cumulative: meeting a higher goal also activates every lower one. Each
                // claim handler opens the popup for its slot and hides the button at once; the
                // claim itself is recorded when the popup grants it.
                if (currentStar == 54)
                {
                    ActivateReward(Reward_1);
                    ActivateReward(Reward_2);
                    ActivateReward(Reward_3);

                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        popup.ChapterRewardPopup(0);
                        Reward_1.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        popup.ChapterRewardPopup(1);
                        Reward_2.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        popup.ChapterRewardPopup(2);
                        Reward_3.gameObject.SetActive(false);
                    });
                }
                else if (currentStar >= 36)
                {
                    ActivateReward(Reward_1);
                    ActivateReward(Reward_2);
                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        popup.ChapterRewardPopup(0);
                        Reward_1.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        popup.ChapterRewardPopup(1);
                        Reward_2.gameObject.SetActive(false);
                    });
                    // Clicking a goal that is not yet reached shows the lack-of-stars popup
                    // instead.
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        LackStars();
                    });
                }
                else if (currentStar >= 18)
                {
                    ActivateReward(Reward_1);
                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        popup.ChapterRewardPopup(0);
                        Reward_1.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        LackStars();
                    });
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        LackStars();
                    });
                }
                else if (currentStar < 18)
                {
                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        LackStars();
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        LackStars();
                    });
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        LackStars();
                    });
                }
            }
        }
        else
        {
            // The other level types use fixed goals and a fixed total of 45, not a per-chapter
            // count.
            Goal_1.text = "15";
            Goal_2.text = "30";
            Goal_3.text = "45";

            // Gem :: 20
            // Gem :: 30
            // Gem :: 40

            totalStar = 45;
            // Star count comes from GetAllDailyStars, not from a chapter rating, so the selected
            // chapter plays no part in this branch.
            currentStar = Data.pData.GetAllDailyStars();

            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                Reward_1.gameObject.SetActive(false);
                Reward_2.gameObject.SetActive(false);
                Reward_3.gameObject.SetActive(false);

                currentStar -= GameEngine.nStars.Count - getStar;
                startStar = currentStar;

                sb.Remove(0, sb.Length);
                TotalStar.text = sb.AppendFormat("{0}/{1}", currentStar, totalStar).ToString();
                Progress.fillAmount = (float)currentStar / (float)totalStar;

                // Same highest-goal-first selection as the chapter branch, with 45 needing an
                // exact match and the popups going through DailyChapterRewardPopup.
                if (Data.pData.GetAllDailyStars() == 45 && currentStar < 45)
                {
                    this.GetComponent<TweenAlpha>().delay = 0;
                    type = 2;
                    popup.DailyChapterRewardPopup(type);
                }
                else if (Data.pData.GetAllDailyStars() >= 30 && currentStar < 30)
                {
                    this.GetComponent<TweenAlpha>().delay = 0;
                    type = 1;
                    popup.DailyChapterRewardPopup(type);
                }
                else if (Data.pData.GetAllDailyStars() >= 15 && currentStar < 15)
                {
                    this.GetComponent<TweenAlpha>().delay = 0;
                    type = 0;
                    popup.DailyChapterRewardPopup(type);
                }

                StartCoroutine(GetStar());

                this.transform.FindChild("Pos").GetComponent<TweenPosition>().ResetToBeginning();
                this.transform.FindChild("Pos").GetComponent<TweenPosition>().enabled = true;

                this.GetComponent<TweenAlpha>().ResetToBeginning();
                this.GetComponent<TweenAlpha>().enabled = true;
            }
            else
            {
                sb.Remove(0, sb.Length);
                TotalStar.text = sb.AppendFormat("{0}/{1}", currentStar, totalStar).ToString();
                Progress.fillAmount = (float)currentStar / (float)totalStar;

                // CheckDailyMapReward(slot) returning true marks the slot as claimed; this stands
                // in for the playData keys used by the chapter branch.
                if (Data.pData.CheckDailyMapReward(0))
                {
                    Reward_1.gameObject.SetActive(false);
                }
                else
                {
                    Reward_1.gameObject.SetActive(true);
                }

                if (Data.pData.CheckDailyMapReward(1))
                {
                    Reward_2.gameObject.SetActive(false);
                }
                else
                {
                    Reward_2.gameObject.SetActive(true);
                }

                if (Data.pData.CheckDailyMapReward(2))
                {
                    Reward_3.gameObject.SetActive(false);
                }
                else
                {
                    Reward_3.gameObject.SetActive(true);
                }

                // Same cumulative activation as the chapter branch, with goals of 45, 30 and 15.
                if (currentStar == 45)
                {
                    ActivateReward(Reward_1);
                    ActivateReward(Reward_2);
                    ActivateReward(Reward_3);

                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        popup.DailyChapterRewardPopup(0);
                        Reward_1.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        popup.DailyChapterRewardPopup(1);
                        Reward_2.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        popup.DailyChapterRewardPopup(2);
                        Reward_3.gameObject.SetActive(false);
                    });
                }
                else if (currentStar >= 30)
                {
                    ActivateReward(Reward_1);
                    ActivateReward(Reward_2);
                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        popup.DailyChapterRewardPopup(0);
                        Reward_1.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        popup.DailyChapterRewardPopup(1);
                        Reward_2.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        LackStars();
                    });
                }
                else if (currentStar >= 15)
                {
                    ActivateReward(Reward_1);
                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        popup.DailyChapterRewardPopup(0);
                        Reward_1.gameObject.SetActive(false);
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        LackStars();
                    });
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        LackStars();
                    });
                }
                else if (currentStar < 15)
                {
                    EventDelegate.Add(Reward_1.onClick, delegate ()
                    {
                        LackStars();
                    });
                    EventDelegate.Add(Reward_2.onClick, delegate ()
                    {
                        LackStars();
                    });
                    EventDelegate.Add(Reward_3.onClick, delegate ()
                    {
                        LackStars();
                    });
                }
            }
        }


    }

    /// <summary>
    /// Only does work after GetStar sets bCalculate; before that the bar keeps the fill set in
    /// OnEnable.
    /// </summary>
    void Update()
    {
        if (bCalculate)
        {
            CalculateTime += Time.deltaTime / 1f;
            // Example: startStar 17, currentStar 20, CalculateTime 0.5 gives 18.5, so the fill is
            // 18.5/54.
            starGuage = Mathf.Lerp(startStar, currentStar, CalculateTime);
            Progress.fillAmount = (float)starGuage / (float)totalStar;

            // Mathf.Lerp clamps its parameter to 0..1, so once CalculateTime reaches 1 the gauge
            // sits at currentStar and this stops the animation.
            if (starGuage == currentStar)
            {
                bCalculate = false;
            }

        }
    }

    /// <summary>
    /// Waits 2 seconds, then counts one star every 0.1 s until getStar catches up with
    /// nStars.Count, updating only the label. Three pending stars take 0.3 s before bCalculate
    /// hands the bar over to Update.
    /// </summary>
    public IEnumerator GetStar()
    {
        yield return new WaitForSeconds(2f);

        while (getStar < GameEngine.nStars.Count)
        {
            yield return new WaitForSeconds(0.10f);
            getStar++;
            currentStar++;
            sb.Remove(0, sb.Length);
            TotalStar.text = sb.AppendFormat(
                "{0}/{1}", 
                currentStar,
                totalStar).ToString();
        }

        bCalculate = true;
    }

    /// <summary>
    /// All four button states get the same sprite, so the highlighted look holds through hover,
    /// press and disable; the scale tween makes the button pulse.
    /// </summary>
    void ActivateReward(UIButton reward)
    {
        reward.GetComponent<UISprite>().spriteName = "Btn_ChapReward_Getable";
        reward.normalSprite = "Btn_ChapReward_Getable";
        reward.hoverSprite = "Btn_ChapReward_Getable";
        reward.disabledSprite = "Btn_ChapReward_Getable";
        reward.pressedSprite = "Btn_ChapReward_Getable";
        reward.GetComponent<TweenScale>().enabled = true;
    }

    /// <summary>
    /// Hides all three reward buttons without touching their handlers.
    /// </summary>
    public void ChangeToLockMent()
    {
        Reward_1.gameObject.SetActive(false);
        Reward_2.gameObject.SetActive(false);
        Reward_3.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resolves PopupManager by object name on each call rather than using the cached popup field.
    /// </summary>
    public void LackStars()
    {
        GameObject.Find("PopupManager").GetComponent<PopupManager>().LackStars();
    }


}
