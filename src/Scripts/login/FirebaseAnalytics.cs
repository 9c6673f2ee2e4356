/*
 * Wraps Firebase Analytics logging of game events: login, character level-up, tutorial start and
 * end, joining a group, and shop purchases. Each method turns its arguments into named parameters
 * and sends one event. Firebase's predefined event and parameter names are used where they exist,
 * and the string constants below otherwise. Connect also sets the analytics user id, which
 * Firebase attaches to events logged after it. The class shares its name with Firebase's own
 * class, so SDK calls are written fully qualified.
 */
using UnityEngine;
using Firebase.Analytics;
using HFramework;
using System.Collections.Generic;

public static class FirebaseAnalytics
{
    /// <summary>
    /// Per-character snapshot passed to JoinGroup; each int field is logged as-is.
    /// </summary>
    public class JoinCharInfo
    {
        public int _charIndex;
        public int _charLevel;
        public int _weapon;
        public int _helmet;
        public int _armor;
        public int _accessory;
        public int _boots;
    }

    /// <summary>
    /// Custom event and parameter names, used where Firebase has no predefined one.
    /// </summary>
    private const string EVENT_SHOP = "shop";
    private const string LEVEL_UP_PLACE = "level_up_place";
    private const string IS_TUTORIAL_COMPLETE = "is_tutorial_complete";
    private const string CHAR_INDEX = "char_index";
    private const string CHAR_LEVEL = "char_lv";
    private const string CHAR_WEAPON = "char_weapon";
    private const string CHAR_HELMET = "char_helmet";
    private const string CHAR_ARMOR = "char_armor";
    private const string CHAR_ACCESSORY = "char_accessory";
    private const string CHAR_BOOTS = "char_boots";
    private const string INDEX = "index";
    private const string COUNT = "count";
    private const string USER_GOLD = "user_gold";
    private const string USER_GEM = "user_gem";
    private const string SHOP_INDEX = "shop_index";

	public static void Connect(string inId, int inGold, int inGem)
	{
		Firebase.Analytics.FirebaseAnalytics.SetUserId(inId);

		Parameter[] param = new Parameter[]
		{
			new Parameter(USER_GOLD, inGold),
			new Parameter(USER_GEM, inGem)
		};

		Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin, param);
	}

    public static void CharLevelUp(int inCharIndex, int inLevel, int inLevelUpPlace) // 캐릭터 레벨업
	{
		Parameter[] param = new Parameter[]
		{
			new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, inLevel),
			new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterCharacter, inCharIndex),
			new Parameter(LEVEL_UP_PLACE, inLevelUpPlace)
		};

        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelUp, param);
    }

	public static void TutorialBegin()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventTutorialBegin);
	}

	public static void TutorialComplete(bool isCompleted)
	{
		Parameter[] param = new Parameter[]
		{
			new Parameter(IS_TUTORIAL_COMPLETE, isCompleted.ToString())
		};
		Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventTutorialComplete, param);
	}

	public static void JoinGroup(string inJoinGroupId, List<JoinCharInfo> inCharsInfo)
	{
		List<Parameter> param = new List<Parameter>();

		param.Add(new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterGroupId, inJoinGroupId));
		// Numbering starts at 1, giving names such as "char_index(1)" and "char_lv(1)" for the
		// first character and "(2)" for the next.
		int index = 1;
		// Each character adds seven parameters, so two characters give 1 + 14 = 15 parameters; an
		// empty list sends only the group id.
		foreach (JoinCharInfo charInfo in inCharsInfo)
		{
			param.Add(new Parameter(CHAR_INDEX + "(" + index.ToString() + ")", charInfo._charIndex));
			param.Add(new Parameter(CHAR_LEVEL + "(" + index.ToString() + ")", charInfo._charLevel));
			param.Add(new Parameter(CHAR_WEAPON + "(" + index.ToString() + ")", charInfo._weapon));
			param.Add(new Parameter(CHAR_HELMET + "(" + index.ToString() + ")", charInfo._helmet));
			param.Add(new Parameter(CHAR_ARMOR + "(" + index.ToString() + ")", charInfo._armor));
			param.Add(new Parameter(CHAR_ACCESSORY + "(" + index.ToString() + ")", charInfo._accessory));
			param.Add(new Parameter(CHAR_BOOTS + "(" + index.ToString() + ")", charInfo._boots));

			++index;
		}

		Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventJoinGroup, param.ToArray());
	}

	public static void ShopBuy(int inUserLevel, string inShopId, int inItemIndex, int inCount, int inUserGold, int inUserGem)
	{

		Parameter[] param = new Parameter[]
		{
			new Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterLevel, inUserLevel),
			new Parameter(SHOP_INDEX, inShopId),
			new Parameter(INDEX, inItemIndex),
			new Parameter(COUNT, inCount),
			new Parameter(USER_GOLD, inUserGold),
			new Parameter(USER_GEM, inUserGem)
		};

		// Uses the custom "shop" event name rather than a predefined Firebase event.
		Firebase.Analytics.FirebaseAnalytics.LogEvent(EVENT_SHOP, param);
    }
}
