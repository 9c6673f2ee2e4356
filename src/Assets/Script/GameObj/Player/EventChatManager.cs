using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAsset;
using VGameData;

// The party's small talks on a field (T_Field_Talk_Table): now and then, on a tile moved (TALK_PCT_PER_TILE %) or
// at a battle's start (TALK_PCT_BATTLE_START %, T_Field_Talk_Common), a talk whose condition holds is picked by its
// weight (_pdf_normal / _pdf_battle); an essential talk (_is_essential) comes as soon as its condition holds. The
// talk is played as the members' emotion marks, one after the other. Conditions judged: LEADER_HP, LEADER_MP (the
// leader's hp/mp percent at most the value); talks on other conditions do not come.
public class EventChatManager
{
	const float TalkTime = 1.5f;

	private List<T_Field_Talk_Table> talks = new List<T_Field_Talk_Table>();
	private int pctPerTile = 0;
	private int pctBattleStart = 0;
	private int zone = 0;
	private T_Field_Talk_Table curTalk = null;

	// The talks of the field's zone (the table holds the same talks for every zone).
	public void LoadData(int _zone)
	{
		zone = _zone;
		talks.Clear();
		T_Field_Talk_Table_Helper talkTable = AssetManager.Instance["T_Field_Talk_Table"] as T_Field_Talk_Table_Helper;
		if (talkTable != null)
			talks.AddRange(talkTable.GetList());

		T_Field_Talk_Common_Helper common = AssetManager.Instance["T_Field_Talk_Common"] as T_Field_Talk_Common_Helper;
		if (common != null)
		{
			T_Field_Talk_Common perTile = common.Find(m => m._strID == "TALK_PCT_PER_TILE");
			T_Field_Talk_Common battleStart = common.Find(m => m._strID == "TALK_PCT_BATTLE_START");
			pctPerTile = perTile != null ? perTile._value : 0;
			pctBattleStart = battleStart != null ? battleStart._value : 0;
		}
	}

	// _explore: a tile moved (true) or a battle's start (false). True when a talk is ready to play.
	public bool OnEventActive(bool _explore)
	{
		curTalk = null;
		int partyCount = CharacterContainer.Instance.GetAlliesCount();
		List<T_Field_Talk_Table> ready = talks.FindAll(m => partyCount >= m._min_pMember && (_explore ? m._pdf_normal : m._pdf_battle) > 0 && IsCondition(m));

		T_Field_Talk_Table essential = ready.Find(m => m._is_essential == 1);
		if (essential != null)
		{
			curTalk = essential;
		}
		else if (Random.Range(0, 100) < (_explore ? pctPerTile : pctBattleStart))
		{
			List<int> pdf = ready.ConvertAll(m => _explore ? m._pdf_normal : m._pdf_battle);
			int index = VDataUtil.GetRandBoxIndex(pdf);
			if (index >= 0)
				curTalk = ready[index];
		}

		if (curTalk != null)
			Debug.Log("EventChat " + curTalk.ID + " (zone " + zone + ")");
		return curTalk != null;
	}

	public IEnumerator GetPlayCoroutine()
	{
		T_Field_Talk_Table talk = curTalk;
		curTalk = null;
		if (talk == null)
			yield break;

		string[,] lines =
		{
			{ talk._talk1_target, talk._talk1_emoticon },
			{ talk._talk2_target, talk._talk2_emoticon },
			{ talk._talk3_target, talk._talk3_emoticon },
			{ talk._talk4_target, talk._talk4_emoticon },
		};
		for (int i = 0; i < lines.GetLength(0); i++)
		{
			Character member = GetMember(lines[i, 0]);
			if (member == null)
				continue;
			member.ShowEmotion(lines[i, 1]);
			yield return new WaitForSeconds(TalkTime);
		}
	}

	// MEMBER_n: the party's n-th member (1 is the leader).
	private Character GetMember(string _target)
	{
		if (string.IsNullOrEmpty(_target) || _target.StartsWith("MEMBER_") == false)
			return null;
		int order;
		if (int.TryParse(_target.Substring("MEMBER_".Length), out order) == false)
			return null;
		if (order < 1 || order > CharacterContainer.Instance.GetAlliesCount())
			return null;
		Character member = CharacterContainer.Instance.GetAlly(order - 1);
		return member != null && member._life ? member : null;
	}

	private bool IsCondition(T_Field_Talk_Table _talk)
	{
		Character leader = CharacterContainer.Instance.GetAlliesCount() > 0 ? CharacterContainer.Instance.GetAlly(0) : null;
		if (leader == null || leader._FieldUnit == null)
			return false;
		VIFieldUnit unit = leader._FieldUnit;
		switch (_talk._condition_type)
		{
			case "LEADER_HP":
				return unit.GetMaxHP() > 0 && unit.GetHP() * 100 <= unit.GetMaxHP() * _talk._condition_value;
			case "LEADER_MP":
				return unit.GetMaxMP() > 0 && unit.GetMP() * 100 <= unit.GetMaxMP() * _talk._condition_value;
		}
		return false;
	}
}
