/*
 * Names for packet parameters and columns, read through ToString, so only each member's spelling
 * counts: members take implicit numbers 0, 1, 2 in order of declaration and ToString returns the
 * name.
 */
namespace VGameData
{
    // The names of the packets' parameters and columns (used as EnumPacket.X.ToString()).
    public enum EnumPacket
    {
        /// <summary>
        /// A rename changes the key text that goes out; the lowercase-led members (handler,
        /// serverListJson, uID, userListJson) keep that casing in the text.
        /// </summary>
        AccountID, AccountType, ActiveTick, AGI, AppVersion, AssetID, ATK, AuthExpireTick,
        AuthToken, BlockMsg, BlockType, CharAID, CoffinDate, CoffinSlot, Cooltime, Count,
        CountryCode, CreateDate, CryRefillDate, Crystal, DeckIndex, DeckType, DEF, DeviceID,
        DeviceName, DeviceOS, Exp, GameMode, Gem, GmLevel, Gold, Grade,
        handler, Hp, HumanType, IDList, IncreaseAGI, IncreaseINT, IncreasePoint, IncreaseSTR,
        INT, InvenType, ItemBagLv, ItemSerial, Job_ID, LanguageCode, Level, ListEquipItem,
        ListMaterialItem, ListNormalItem, ListPartySkill, ListPlayerDeck, ListPlayerUnit, ListUnitElement, ListUnitIntimacy, ListUnitSkinItem,
        LoginServerID, MailCount, MaxLevel, MemberInvenLv, MileagePoint, MinVersion, MobileType, Mp,
        NewAccountID, NewAccountType, NickName, Notice, OptionList, OwnerID, PacketVersion, Param1,
        Param2, Param3, PartyBagLv, Platform, RecommendID, ReqAssetID, ReqCharAID, ReqDeckIndex,
        ReqDeckType, ReqInvenType, ReqItemSerial, ReqPlayerID, ReqServerList, ReqType, ReqUniqID, ReqUniqSerial,
        ReqUserList, ScenarioID, SceneType, ServerCode, serverListJson, ServerTick, Service, SexType,
        Skill_ID1, Skill_ID2, Skill_ID3, SkillLevelList, SkillPoint, STR, StrParam1, StrParam2,
        StrParam3, TempBuffer, TempType, Thirst, TodayDate, uID, UnitSerial, userListJson,
        UserSerial,
    }
}
