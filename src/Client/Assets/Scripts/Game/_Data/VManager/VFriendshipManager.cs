/*
 * Tracks per-character friendship points, ranking, medal count, honor points and max grade, keyed
 * by character asset ID, and turns friendship and ranking thresholds into stat bonuses. The
 * constructor reads five friendship point thresholds and five ranking limits from the asset
 * tables. When RegitByAID or RegistRankAID finds a threshold newly reached, it adds the matching
 * option value to a CharacterContainer pack or to AddedBatScrollTime. NetLoadData feeds each
 * server record through all five registration methods. Bonuses are only ever added, so the guards
 * that skip thresholds already reached keep them from stacking.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameData;
using GameAsset;
using HFramework;

public sealed class VFriendshipManager : Singleton<VFriendshipManager> 
{

	private Dictionary<int, int> friendShipApplyDic = new Dictionary<int, int> ();
	private Dictionary<int, int> rankApplyDic = new Dictionary<int, int> ();
	private Dictionary<int, int> medalApplyDic = new Dictionary<int, int> ();
	private Dictionary<int, int> honorApplyDic = new Dictionary<int, int> ();
	private Dictionary<int, int> maxGradeApplyDic = new Dictionary<int, int> ();

	/// <summary>
	/// Friendship point thresholds for grades, read from rows 1 to 5; the last one also caps the
	/// stored points.
	/// </summary>
	public int[] grade_huddle = new int[5];
	/// <summary>
	/// Ranking upper limits per tier; a rank above the last one earns no ranking bonus.
	/// </summary>
	public int[] rank_huddle = new int[5];
	private int grade_max;
	/// <summary>
	/// Running sum of BAT_SCROLL_RECOVERY option values from friendship thresholds reached.
	/// </summary>
	public int AddedBatScrollTime;
	public VFriendshipManager() 
	{
		AddedBatScrollTime = 0;
		for(int i = 0; i < 5; i++)
		{
			grade_huddle[i] = AssetManager.Instance.friendship_Info.FindIndex( i + 1 )._need_point;
			rank_huddle[i] = AssetManager.Instance.friendshipRank_Info.FindIndex( i + 1 )._ranking_max;
		}
		grade_max = grade_huddle [4];
	}
	public void NetLoadData(List<VGameData.VPacketUnitIntimacy> intimacyList) 
	{
		for (int i = 0;i < intimacyList.Count; i++) 
		{
			RegitByAID(intimacyList[i].CharAID, intimacyList[i].Intimacy);
			RegistRankAID (intimacyList[i].CharAID, intimacyList[i].Rank);
			RegitMedalAID(intimacyList[i].CharAID, intimacyList[i].MedalCnt);
			RegitHonorAID(intimacyList[i].CharAID, intimacyList[i].HonorPoint);
			RegitMaxGradeAID(intimacyList[i].CharAID, intimacyList[i].Grade);
		}

	}

	public void ClearData()
	{
		// Only the friendship and rank maps are emptied; the medal, honor and max-grade maps keep
		// their entries.
		friendShipApplyDic.Clear ();
		rankApplyDic.Clear ();
		AddedBatScrollTime = 0;
	}

	public int GetFriendshipValue(int _aID)
	{
		int res = 0;
		friendShipApplyDic.TryGetValue (_aID, out res);
		return res;
	}

	public int GetMedalValue(int _aID)
	{
		int res = 0;
		medalApplyDic.TryGetValue (_aID, out res);
		return res;
	}
	public int GetHonorValue(int _aID)
	{
		int res = 0;
		honorApplyDic.TryGetValue (_aID, out res);
		return res;
	}

	/// <summary>
	/// Returns the first threshold above the stored points, or the points themselves once every
	/// threshold is reached. Example: with thresholds 10, 50, 100, 200, 400 and 60 points, the
	/// result is 100.
	/// </summary>
	public int GetNextFriendshipHuddle(int _aID)
	{
		int res = 0;
		if(!friendShipApplyDic.TryGetValue(_aID, out res))
		{
			Debug.LogWarning("not found friendship information");
			return 0;
		}
		for(int i =0;i<5;i++)
		{
			if(res < grade_huddle[i])
			{
				return grade_huddle[i];
			}
		}
		return res;
	}
	public string GetGradeIconName(int _point)
	{
		int friendshipIndex = 0;
		// Picks the last threshold not above the points. With the same thresholds, 60 points gives
		// index 1, and points below the first threshold give index 0.
		for (int i = 0; i < 5; i++) 
		{
			if (_point < grade_huddle [i])
				break;
			friendshipIndex = i;
		}
		return "icon_friendship_" + friendshipIndex;
	}
	public void SetFriendshipGradeLayout(int _aID, UILabel label, UISprite sprite)
	{
		int res = 0;
		if(!friendShipApplyDic.TryGetValue(_aID, out res))
		{
			label.text = Localization.Get("Friendship_UNKNOWN");
			sprite.spriteName = "icon_friendship_0";
			return;
		}
		int friendshipIndex = 0;
		for (int i = 0; i < 5; i++) 
		{
			if (res < grade_huddle [i])
				break;
			friendshipIndex = i;
		}

		SetFriendshipIndexLayout (friendshipIndex, label, sprite);
	}
	public void SetFriendshipIndexLayout(int index, UILabel label, UISprite sprite)
	{
		int friendshipIndex = index;
		// Indexes outside 0 to 4 leave the label text unchanged but still set the sprite name.
		if (friendshipIndex == 0) 
		{
			label.text = Localization.Get("Friendship_UNKNOWN");
		}
		else if (friendshipIndex == 1) 
		{
			label.text = Localization.Get("Friendship_ACQUAINTANCE");
		}
		else if (friendshipIndex == 2) 
		{
			label.text = Localization.Get("Friendship_FRIEND");
		}
		else if (friendshipIndex == 3) 
		{
			label.text = Localization.Get("Friendship_TRUST");
		}
		else if (friendshipIndex == 4) 
		{
			label.text = Localization.Get("Friendship_FIRM");
		}
		sprite.spriteName = "icon_friendship_" + friendshipIndex;
	}

	public void RegitByAID(int _aID, int friendShipValue)
	{
		int before = -1;
		// Points never go down: an equal or lower value returns at once, so no threshold bonus is
		// applied twice.
		if(friendShipApplyDic.ContainsKey(_aID))
		{
			Debug.Log("AID; " + _aID);
			if(friendShipApplyDic[_aID] >= friendShipValue)
				return;
			before = friendShipApplyDic[_aID];
			// The stored value is capped at the top threshold, while the bonus loop below uses the
			// uncapped value.
			friendShipApplyDic[_aID] = Mathf.Min(friendShipValue, grade_huddle[4]);
		}
		else
		{
			Debug.Log("First AID; " + _aID);
			friendShipApplyDic.Add(_aID, Mathf.Min(friendShipValue, grade_huddle[4]));
		}
		// Without a character friendship row, the points are stored but no option is applied.
		T_Character_Friendship_Character_Data info = AssetManager.Instance.character_Friendship.Find(m => m._character_ID == _aID);
		if(info == null)
			return;
		for(int i = 0; i < 5; i++)
		{
			// A bonus is applied for each threshold now reached that the previous value had not
			// reached. A first registration starts from -1, so 150 points with thresholds 10, 50,
			// 100, 200, 400 applies options 1, 2 and 3.
			if(friendShipValue >= grade_huddle[i] && before < grade_huddle[i])
			{
				switch(i)
				{
				case 0:
					T_Character_Friendship_Option_Type b = AssetManager.Instance.friendship_Option.Find(m=>m._strID == info._friendship_1_strID);
					ApplyFriendshipOption(_aID, b, info._friendship_1_value);
					break;
				case 1:
					T_Character_Friendship_Option_Type c = AssetManager.Instance.friendship_Option.Find(m=>m._strID == info._friendship_2_strID);
					ApplyFriendshipOption(_aID, c, info._friendship_2_value);
					break;
				case 2:
					T_Character_Friendship_Option_Type d = AssetManager.Instance.friendship_Option.Find(m=>m._strID == info._friendship_3_strID);
					ApplyFriendshipOption(_aID, d, info._friendship_3_value);
					break;
				case 3:
					T_Character_Friendship_Option_Type e = AssetManager.Instance.friendship_Option.Find(m=>m._strID == info._friendship_4_strID);
					ApplyFriendshipOption(_aID, e, info._friendship_4_value);
					break;
				case 4:
					T_Character_Friendship_Option_Type f = AssetManager.Instance.friendship_Option.Find(m=>m._strID == info._friendship_5_strID);
					ApplyFriendshipOption(_aID, f, info._friendship_5_value);
					break;
				}
			}
		}
	}
	public void RegitMedalAID(int _aID, int _medalCount)
	{
		if(medalApplyDic.ContainsKey(_aID))
		{
			medalApplyDic[_aID] = _medalCount;
		}
		else
		{
			medalApplyDic.Add(_aID, _medalCount);
		}
	}
	public void RegitHonorAID(int _aID, int _honorCount)
	{
		if(honorApplyDic.ContainsKey(_aID))
		{
			honorApplyDic[_aID] = _honorCount;
		}
		else
		{
			honorApplyDic.Add(_aID, _honorCount);
		}
	}
	public void RegitMaxGradeAID(int _aID, int _maxGrade)
	{
		if(maxGradeApplyDic.ContainsKey(_aID))
		{
			maxGradeApplyDic[_aID] = _maxGrade;
		}
		else
		{
			maxGradeApplyDic.Add(_aID, _maxGrade);
		}
	}
	public void RegistRankAID(int _aID, int _rankValue)
	{
		bool changed = false;
		// Ranks beyond the last tier are neither stored nor rewarded.
		if(_rankValue > rank_huddle[4])
			return;
		// A character already present keeps its first rank and gets no further ranking bonus.
		if(rankApplyDic.ContainsKey(_aID))
		{
			changed = false;
		}
		else
		{
			rankApplyDic.Add(_aID, _rankValue);
			changed = true;
		}

		if(changed)
		{
			T_Character_Friendship_Ranking rankInfo = null;
			for(int i = 0; i < 5; i++)
			{
				// Takes the first tier whose limit covers the rank. Example: with limits 1, 3, 10,
				// 50, 100, a rank of 7 selects row 3.
				if(_rankValue <= rank_huddle[i])
				{
					rankInfo = AssetManager.Instance.friendshipRank_Info.FindIndex(i + 1);
					break;
				}
			}
			if(rankInfo == null)
				return;
			ApplyFriendshipOption(_aID, rankInfo);
		}
	}
	private void ApplyFriendshipOption(int _aID, T_Character_Friendship_Option_Type info, int value)
	{
		// This option raises a shared counter instead of a character pack.
		if(info._option_type == "BAT_SCROLL_RECOVERY")
		{
			AddedBatScrollTime += value;
			return;
		}
		ApplySkinOption (_aID, info._target_type, info._option_type, info._target_ID, value);
	}
	private void ApplySkinOption(int aID, string targetType, string optionType, string targetID, int value)
	{
		// Target types other than these three apply nothing.
		switch(targetType)
		{
		case "SELF":
			HFramework.Singleton<CharacterContainer>.Instance.TryGetIndividualPack(aID)[optionType] += value;
			break;
		case "ALL":
			HFramework.Singleton<CharacterContainer>.Instance.GetAllMemberPack()[optionType] += value;
			break;
		case "JOB_CLASS":
			int jobClass = 0;
			// A target ID not listed leaves jobClass at 0.
			switch(targetID)
			{
			case "MELEE":
				jobClass = Character.JOB_KNIGHT;
				break;
			case "RANGE":
				jobClass = Character.JOB_ARCHER;
				break;
			case "MAGIC":
				jobClass = Character.JOB_MAGE;
				break;
			}
			HFramework.Singleton<CharacterContainer>.Instance.TryGetClassPack(jobClass)[optionType] += value;
			break;
		}
	}
	private void ApplyFriendshipOption(int _aID, T_Character_Friendship_Ranking info)
	{
		// Adds the tier's bonus value to the stat named by its bonus type in this character's own
		// pack.
		HFramework.Singleton<CharacterContainer>.Instance.TryGetIndividualPack(_aID)[info._ranking_bonus_type] += info._ranking_bonus_value;
	}
}
