/*
 * Keeps one player's progress and settings in a single string-keyed dictionary. The dictionary is
 * loaded from PlayerPrefs as MiniJSON text under "UserInfo" and written back there. The instance
 * property builds it lazily on first use, and each get/set pair afterwards reads or edits it in
 * memory only, so nothing persists until save() runs. Integers are stored as long because MiniJSON
 * reads whole JSON numbers back as long, which lets the (int)(long) unboxing work both before and
 * after a reload. Several getters insert a default when their key is missing, and the life,
 * experience, shop and event methods call each other, so one setter can change several keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


public class Saves  {
	/// <summary>
	/// Root of the save. Values loaded from JSON have MiniJSON's shapes (nested
	/// Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string). Values set in
	/// this session may be other types, such as float or Dictionary&lt;string, int&gt;, until the
	/// next reload.
	/// </summary>
	private Dictionary<string, object> userInfo;
	
	private static Saves _instance = null;
	public static Saves instance {
		get { 
			// The stored JSON is read only on first access; an absent key gives an empty string,
			// which recreate turns into an empty dictionary.
			if (_instance == null) _instance = new Saves( PlayerPrefs.GetString("UserInfo", string.Empty));
			return _instance; 
		}
	}
	/// <summary>
	/// True once a non-empty UserInfo string is in PlayerPrefs; it reads PlayerPrefs directly, so
	/// unsaved changes in memory don't count.
	/// </summary>
	public static bool isSaveCreated(){
		return PlayerPrefs.GetString("UserInfo", string.Empty).Length>0;
	}
	public Saves(string str){
		recreate(str);
		// These getters insert Level 1 and Score 0 when missing, so even a brand-new save holds
		// both keys.
		getLevel();
		getScore();
	}
	public void recreate(string str){
		if(str.Length==0){
			userInfo = new Dictionary<string, object>();
		}else{
			// The as cast gives null if the top-level JSON is not an object.
			userInfo = (MiniJSON.Json.Deserialize( str) as Dictionary<string, object>);
		}
	}
	/// <summary>
	/// Writes the whole dictionary at once and flushes PlayerPrefs; it is the only method here that
	/// writes the UserInfo key.
	/// </summary>
	public void save(){
		string save = MiniJSON.Json.Serialize(userInfo);
		PlayerPrefs.SetString("UserInfo", save);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Gives the same JSON that save() would write, without touching PlayerPrefs.
	/// </summary>
	public string getStrSave(){
		string save = MiniJSON.Json.Serialize(userInfo);
		return save;
	}

    public static void setPVPChallenges(string s)
    {
        // Kept under its own PlayerPrefs key, outside the UserInfo JSON, so save() and recreate()
        // never touch it.
        PlayerPrefs.SetString("PVPChallenges", s);
    }
    public static string getPVPChallenges()
    {
        return PlayerPrefs.GetString("PVPChallenges", string.Empty);
    }

    /// <summary>
    /// Counts questions whose right-answer total has reached the learning threshold and whose
    /// configured difficulty equals dif. With a threshold of 3 and totals {a:3, b:2, c:5}, where a
    /// has difficulty 1 and c difficulty 2, dif 1 gives 1: b is below the threshold and c has the
    /// other difficulty.
    /// </summary>
    public int getCountLearnedQuestionsWithDif(int dif)
    {
        Dictionary<string, int> fProgress = getQuestionRightAnswers();
        int res = 0;
        int rightAnswersToLearn = ConfigManager.rightAnswersToLearn();
        foreach (KeyValuePair<string, int> pair in fProgress)
        {
            if (pair.Value >= rightAnswersToLearn)
            {
                Question q = ConfigManager.instance.getQuestionById(pair.Key);
                if (q.difficulty == dif)
                {
                    res++;
                }
            }
        }
        return res;
    }
    /// <summary>
    /// Returns the live per-question dictionary held in the save, so callers that edit it change
    /// the save directly; it reads through instance, the singleton, rather than through this
    /// object.
    /// </summary>
    public Dictionary<string, int> getQuestionRightAnswers()
    {
        Dictionary<string, int> qlist = new Dictionary<string, int>();
        if (instance.userInfo.ContainsKey("QuestionRightAnswers"))
        {
            // After a JSON load the value is a Dictionary<string, object> with long counts. It is
            // converted once to Dictionary<string, int> and put back, so later calls take this
            // first branch and share one object.
            if (instance.userInfo["QuestionRightAnswers"].GetType() == qlist.GetType())
            {
                qlist = (Dictionary<string, int>)instance.userInfo["QuestionRightAnswers"];
            }else
            {
                qlist = new Dictionary<string, int>();
                Dictionary<string, object> qlistO = (Dictionary<string, object>)instance.userInfo["QuestionRightAnswers"];
                foreach (KeyValuePair<string, object> p in qlistO)
                {
                    qlist.Add(p.Key, Convert.ToInt32(p.Value));
                }
                instance.userInfo.Remove("QuestionRightAnswers");
                instance.userInfo.Add("QuestionRightAnswers", qlist);
            }
        }else
        {
            // A missing entry is created empty and stored, so the returned dictionary is the one
            // that will be saved.
            instance.userInfo.Add("QuestionRightAnswers", qlist);
        }
        return qlist;
    }
    /// <summary>
    /// Adds count right answers and returns true only when this call moves the question across the
    /// learning threshold. With a threshold of 3, a stored 2 plus 1 gives 3 and true; a stored 3
    /// plus 1 gives 4 and false, because the question was already learned.
    /// </summary>
    public bool addQuestionRightAnswers(string questionId, int count)
    {
        Dictionary<string, int> qlist = getQuestionRightAnswers();
        if (qlist.ContainsKey(questionId))
        {
            int cLast = qlist[questionId];
            qlist.Remove(questionId);
            qlist.Add(questionId, cLast + count );
            if(cLast< ConfigManager.rightAnswersToLearn() && qlist[questionId] >= ConfigManager.rightAnswersToLearn()){
                return true;
            }
        }else
        {
            // A question seen for the first time counts as learned at once if count alone reaches
            // the threshold.
            qlist.Add(questionId, count);
            if (count >= ConfigManager.rightAnswersToLearn())
            {
                return true;
            }
        }
        return false;
    }

    //shopItems
    public Dictionary<string, ShopItem> getShopItems()
    {
        // Builds ShopItem objects from the stored per-item dictionaries, keyed by item_id; an
        // empty dictionary comes back when no item was ever stored.
        Dictionary<string, ShopItem> siList = new Dictionary<string, ShopItem>();
        if (instance.userInfo.ContainsKey("shopItems"))
        {
            Dictionary<string, object> qlistO = (Dictionary<string, object>)instance.userInfo["shopItems"];
            foreach (KeyValuePair<string, object> p in qlistO)
            {
                ShopItem si = ShopItem.fromDict((Dictionary<string, object>)p.Value);
                
                siList.Add(si.item_id, si);
            }
        }
        return siList;
    }
    /// <summary>
    /// Same scan as the parameterless overload, but keeps only the entry whose item_id equals
    /// forItemId, so the result holds zero or one item.
    /// </summary>
    public Dictionary<string, ShopItem> getShopItems(string forItemId)
    {
        Dictionary<string, ShopItem> siList = new Dictionary<string, ShopItem>();
        if (instance.userInfo.ContainsKey("shopItems"))
        {
            Dictionary<string, object> qlistO = (Dictionary<string, object>)instance.userInfo["shopItems"];
            foreach (KeyValuePair<string, object> p in qlistO)
            {
                ShopItem si = ShopItem.fromDict((Dictionary<string, object>)p.Value);
                if (si.item_id.Equals(forItemId))
                {
                    siList.Add(si.item_id, si);
                }
            }
        }
        return siList;
    }

    /// <summary>
    /// Applies a purchased or granted item to the save; count, when non-zero, overrides the item's
    /// own item_number.
    /// </summary>
    public void addShopItem(ShopItem si, int count = 0)
    {
        if (si == null) return;
        // Non-consumables change only the unlimited-lives flag, and only for item_endless_lifes;
        // any other non-consumable is not recorded here.
        if (si.consume == false)
        {
            if (si.item_id.Equals("item_endless_lifes"))
            {
                setUnlimLifes(true);
            }
        }else
        {
            // Life items are applied through count alone, so with the default count of 0 they
            // change nothing.
            if (si.item_type.Equals("life"))
            {
                if (si.item_id.Equals("item_max_lifes"))
                {
                    // If lives are full, GetLifeTime is set to now before the maximum is raised.
                    // After the raise lives are no longer full, and setLife would not have stamped
                    // the time for this change.
                    if (getLife() == getMaxLife())
                    {
                        setGetLifeTime(DateTime.UtcNow);    
                    }
                    addMaxLife(count);
                }else
                {
                    addLife(count);
                }
            }else
            {
                // Other consumables stack in a "shopItems" dictionary keyed by item_id, each entry
                // kept in toDict form so it serializes with the rest of the save.
                Dictionary<string, object> shopItemsNew;
                if (instance.userInfo.ContainsKey("shopItems"))
                {
                    shopItemsNew = (Dictionary<string, object>)instance.userInfo["shopItems"];
                }else
                {
                    shopItemsNew = new Dictionary<string, object>();
                    instance.userInfo.Add("shopItems", shopItemsNew);
                }
                if (shopItemsNew.ContainsKey(si.item_id))
                {
                    ShopItem shopItem = ShopItem.fromDict((Dictionary<string, object>)shopItemsNew[si.item_id]);
                    // With 3 stored and an item_number of 5, the total becomes 8 when count is 0,
                    // or 5 when count is 2.
                    if (count == 0)
                    {
                        shopItem.item_number += si.item_number;
                    }
                    else
                    {
                        shopItem.item_number += count;
                    }
                    shopItemsNew[si.item_id] = shopItem.toDict();
                }else
                {
                    ShopItem shopItem = ShopItem.fromDict(si.toDict());
                    // A new entry takes count as its number when count is non-zero, otherwise the
                    // item's own item_number.
                    if (count != 0)
                    {
                        shopItem.item_number = count;
                    }
                    shopItemsNew.Add(shopItem.item_id, shopItem.toDict());
                }
            }
        }
    }

    //LevelCompliteTime
    public void setLastLevelCompliteTime(int levelNumber)
    {
        // Stores the current UTC time as invariant-culture text in the d/M/yyyy HH:mm:ss format,
        // which getLastLevelCompliteTime parses back with the same pattern.
        string name = "LastLevelCompliteTime_" + levelNumber;
        string timeDate = System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:d/M/yyyy HH:mm:ss}", DateTime.UtcNow);
        if (instance.userInfo.ContainsKey(name))
        {
            instance.userInfo[name] = timeDate;
        }
        else
        {
            instance.userInfo.Add(name, timeDate);
        }
    }
    public DateTime getLastLevelCompliteTime(int levelNumber)
    {
        string name = "LastLevelCompliteTime_" + levelNumber;
        if (instance.userInfo.ContainsKey(name))
        {
            return DateTime.ParseExact((string)instance.userInfo[name], "d/M/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            // A level with no stored time returns the fixed fallback below, far in the past, so
            // the time elapsed since it is large.
            return new DateTime(1970, 1, 1, 0, 0, 0);
        }
    }
    public void setGetLifeTime(DateTime time)
    {
        string name = "GetLifeTime";
        // The given time is formatted as is, with no conversion to UTC, and seconds are the finest
        // unit kept.
        string timeDate = System.String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:d/M/yyyy HH:mm:ss}", time);
        if (instance.userInfo.ContainsKey(name))
        {
            instance.userInfo[name] = timeDate;
        }
        else
        {
            instance.userInfo.Add(name, timeDate);
        }
    }
    public DateTime getGetLifeTime()
    {
        string name = "GetLifeTime";
        if (instance.userInfo.ContainsKey(name))
        {
            return DateTime.ParseExact((string)instance.userInfo[name], "d/M/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            // No stamp yet gives the same far-past fallback as getLastLevelCompliteTime.
            return new DateTime(1970, 1, 1, 0, 0, 0);
        }
    }

    /// <summary>
    /// Returns the first stored event whose event_type equals type and that passes three checks, or
    /// null. A task_event must still have an uncompleted level unless old is set. The event must
    /// not have ended, its end being startTime plus event_duration minutes, unless old is set. It
    /// must also have started unless future is set. An event that started 10 minutes ago with a
    /// 30-minute duration has 1200 s left and 600 s elapsed, so default flags return it.
    /// </summary>
    public EventItem getCurrentEventInfoForType(string type, bool old = false, bool future = false)
    {
        if (instance.userInfo.ContainsKey("CurrentEventInfo"))
        {
            List<object> eventInfos = (List<object>)instance.userInfo["CurrentEventInfo"];
            for (int i = 0; i < eventInfos.Count; i++)
            {
                EventItem evI = EventItem.fromDictForSave((Dictionary<string, object>)eventInfos[i]);
                // Entries that fromDictForSave cannot turn into an EventItem are skipped.
                if (evI != null)
                {
                    bool levelComliteOrNotEvent = false;
                    // The flag is set if any level is still false; when all levels are complete it
                    // stays false and the event is skipped.
                    if (evI.event_type.Equals("task_event") && !old)
                    {
                        for (int t = 0; t < evI.levelComplited.Length; t++)
                        {
                            if (!evI.levelComplited[t])
                            {
                                levelComliteOrNotEvent = true;
                            }
                        }
                    }else
                    {
                        levelComliteOrNotEvent = true;
                    }
                    double secFromOff = (evI.startTime.AddMinutes(evI.event_duration) - DateTime.UtcNow).TotalSeconds;
                    double secFromStart = (DateTime.UtcNow - evI.startTime).TotalSeconds;
                    if (evI.event_type.Equals(type) && levelComliteOrNotEvent)
                    {
                        if (secFromOff > 0 || old)
                        {
                            if (future || secFromStart > 0)
                            {
                                return evI;
                            }
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Same selection as getCurrentEventInfoForType, but matched on typeId instead of event_type.
    /// </summary>
    public EventItem getCurrentEventInfoForId(eEventItemType id, bool old = false, bool future = false)
    {
        if (instance.userInfo.ContainsKey("CurrentEventInfo"))
        {
            List<object> eventInfos = (List<object>)instance.userInfo["CurrentEventInfo"];
            for (int i = 0; i < eventInfos.Count; i++)
            {
                EventItem evI = EventItem.fromDictForSave((Dictionary<string, object>)eventInfos[i]);
                if (evI != null)
                {
                    bool levelComliteOrNotEvent = false;
                    if (evI.event_type.Equals("task_event") && !old)
                    {
                        for (int t = 0; t < evI.levelComplited.Length; t++)
                        {
                            if (!evI.levelComplited[t])
                            {
                                levelComliteOrNotEvent = true;
                            }
                        }
                    }else
                    {
                        levelComliteOrNotEvent = true;
                    }
                    double secFromOff = (evI.startTime.AddMinutes(evI.event_duration) - DateTime.UtcNow).TotalSeconds;
                    double secFromStart = (DateTime.UtcNow - evI.startTime).TotalSeconds;
                    if (evI.typeId==id && levelComliteOrNotEvent)
                    {
                        if (secFromOff > 0 || old)
                        {
                            if (future || secFromStart > 0)
                            {
                                return evI;
                            }
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Keeps at most one stored event per event_type. An existing entry of the same type is removed
    /// and the new dictionary appended at the end; otherwise the new dictionary is simply appended.
    /// Null input is ignored, and info must carry an event_type string.
    /// </summary>
    public void ChangeEventInfo(Dictionary<string, object> info)
    {
        if (info == null)
            return;
        if (!userInfo.ContainsKey("CurrentEventInfo"))
        {
            // The first event creates the list here and is added by the last line, after the if.
            userInfo.Add("CurrentEventInfo", new List<object>());
        }else
        {
            List<object> eventInfo = (List<object>)userInfo["CurrentEventInfo"];
            string evType = (string)info["event_type"];
            for (int i = 0; i < eventInfo.Count; i++)
            {
                string evType2 = (string)((Dictionary<string, object>)eventInfo[i])["event_type"];
                if (evType.Equals(evType2))
                {
                    eventInfo.RemoveAt(i);
                    eventInfo.Add(info);
                    return;
                }
            }
        }
        ((List<object>)instance.userInfo["CurrentEventInfo"]).Add(info);
    }
    /// <summary>
    /// Returns, in stored order, every stored event that is running now and, for task_event, still
    /// has an uncompleted level; there are no old or future options here.
    /// </summary>
    public List<EventItem> getActiveEventsInfo()
    {
        if (userInfo.ContainsKey("CurrentEventInfo"))
        {
            List<object> eventInfos = (List<object>)userInfo["CurrentEventInfo"];
            List<EventItem> evis = new List<EventItem>();
            for (int i = 0; i < eventInfos.Count; i++)
            {
                EventItem evI = EventItem.fromDictForSave((Dictionary<string, object>)eventInfos[i]);
                if (evI != null)
                {
                    bool levelComliteOrNotEvent = false;
                    if (evI.event_type.Equals("task_event"))
                    {
                        for (int t = 0; t < evI.levelComplited.Length; t++)
                        {
                            if (!evI.levelComplited[t])
                            {
                                levelComliteOrNotEvent = true;
                            }
                        }
                    }
                    else
                    {
                        levelComliteOrNotEvent = true;
                    }
                    // The first value is seconds until the event ends and the second seconds since
                    // it started; both must be positive.
                    double secFromStart = (evI.startTime.AddMinutes(evI.event_duration) - DateTime.UtcNow).TotalSeconds;
                    double secFromNow = (DateTime.UtcNow - evI.startTime).TotalSeconds;
                    if (secFromStart > 0 && levelComliteOrNotEvent && secFromNow>0)
                    {
                        evis.Add(evI);
                    }
                }
            }
            return evis;
        }
        return new List<EventItem>();
    }
   

    //WordsLearned
    public void addWordsLearned(int count)
    {
        setWordsLearned(getWordsLearned() + count);
    }
    public void setWordsLearned(int count)
    {
        // Stored as long so the value has the same type it will have after a JSON reload.
        if (userInfo.ContainsKey("WordsLearned"))
        {
            userInfo["WordsLearned"] = (long)count;
        }
        else
        {
            userInfo.Add("WordsLearned", (long)count);
        }
    }
    public int getWordsLearned()
    {
        if (userInfo.ContainsKey("WordsLearned"))
        {
          return  (int)(long)userInfo["WordsLearned"];
        }
        else
        {
            return 0;
        }
    }

    //SessionNumber
    public void addSessionNumber(int count)
    {
        setSessionNumber(getSessionNumber() + count);
    }
    public void setSessionNumber(int count)
    {
        if (userInfo.ContainsKey("SessionNumber"))
        {
            userInfo["SessionNumber"] = (long)count;
        }
        else
        {
            userInfo.Add("SessionNumber", (long)count);
        }
    }
    public int getSessionNumber()
    {
        if (userInfo.ContainsKey("SessionNumber"))
        {
            return (int)(long)userInfo["SessionNumber"];
        }
        else
        {
            // A missing counter reads as 1, so the first addSessionNumber(1) stores 2.
            return 1;
        }
    }
    //gameTime
    public void addGameTime(int second)
    {
        setGameTime(getGameTime() + second);
    }
    public void setGameTime(int second)
    {
        if (userInfo.ContainsKey("GameTime"))
        {
            userInfo["GameTime"] = (long)second;
        }
        else
        {
            userInfo.Add("GameTime", (long)second);
        }
    }
    public int getGameTime()
    {
        // Unlike most getters here, this one writes the default 0 into the save.
        if (!userInfo.ContainsKey("GameTime"))
        {
            userInfo.Add("GameTime",(long)0);
        }
        return (int)(long)userInfo["GameTime"];
    }

    //OfferComplited
    public bool isOfferEventComplited(eOfferEventType t)
    {
        string name = "OfferEventComplited_" + ((int)t);
        // The flag is the key's presence alone; the stored value is never read.
        return userInfo.ContainsKey(name);
    }
    public void setOfferEventComplited(eOfferEventType t)
    {
        string name = "OfferEventComplited_" + ((int)t);
        // Add throws if the key already exists, so this must be called at most once per type for a
        // given save.
        userInfo.Add(name, 1);
    }


    //LevelProgress
    public void setLevelProgress(int level, List<int>  progress)
    {
        // An empty list is ignored, so earlier progress for the level stays.
        if (progress.Count == 0)
            return;
        // Progress is kept as a JSON string inside the save, so it is encoded twice when save()
        // runs.
        string prStr = Json.Serialize(progress);
        string name = "LevelProgress_" + level;
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = prStr;
        }
        else
        {
            userInfo.Add(name, prStr);
        }
    }
    public List<int> getLevelProgress(int level)
    {
        string name = "LevelProgress_" + level;
        string prStr =string.Empty;
        if (userInfo.ContainsKey(name))
        {
            prStr = (string)instance.userInfo[name];
        }
         if (prStr.Length==0)
        {
            return new List<int>();
        }else
        {
            // The inner JSON array yields long elements, which are converted to int one by one.
            List<object> prDict = (List<object>)Json.Deserialize(prStr);
            List<int> outL = new List<int>();
            for (int i = 0; i < prDict.Count; i++) {
                outL.Add((int)(long)prDict[i]);
            }
            return outL;
        }
    }

    //LevelTry
    public void setLevelTry(int level)
    {
        string name = "LevelTry_" + level;
        if (userInfo.ContainsKey(name))
        {
            // Only the marker 1 is stored, so repeated tries are not counted.
            userInfo[name] = 1L;
        }
        else
        {
            userInfo.Add(name, 1L);
        }
    }
    public bool getLevelTry(int level)
    {
        string name = "LevelTry_" + level;
        int complCount = 0;
        if (userInfo.ContainsKey(name))
        {
            complCount = (int)(long)userInfo[name];
        }
        return complCount>0;
    }

    //LevelComplites
    public void setLevelComplited(int level)
    {
        string name = "LevelComplited_" + level;
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = 1L;
        }else
        {
            userInfo.Add(name, 1L);
        }
        // Also advances LastComplitedLevel, which only moves up.
        setLastComplitedLevel(level);
    }
    public bool getLevelComplited(int level)
    {
        string name = "LevelComplited_" + level;
        int complCount = 0;
        if (userInfo.ContainsKey(name))
        {
            complCount = (int)(long)instance.userInfo[name];
        }
        return complCount > 0;
    }
    void setLastComplitedLevel(int lvlN)
    {
        // Keeps the highest completed level: with 5 stored, completing 3 leaves 5 and completing 7
        // stores 7.
        if (getLastComplitedLevel() < lvlN)
        {
            if (userInfo.ContainsKey("LastComplitedLevel"))
            {
                instance.userInfo["LastComplitedLevel"] = (long)lvlN;
            }
            else
            {
                instance.userInfo.Add("LastComplitedLevel", (long)lvlN);
            }
        }
    }
    public int getLastComplitedLevel()
    {
        if (userInfo.ContainsKey("LastComplitedLevel"))
        {
          return  (int)(long)instance.userInfo["LastComplitedLevel"];
        }else
        {
            return 0;
        }
    }

	public void addScore(int addScore){
		setScore(getScore() + addScore);
	}
	public void setScore(int newScore){
		string name = "Score";
		if(userInfo.ContainsKey(name)){
			userInfo[name] = (long)newScore;
		}else{
			userInfo.Add(name, (long)newScore);
		}
	}
	public int getScore(){
		string name = "Score";
		if (!userInfo.ContainsKey(name))
        {
			// A missing score is written as 0 before reading, so the key exists after this call.
			setScore(0);
		}
		return (int)(long)userInfo[name];
	}

	public bool addExperiense(int addExperiense) {
		return setExperiense(getExperiense() + addExperiense);
	}
	/// <summary>
	/// Stores the new total, then spends it on level-ups for as long as it reaches the experience
	/// needed for the next level. Returns whether any level-up happened.
	/// </summary>
	public bool setExperiense(int newExperiense) {
		string name = "Experiense";
		if(userInfo.ContainsKey(name)){
			userInfo[name] = (long)newExperiense;
		}else{
			userInfo.Add(name, (long)newExperiense);
		}
        bool userLevelUp = false;
        // With 100 needed for level 2 and 120 for level 3, setting 250 at level 1 leaves 150 at
        // level 2, then 30 at level 3, and stops there if level 4 needs more than 30.
        while (getExperiense() >= ConfigManager.getExperienseForLevel(getLevel() + 1))
        {
            userInfo[name] = (long)(getExperiense() - ConfigManager.getExperienseForLevel(getLevel() + 1));
            addLevel(1);
            UserLevel lvlInfo = ConfigManager.getInfoForLevel(getLevel());
            userLevelUp = true;
            // Each new level's bonus is applied. "max_life" raises the maximum lives by the
            // configured amount, and any other non-empty value names an offer whose six item slots
            // are granted through addShopItem with their counts.
            if (lvlInfo.level_bonus.Length > 0)
            {
                if (lvlInfo.level_bonus.Equals("max_life"))
                {
                    addMaxLife(ConfigManager.getCountLifesForLevelUp());
                }
                else
                {
                    OfferItem oi = ConfigManager.instance.getOfferItemForId(lvlInfo.level_bonus);
                    addShopItem(ConfigManager.instance.getShopItemForId(oi.item1), oi.item1_number);
                    addShopItem(ConfigManager.instance.getShopItemForId(oi.item2), oi.item2_number);
                    addShopItem(ConfigManager.instance.getShopItemForId(oi.item3), oi.item3_number);
                    addShopItem(ConfigManager.instance.getShopItemForId(oi.item4), oi.item4_number);
                    addShopItem(ConfigManager.instance.getShopItemForId(oi.item5), oi.item5_number);
                    addShopItem(ConfigManager.instance.getShopItemForId(oi.item6), oi.item6_number);
                }
            }
        }
        return userLevelUp;
	}
	public int getExperiense(){
		string name = "Experiense";
		if (userInfo.ContainsKey(name))
        {
			return (int)(long)userInfo[name];
		}else{
			return 0;
		}
	}
	public void addLife(int addLife) {
		setLife(getLife() + addLife);
	}
	public void setLife(int newLife) {
        // Under unlimited lives the requested value is ignored and life is set to the maximum.
        if (getUnlimLifes())
        {
            newLife = getMaxLife();
        }
        else
        {
            // Values at or below zero are clamped to 0 and reported. A value above the maximum is
            // stored unchanged, and is reported as a restore only when lives were below the
            // maximum.
            if (newLife <= 0)
            {
                newLife = 0;
                Analitycs.senEvent("Lifes_lack", string.Empty, string.Empty);
            }
            if (newLife > getMaxLife() && getLife() < getMaxLife())
            {
                Analitycs.senEvent("Lifes_restored", string.Empty, string.Empty);
            }
        }
		string name = "Life";
		if(userInfo.ContainsKey(name)){
            // The regeneration timestamp is set only when life drops from exactly the maximum;
            // with a maximum of 5, going from 5 to 4 stamps it, but going from 4 to 3 does not.
            if (((int)(long)userInfo[name] == getMaxLife()) && (newLife < (int)(long)userInfo[name]))
            {
                setGetLifeTime(DateTime.UtcNow);
            }
			userInfo[name] = (long)newLife;
		}else{
			userInfo.Add(name, (long)newLife);
		}
	}
	public int getLife(){
		string name = "Life";
		if (!userInfo.ContainsKey(name)){
			// A new save starts with full lives, taken from the configured starting maximum, and
			// writes that default.
			userInfo.Add(name, (long)ConfigManager.getStartMaxLife());
		}
		return (int)(long)userInfo[name];
	}
    
	public void addMaxLife(int addMaxLife) {
		setMaxLife(getMaxLife() + addMaxLife);
        // Under unlimited lives, life follows the new maximum at once.
        if (getUnlimLifes())
        {
            setLife(getMaxLife());
        }
	}
	public void setMaxLife(int newMaxLife) {
		string name = "MaxLife";
		if(userInfo.ContainsKey(name)){
			userInfo[name] = (long)newMaxLife;
		}else{
			userInfo.Add(name, (long)newMaxLife);
		}
    }
    public int getMaxLife(){
		string name = "MaxLife";
		if(userInfo.ContainsKey(name)){
			return (int)(long)userInfo[name];
		}else{
			// A missing maximum reads the configured start value without storing it.
			return  ConfigManager.getStartMaxLife();
		}
	}


	public void addLevel(int addLevel) {
		setLevel(getLevel() + addLevel);
	}
	public void setLevel(int newLevel) {
		string name = "Level";
		if(userInfo.ContainsKey(name)){
			userInfo[name] = (long)newLevel;
		}else{
			userInfo.Add(name, (long)newLevel);
		}
	}
	public int getLevel(){
		string name = "Level";
		if (!userInfo.ContainsKey(name)){
			// A missing level is written as 1 first.
			setLevel(1);
		}
		return (int)(long)userInfo[name];
	}


    // Player Settings
    public void setLatitide(float Latitide)
    {
        string name = "Latitide";
          if (userInfo.ContainsKey(name))
          {
              userInfo[name] = Latitide;
          }
          else
          {
              userInfo.Add(name, Latitide);
          }
    }
    public float getLatitide()
    {
        string name = "Latitide";
        if (userInfo.ContainsKey(name))
        {
            // Set in this session the value is a float, but after a JSON reload it comes back as a
            // double, so Convert.ToSingle handles both.
            return Convert.ToSingle(userInfo[name]);
        }
        else
        {
            return 0;
        }
    }

    public void setLongditute(float Longditute)
    {
        string name = "Longditute";
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = Longditute;
        }
        else
        {
            userInfo.Add(name, Longditute);
        }
    }
    public float getLongditute()
    {
        string name = "Longditute";
        if (userInfo.ContainsKey(name))
        {
            // Same float and double handling as getLatitide.
            return Convert.ToSingle(userInfo[name]);
        }
        else
        {
            return 0;
        }
    }

    public void setCity(string city)
    {
        string name = "City";
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = city;
        }
        else
        {
            userInfo.Add(name, city);
        }
    }
    public string getCity()
    {
        string name = "City";
        if (userInfo.ContainsKey(name))
        {
            // City, Country and GSPlayerId read as empty strings when never set.
            return (string)userInfo[name];
        }else
        {
            return string.Empty;
        }
    }

    public void setCountry(string country)
    {
        string name = "Country";
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = country;
        }
        else
        {
            userInfo.Add(name, country);
        }
    }
    public string getCountry()
    {
        string name = "Country";
        if (userInfo.ContainsKey(name))
        {
            return (string)userInfo[name];
        }
        else
        {
            return string.Empty;
        }
    }

    public void setGSPlayerId(string newPlayerId)
    {
        string name = "GSPlayerId";
          if (userInfo.ContainsKey(name))
          {
              userInfo[name] = newPlayerId;
          }
          else
          {
              userInfo.Add(name, newPlayerId);
          }
    }
    public string getGSPlayerId()
    {
        string name = "GSPlayerId";
        if (userInfo.ContainsKey(name))
        {
            return (string)userInfo[name];
        }
        else
        {
            return string.Empty;
        }
    }
    
    public void setSoundOn(bool m)
    {
        string name = "SoundOn";
          if (userInfo.ContainsKey(name))
          {
              // Booleans are stored as 1L or 0L, and only 1 reads as true.
              userInfo[name] = m?1L:0L;
          }
          else
          {
              userInfo.Add(name, m ? 1L : 0L);
          }
    }
    public bool getSoundOn()
    {
        string name = "SoundOn";
        if (userInfo.ContainsKey(name))
        {
            return ((int)(long)userInfo[name]==1);
        }
        else
        {
            // A never-set sound flag reads as on, as does the notify flag below.
            return true;
        }
    }

    public void setNotifyOn(bool m)
    {
        string name = "NotifyOn";
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = m ? 1L : 0L;
        }
        else
        {
            userInfo.Add(name, m ? 1L : 0L);
        }
    }
    public bool getNotifyOn()
    {
        string name = "NotifyOn";
        if (userInfo.ContainsKey(name))
        {
            return ((int)(long)userInfo[name] == 1);
        }
        else
        {
            return true;
        }
    }

    public void setUnlimLifes(bool m)
    {
        string name = "UnlimLifes" ;
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = m?1L:0L;
        }
        else
        {
            userInfo.Add(name, m?1L:0L);
        }
    }
    public bool getUnlimLifes()
    {
        string name = "UnlimLifes";
        if (userInfo.ContainsKey(name))
        {
            return ((int)(long)userInfo[name] == 1);
        }
        else
        {
            // Unlimited lives default to off until a non-consumable endless-lives item sets them.
            return false;
        }
    }

    public void setRateMeClicked(bool m)
    {
        string name = "RateMeClicked";
        if (userInfo.ContainsKey(name))
        {
            userInfo[name] = m ? 1L : 0L;
        }
        else
        {
            userInfo.Add(name, m ? 1L : 0L);
        }
    }
    public bool getRateMeClicked()
    {
        string name = "RateMeClicked";
        if (userInfo.ContainsKey(name))
        {
            return ((int)(long)userInfo[name] == 1);
        }
        else
        {
            return false;
        }
    }

    public void addOneCountShowRateMeBage()
    {
        string name = "countShowRateMeBage";
        if (userInfo.ContainsKey(name))
        {
            // The first call stores 1; later calls add one to the stored count.
            userInfo[name] = (long)(getCountShowRateMeBage() + 1);
        }
        else
        {
            userInfo.Add(name, 1L);
        }
    }
    public int getCountShowRateMeBage()
    {
        string name = "countShowRateMeBage";
        if (userInfo.ContainsKey(name))
        {
            return (int)(long)userInfo[name];
        }
        else
        {
            return 0;
        }
    }

    public static void setCost(string itemId, string cost)
    {
        // Prices live in PlayerPrefs under the item id itself, outside the UserInfo JSON.
        PlayerPrefs.SetString(itemId, cost);
    }
    public static string getCost(string itemId)
    {
        // The default is the configured item_old_price, and getShopItemForId runs even when a
        // price is stored, because the default argument is evaluated before the lookup.
        return PlayerPrefs.GetString(itemId, ConfigManager.instance.getShopItemForId(itemId).item_old_price); 
    }
       
}
