/*
 * Holds one player's persistent progress as a single serializable object. It covers identity, gems
 * and item counts, stamina, timed special purchases, story and challenge chapter progress, daily
 * map stars, attendance rewards, skins and promotion flags. Almost all state sits in private
 * fields reached through small get/set methods. Chapter progress is kept as per-chapter arrays
 * sized when AddChapter runs. Every chapter and level query goes through GetChapter, which turns
 * an unknown level type or out-of-range chapter into null. Reward and skin entries are found by id
 * with a linear List.Find.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    //플레이어 저장 데이터: Data.pData, Player_IO가 파일로 저장한다
    [Serializable]
    public class PlayerData
    {
        #region types
        /// <summary>
        /// Progress of one chapter. The three arrays are parallel and indexed by the 0-based level
        /// within the chapter; all three get the length passed to the constructor.
        /// </summary>
        [Serializable]
        public class ChapterData
        {
            public bool bAvailable;
            public bool[] bCleared;
            public short[] nRating;
            public bool[] bHintPurchased;

            /// <summary>
            /// Leaves every array null, so AllClear and Rating need the fields filled before they
            /// are called.
            /// </summary>
            public ChapterData()
            {
            }

            public ChapterData(int levelCount, bool available)
            {
                bAvailable = available;
                bCleared = new bool[levelCount];
                nRating = new short[levelCount];
                bHintPurchased = new bool[levelCount];
            }

            /// <summary>
            /// True only when every level is cleared. A chapter with zero levels counts as all
            /// clear, because the loop never runs.
            /// </summary>
            public bool AllClear()
            {
                foreach (bool cleared in bCleared)
                {
                    if (!cleared)
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Sums the best star count of each level; for example, ratings {3, 2, 0} give 5.
            /// </summary>
            public int Rating()
            {
                int rating = 0;
                foreach (short stars in nRating)
                    rating += stars;
                return rating;
            }
        }

        //출석 보상: count번 받으면 (type 0: 스킨 value)
        [Serializable]
        public class RewardData
        {
            /// <summary>
            /// goal is how many counted days isRewardQualified needs. count grows by one per
            /// addRewardCount call, and giveReward sets bReceived.
            /// </summary>
            public int type;
            public int id;
            public int goal;
            public int value;
            public int count;
            public bool bReceived;
        }

        [Serializable]
        public class SkinInfo
        {
            public int id;
            public int price;
            public bool bPurchased;
        }
        #endregion

        #region vars
        /// <summary>
        /// uuid is new for each freshly made PlayerData and then travels with the save. id starts
        /// as the device identifier, can be replaced by SetID, and also serves as Nickname.
        /// </summary>
        private string uuid = Guid.NewGuid().ToString();
        private string id = SystemInfo.deviceUniqueIdentifier;
        private int language;

        private int cash;
        /// <summary>
        /// One slot per Items member, indexed by the member's number. With Hint as the only member
        /// the array has length 1.
        /// </summary>
        private int[] items = new int[Enum.GetValues(typeof(Items)).Length];   // by Items id

        /// <summary>
        /// A new save starts with 5 stamina and its refill clock set to the moment of creation.
        /// </summary>
        private short stamina = 5;
        private long staminaUpdateTime = DateTime.Now.Ticks;

        private bool bPurchasedGame;
        /// <summary>
        /// A pid's presence in the dictionary means it is purchased; the value is the local time of
        /// the latest purchase in ticks.
        /// </summary>
        private Dictionary<string, long> specialItems = new Dictionary<string, long>();    // pid -> purchase ticks

        private List<ChapterData> chapters = new List<ChapterData>();             // story
        private List<ChapterData> challengeChapters = new List<ChapterData>();

        private Dictionary<string, int> dailyStars = new Dictionary<string, int>();    // mapid -> stars
        /// <summary>
        /// Three daily map reward flags, cleared together with dailyStars by ResetDailyStars.
        /// </summary>
        private bool[] dailyMapRewards = new bool[3];
        private long dailyResetTime;
        private string dailyResetTimeString = string.Empty;

        private List<RewardData> rewards = new List<RewardData>();
        private long lastRewardTime;

        private List<SkinInfo> skins = new List<SkinInfo>();

        private bool[] downloadRewards = new bool[4];       // FreeSolutionPopup games
        private bool bLiked;

        public Dictionary<string, int> playData = new Dictionary<string, int>();

        //PopupManager.OptionsAndShopScene.cs
        public string Profile_Name = string.Empty;
        public long LastPlayTime;
        public long LastStaminaTime;
        public bool[] DiscountTime = new bool[3];
        public long[] Discount = new long[3];
        public int[] Flag = new int[5];                     // [4]: shared
        #endregion

        #region id
        public string GetUUID()
        {
            return uuid;
        }

        public string GetID()
        {
            return id;
        }

        public void SetID(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Returns the same field as GetID, so SetID also changes the nickname.
        /// </summary>
        public string Nickname
        {
            get { return id; }
        }

        public void SetLanguage(int language)
        {
            this.language = language;
        }
        #endregion

        #region cash and items
        public int GetCash()
        {
            return cash;
        }

        public void AddCash(int amount)
        {
            cash += amount;
        }

        /// <summary>
        /// Subtracts with no lower bound. If the balance must stay at or above zero, check GetCash
        /// first.
        /// </summary>
        public void UseCash(int amount)
        {
            cash -= amount;
        }

        /// <summary>
        /// A second view of the cash field: AddCash, UseCash and this property all change the same
        /// value.
        /// </summary>
        public int Gem
        {
            get { return cash; }
            set { cash = value; }
        }

        public int GetItemCount(Items item)
        {
            return items[(int)item];
        }

        public void AddItem(Items item, int count)
        {
            items[(int)item] += count;
        }

        public void UseItem(Items item)
        {
            // Decrements with no lower bound, like UseCash.
            items[(int)item]--;
        }
        #endregion

        #region stamina
        public short GetStamina()
        {
            return stamina;
        }

        public void AddStamina()
        {
            stamina++;
        }

        public void AddStamina(short amount)
        {
            stamina += amount;
        }

        public void UseStamina()
        {
            // Decrements with no lower bound, so a caller checks GetStamina or IsInfStamina first
            // if stamina must not go negative.
            stamina--;
        }

        public int Stamina
        {
            get { return stamina; }
            // The setter casts to short in an unchecked context, so a value above 32767 wraps to a
            // negative count.
            set { stamina = (short)value; }
        }

        public void SetStaminaUpdateTime()
        {
            staminaUpdateTime = DateTime.Now.Ticks;
        }

        public long GetStaminaUpdateTime()
        {
            return staminaUpdateTime;
        }

        //1일 무한 스태미나, 또는 영구
        public bool IsInfStamina()
        {
            // Only tests whether the daily pid is present. The stored purchase time is not
            // compared here, so the flag lasts until SetInfStamina(false) or SIUnPurchaseSpcItem
            // removes the pid.
            return SICheckPurchased(Data.strISpid) || IsPermInfStamina();
        }

        //영구 무한 스태미나 (퍼펙트 패키지 포함)
        public bool IsPermInfStamina()
        {
            return SICheckPurchased(Data.strPermISpis) || SICheckPurchased("stellarfox_item_perfect_package");
        }

        public void SetInfStamina(bool on)
        {
            if (on)
                SIPurchaseSpcItem(Data.strISpid);
            else
                SIUnPurchaseSpcItem(Data.strISpid);
        }
        #endregion

        #region special items
        public void SIPurchaseSpcItem(string pid)
        {
            // Buying the same pid again only overwrites the time with the newest purchase.
            specialItems[pid] = DateTime.Now.Ticks;
        }

        public void SIUnPurchaseSpcItem(string pid)
        {
            specialItems.Remove(pid);
        }

        public bool SICheckPurchased(string pid)
        {
            return specialItems.ContainsKey(pid);
        }

        public long SIGetPurchasedTime(string pid)
        {
            // A pid never bought returns 0, because TryGetValue leaves the out value at its
            // default.
            long time;
            specialItems.TryGetValue(pid, out time);
            return time;
        }

        //광고 제거
        public bool PurchasedGame()
        {
            return bPurchasedGame;
        }

        public void BuyGame()
        {
            bPurchasedGame = true;
        }
        #endregion

        #region chapters and levels
        List<ChapterData> GetChapters(int levelType)
        {
            // 0 selects the story list and 1 the challenge list. Any other level type gives null,
            // which GetChapter and getChapterCount turn into null and 0.
            switch (levelType)
            {
                case 0:
                    return chapters;
                case 1:
                    return challengeChapters;
            }
            return null;
        }

        ChapterData GetChapter(int chapter, int levelType)
        {
            List<ChapterData> list = GetChapters(levelType);
            // The single bounds check for all chapter queries: a chapter outside 0..Count-1 yields
            // null, and callers then return false, 0 or do nothing.
            if (list == null || chapter < 0 || chapter >= list.Count)
                return null;
            return list[chapter];
        }

        public int getChapterCount(int levelType)
        {
            List<ChapterData> list = GetChapters(levelType);
            return list == null ? 0 : list.Count;
        }

        //chapterInfo[0]: 스테이지 수. 첫 스토리 챕터만 처음부터 열려 있다
        public void AddChapter(int[] chapterInfo, int levelType)
        {
            // Only chapterInfo[0] is read. For example, the first story chapter added with 20
            // levels starts open, while later story chapters and every challenge chapter start
            // locked until UnlockChapter.
            List<ChapterData> list = GetChapters(levelType);
            list.Add(new ChapterData(chapterInfo[0], levelType == 0 && list.Count == 0));
        }

        public bool GetChapterAvailability(int chapter, int levelType)
        {
            ChapterData data = GetChapter(chapter, levelType);
            return data != null && data.bAvailable;
        }

        public void UnlockChapter(int chapter, int levelType)
        {
            ChapterData data = GetChapter(chapter, levelType);
            if (data != null)
                data.bAvailable = true;
        }

        public bool isChapterAllClear(int chapter, int levelType)
        {
            ChapterData data = GetChapter(chapter, levelType);
            return data != null && data.AllClear();
        }

        public int GetClearedChapters(int levelType)
        {
            // Counts chapters whose levels are all cleared; by AllClear's rule a chapter with no
            // levels counts too.
            int count = 0;
            for (int i = 0; i < getChapterCount(levelType); i++)
            {
                if (isChapterAllClear(i, levelType))
                    count++;
            }
            return count;
        }

        public int GetChapterRating(int chapter, int levelType)
        {
            ChapterData data = GetChapter(chapter, levelType);
            return data == null ? 0 : data.Rating();
        }

        public int GetTotalRating(int levelType)
        {
            int rating = 0;
            for (int i = 0; i < getChapterCount(levelType); i++)
                rating += GetChapterRating(i, levelType);
            return rating;
        }

        //열린 챕터의 첫 스테이지, 그리고 앞 스테이지를 깬 스테이지
        public bool GetLevelAvailability(int chapter, int level, int levelType)
        {
            // level must be within 0..levelCount-1, or the array index throws. Example: with
            // bCleared {true, false, false}, level 1 is open because level 0 is cleared, and level
            // 2 is closed unless it was itself already cleared.
            ChapterData data = GetChapter(chapter, levelType);
            if (data == null || !data.bAvailable)
                return false;
            return level == 0 || data.bCleared[level - 1] || data.bCleared[level];
        }

        public int GetLevelRating(int chapter, int level, int levelType)
        {
            ChapterData data = GetChapter(chapter, levelType);
            return data == null ? 0 : data.nRating[level];
        }

        public bool isLevelClear(int levelType, int chapter, int level)
        {
            ChapterData data = GetChapter(chapter, levelType);
            return data != null && data.bCleared[level];
        }

        //최고 기록만 남긴다
        public void SetLevelClear(int chapter, int level, short stars, int levelType)
        {
            // An unknown chapter is ignored. Otherwise the cleared flag is always set; for
            // example, a stored 2 stars stays 2 after a 1-star clear and becomes 3 after a 3-star
            // clear.
            ChapterData data = GetChapter(chapter, levelType);
            if (data == null)
                return;
            data.bCleared[level] = true;
            if (stars > data.nRating[level])
                data.nRating[level] = stars;
        }

        //이번 클리어에서 모은 별
        public List<int> GetClearStar(int levelType, int chapter, int level)
        {
            // Builds a new list copied from GameEngine.nStars, so changing the result leaves the
            // engine's values untouched.
            return new List<int>(GameEngine.nStars);
        }

        public bool CheckHintPurchace(int chapter, int level, int levelType)
        {
            ChapterData data = GetChapter(chapter, levelType);
            return data != null && data.bHintPurchased[level];
        }

        public void PurchaceHint(int chapter, int level, int levelType)
        {
            ChapterData data = GetChapter(chapter, levelType);
            if (data != null)
                data.bHintPurchased[level] = true;
        }
        #endregion

        #region daily maps
        public int GetDailyStar(string mapid)
        {
            int stars;
            // A map with no record gives 0 stars.
            dailyStars.TryGetValue(mapid, out stars);
            return stars;
        }

        public void SetDailyStar(int stars, string mapid)
        {
            // Overwrites rather than keeping the best, so a later lower score replaces a higher
            // one.
            dailyStars[mapid] = stars;
        }

        public int GetAllDailyStars()
        {
            int stars = 0;
            foreach (int s in dailyStars.Values)
                stars += s;
            return stars;
        }

        //새 날의 맵: 별과 보상을 처음으로
        public void ResetDailyStars()
        {
            // A new array is assigned, so all three reward flags return to false.
            dailyStars.Clear();
            dailyMapRewards = new bool[3];
        }

        public bool CheckDailyMapReward(int index)
        {
            // index must be 0..2.
            return dailyMapRewards[index];
        }

        public void SetDailyMapReward(int index, bool received)
        {
            dailyMapRewards[index] = received;
        }

        public long GetDailyResetTime()
        {
            return dailyResetTime;
        }

        public void SetDailyResetTime(long ticks)
        {
            dailyResetTime = ticks;
        }

        public string GetDailyResetTimeString()
        {
            return dailyResetTimeString;
        }

        public void SetDailyResetTimeString(string time)
        {
            dailyResetTimeString = time;
        }
        #endregion

        #region daily reward
        RewardData GetReward(int id)
        {
            return rewards.Find(r => r.id == id);
        }

        public void AddReward(int type, int id, int goal, int value)
        {
            // Duplicate ids are ignored, so adding the same reward again keeps its count and
            // bReceived.
            if (GetReward(id) != null)
                return;

            RewardData reward = new RewardData();
            reward.type = type;
            reward.id = id;
            reward.goal = goal;
            reward.value = value;
            rewards.Add(reward);
        }

        //하루에 한 번
        public bool isRewardAvailable()
        {
            // Compares local calendar dates. A lastRewardTime of 0 is year 1, so a new save can
            // always claim; a claim at 23:59 allows the next one at 00:00.
            return DateTime.Now.Date > new DateTime(lastRewardTime).Date;
        }

        public void addRewardCount(int id)
        {
            // The id must already exist. Stamping lastRewardTime is what makes isRewardAvailable
            // false for the rest of the day.
            GetReward(id).count++;
            lastRewardTime = DateTime.Now.Ticks;
        }

        public int getCurrentRewardCount(int id)
        {
            RewardData reward = GetReward(id);
            return reward == null ? 0 : reward.count;
        }

        public bool isRewardQualified(int id)
        {
            RewardData reward = GetReward(id);
            // Example: goal 7 with count 7 qualifies; an unknown id never qualifies.
            return reward != null && reward.count >= reward.goal;
        }

        public bool receivedCurrentReward(int id)
        {
            RewardData reward = GetReward(id);
            return reward != null && reward.bReceived;
        }

        public void giveReward(int id)
        {
            RewardData reward = GetReward(id);
            // Type 0 grants the skin whose id is value, and that skin must already exist. Other
            // types only mark the reward received here.
            if (reward.type == 0)
                PurchaseSkin(reward.value);
            reward.bReceived = true;
        }
        #endregion

        #region skins
        SkinInfo GetSkin(int id)
        {
            return skins.Find(s => s.id == id);
        }

        public void AddSkin(int price, int id)
        {
            // A duplicate id is ignored and keeps its old price and purchase state; SetSkinPrice
            // is the way to change the price.
            if (GetSkin(id) != null)
                return;

            SkinInfo skin = new SkinInfo();
            skin.id = id;
            skin.price = price;
            skins.Add(skin);
        }

        public void SetSkinPrice(int price, int id)
        {
            // The id must already exist, as it must for getSkinCost and PurchaseSkin.
            GetSkin(id).price = price;
        }

        public int getSkinCost(int id)
        {
            return GetSkin(id).price;
        }

        public bool isSkinPurchased(int id)
        {
            SkinInfo skin = GetSkin(id);
            return skin != null && skin.bPurchased;
        }

        public void PurchaseSkin(int id)
        {
            GetSkin(id).bPurchased = true;
        }
        #endregion

        #region promotion
        public bool CheckDownloadReward(int index)
        {
            // Four entries, so index must be 0..3.
            return downloadRewards[index];
        }

        public void GetDownloadGameReward(int index, bool received)
        {
            // Only records the flag for that index.
            downloadRewards[index] = received;
        }

        public bool CheckShared()
        {
            // The shared state lives in Flag[4] of the public Flag array, so anything writing Flag
            // can change it.
            return Flag[4] != 0;
        }

        public void ShareGame()
        {
            Flag[4] = 1;
        }

        public bool CheckLiked()
        {
            return bLiked;
        }

        public void LikePage()
        {
            bLiked = true;
        }
        #endregion
    }
}
