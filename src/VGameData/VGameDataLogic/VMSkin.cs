/*
 * Keeps the player's owned skins, the subset currently equipped, and the stat bonuses the skins
 * grant. LoadSkinInfo fills all three from a server list, AddSkin appends newly acquired skins,
 * and UseSkin and OffSkin change the equipped state and report each change to the server over TCP.
 * Lookups such as GetUsedSkinRes, GetSkinSkillRes, GetUsedNickname, GetSkinGenter and GetVoiceType
 * find the equipped skin linked to a character by its string ID and derive resource names or
 * values from it. Skin options with target type "ALL" are gathered into pack by stat index, and
 * MaxCrystal sums them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using HFramework;
using HFramework.Net;
using VGameData;
using GameAsset;

namespace VGameData
{
    class VMSkin : HFramework.Singleton<VMSkin>
    {
        /// <summary>
        /// Owned skin items, each with an ActiveType flag where 1 means equipped; null until
        /// LoadSkinInfo stores the caller's list, which AddSkin then appends to.
        /// </summary>
        List<VPacketUnitSkinItem>                       skinInfoList;
        /// <summary>
        /// Skin assets currently equipped; UseSkin and OffSkin keep it in step with the ActiveType
        /// flags in skinInfoList.
        /// </summary>
        List<GameAsset.T_Character_Skin_Info>           usedSkinList = new List<T_Character_Skin_Info>();

        /// <summary>
        /// Option lists grouped by stat index; only "ALL"-target options are ever stored here.
        /// </summary>
        Dictionary<StatPack_Index, List<SkinOption>> pack = new Dictionary<StatPack_Index, List<SkinOption>>();

        public void LoadSkinInfo(List<VPacketUnitSkinItem> infoList)
        {
            this.skinInfoList = infoList;

            for (int i = 0; i < skinInfoList.Count; i++)
            {
                T_Character_Skin_Info skin_info = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_skin.FindID(skinInfoList[i].AssetID);

                // An "ALL" option counts for every owned skin, whether it is equipped or not.
                if(skin_info._target_type == "ALL")
                {
                    ApplySkinOption(skin_info.ID, skin_info._target_type, skin_info._option_type, skin_info._target_ID, skin_info._option_value); 
                }

                // Equipped skins are recorded, and their option is applied here only when it was
                // not already applied as "ALL" above, so no option is added twice.
                if (skinInfoList[i].ActiveType == 1)//장착중
                {
                    usedSkinList.Add(skin_info);

                    if(skin_info._target_type != "ALL")
                    {
                        ApplySkinOption(skin_info.ID, skin_info._target_type, skin_info._option_type, skin_info._target_ID, skin_info._option_value);
                    }
                }
            }

            // Runs after all skin options are recorded.
            HFramework.Singleton<VUserManager>.Instance.UpdateCrystal(false);
        }

        //해당 유닛에 스킨 장착중인 스킨이있는지
        public bool IsEnableSkin(int charAID)
        {
            T_Character_Info info = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Info.FindID(charAID);
            return IsEnableSkin(info._strID);
        }

        public bool IsEnableSkinBySkinAID(int skinAID)
        {
            // Answers whether this skin asset is equipped, not merely owned.
            var skin_info = usedSkinList.Find(m => m.ID == skinAID);

            if (skin_info == null)
                return false;

            return true;
        }

        public bool IsEnableSkin(string strID)
        {
            var skin_info = usedSkinList.Find(m => m._link_character_strID == strID);

            if (skin_info == null)
                return false;

            if (skin_info != null)
                return true;

            return false;
        }

        //스킨을 가지고 있는지
        public bool HasSkin(string strID)
        {
            // Maps the skin's string ID to its asset ID, then checks ownership by that asset ID.
            T_Character_Skin_Info skin_info = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_skin.Find(m => m._strID == strID);

            bool b = skinInfoList.Find(m => m.AssetID == skin_info.ID) != null;

            return b;
        }

        //해당 유닛에 스킨이 있는지
        public bool HasCharSkin(string charStrID)
        {
            // Looks up the skin asset linked to the character, then checks whether that skin is
            // owned; false when nothing is loaded or no linked skin exists.
            T_Character_Skin_Info skin_info = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_skin.Find(m => m._link_character_strID == charStrID);

            if (skinInfoList == null)
                return false;

            if (skin_info == null)
                return false;

            bool b = skinInfoList.Find(m => m.AssetID == skin_info.ID) != null;

            return b;
        }

        //유닛의 리소스 이름을 가져온다
        public string GetUsedSkinRes(string strID)
        {
            T_Character_Skin_Info skinInfo = usedSkinList.Find(m => m._link_character_strID == strID);

            if (skinInfo != null)
            {
                // Even for an equipped skin, the owned item's flag is checked again; when it is 0,
                // the default resource (empty string) is used.
                VPacketUnitSkinItem info = skinInfoList.Find(m => m.AssetID == skinInfo.ID);

                if (info.ActiveType == 0)
                    return string.Empty;

                return skinInfo._res_name;
            }

            return string.Empty;
        }

        public string GetUsedNickname(string strID)
        {
            T_Character_Skin_Info skinInfo = usedSkinList.Find(m => m._link_character_strID == strID);

            if (skinInfo != null)
            {
                VPacketUnitSkinItem info = skinInfoList.Find(m => m.AssetID == skinInfo.ID);

                if (info.ActiveType == 0)
                    return string.Empty;

                return skinInfo.ID + "_nick";
            }

            return string.Empty;
        }

        //유닛의 스킬이 스킨스킬 리소스 이름을 가져온다.
        public string GetSkinSkillRes(VPlayerUnit pUnit, int idx)
        {
            T_Skill_Info skillInfo = pUnit.GetSkillAsset(idx);

            T_Character_Info charInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Info.Find(m => m.ID == pUnit.GetAssetID());
            T_Character_Skin_Info skinInfo = usedSkinList.Find(m => m._link_character_strID == charInfo._strID);

            // Skill resources whose name contains "JSKILL" never get a skin suffix.
            if (skillInfo._res_name.Contains("JSKILL"))
            {
                return skillInfo._res_name;
            }

            if (skinInfo != null)
            {
                VPacketUnitSkinItem info = skinInfoList.Find(m => m.AssetID == skinInfo.ID);

                if (info.ActiveType == 0)
                    return skillInfo._res_name;

                // Appends the skin index, so "SK_FIRE" with skin index 2 gives "SK_FIRE_2".
                return skillInfo._res_name + "_" + skinInfo._skin_index;
            }

            return skillInfo._res_name;
        }

        //장착 요청
        //성공시 서버에 보내줌 (스킨장착상태 변경해줌)
        //실패시 메시지박스
        public bool UseSkin(long charUID, string charStrID, int skinIndex)
        {
            // The skin must match both the character and the requested skin ID, and it must also
            // be owned.
            T_Character_Skin_Info skinInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_skin.Find(m => 
                                                                                                                      m._link_character_strID == charStrID && m.ID == skinIndex);

            if (skinInfo == null)
                return false;

            //HasSkin
            VPacketUnitSkinItem info = skinInfoList.Find(m => m.AssetID == skinInfo.ID);

            if (info == null)
            {
                Debug.LogError("Not has skin info");
                return false;
            }

            // Equipping a skin that is already equipped sends no request and still returns true.
            if (!usedSkinList.Contains(skinInfo))
            {
                info.ActiveType = 1;
                usedSkinList.Add(skinInfo);
                SkinUseNetRequest(charUID, info.ItemSerial, 1);
            }

            return true; 
        }

        //해제
        public bool OffSkin(long charUID, string charStrID)
        {
            // Unequips every owned skin linked to the character and sends one request per skin,
            // including skins that were not equipped.
            List<T_Character_Skin_Info> skinInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_skin.FindAll(m => m._link_character_strID == charStrID);

            if (skinInfo == null)
                return false;

            for(int i=0; i<skinInfo.Count; ++i)
            {
                VPacketUnitSkinItem info = skinInfoList.Find(m => m.AssetID == skinInfo[i].ID);

                if (info == null)
                {
                    Debug.LogError("Not has skin info");
                    continue;
                }

                // Clears the flag and the equipped entry together, so later lookups fall back to
                // defaults.
                info.ActiveType = 0;
                usedSkinList.Remove(skinInfo[i]);
                SkinUseNetRequest(charUID, info.ItemSerial, 0);
            }
            return true;
        }


        //스킨 착용 결과
        private void SkinUseNetRequest(long _unitUID, long _itemSerial, int _active)
        {
            // Parameters are sent as strings: unit UID, skin item serial and 1 or 0 for equip or
            // unequip.
            int _cmdType         = 13;
            ActionParam _pParam   = new ActionParam();

            _pParam["CmdType"]    = _cmdType;
            _pParam["StrParam1"]  = _unitUID.ToString();//unit uid
            _pParam["StrParam2"]  = _itemSerial.ToString();//skin item serial
            _pParam["StrParam3"]  = _active.ToString();//장착시 1 미장착시 0

            // The request is sent with empty success and failure callbacks, so local state is
            // already changed whatever the server answers.
            SendAction.SendTcp(1304, _pParam, true, SuccessRequset, FailRequest, null);
        }

        private void SuccessRequset(NetPackage response)
        {
        }

        private void FailRequest(NetPackage response)
        {
        }

        //스킨을 획득했을 때
        internal void AddSkin(string assetID, long uniqID, string resultStr, string resultStr1)
        {
            // A newly acquired skin starts owned but not equipped, with a count of 1.
            VPacketUnitSkinItem skinItem = new VPacketUnitSkinItem();
            int aID = assetID.ToInt();
            skinItem.AssetID = aID;
            skinItem.ItemSerial = uniqID;
            skinItem.ActiveType = 0;
            skinItem.Count = 1;
            this.skinInfoList.Add(skinItem);

            //옵션을 적용한다.
            T_Character_Skin_Info skinInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_skin.Find(m => m.ID == aID);
            // The option is applied at acquisition, matching LoadSkinInfo, so "ALL" bonuses count
            // without equipping the skin.
            ApplySkinOption(aID, skinInfo._target_type, skinInfo._option_type, skinInfo._target_ID, skinInfo._option_value);
        }

        internal bool IsExistAsset(string _strID)
        {
            return HFramework.Singleton<GameAsset.AssetManager>.Instance.character_skin.Find(m => m._strID == _strID) != null ? true : false;
        }

        public int GetSkinGenter(string strID)
        {
            // Returns the equipped skin's gender, or 0 when no skin is equipped for this
            // character.
            T_Character_Skin_Info skinInfo = usedSkinList.Find(m => m._link_character_strID == strID);

            if (skinInfo != null)
            {
                VPacketUnitSkinItem info = skinInfoList.Find(m => m.AssetID == skinInfo.ID);

                if (info.ActiveType == 0)
                    return skinInfo._gender;

                return skinInfo._gender;
            }

            return 0;
        }

        public int GetVoiceType(string strID)
        {
            // Returns the equipped skin's voice type, or 0 when no skin is equipped for this
            // character.
            T_Character_Skin_Info skinInfo = usedSkinList.Find(m => m._link_character_strID == strID);

            if (skinInfo != null)
            {
                VPacketUnitSkinItem info = skinInfoList.Find(m => m.AssetID == skinInfo.ID);

                if (info.ActiveType == 0)
                    return skinInfo._voice_type;

                return skinInfo._voice_type;
            }

            return 0;
        }



        /*스킨옵션에 대한 로직*/
        public enum StatPack_Index
        {
            MAX_CRYSTAL,

            /// <summary>
            /// Also used as the catch-all index for option types GetOptionByEnum does not
            /// recognise.
            /// </summary>
            MAX
        }

        class SkinOption
        {
            public int skinID;
            public string option;
            public float optionValue;
        }

        void ApplySkinOption(int aID, string targetType, string optionType, string targetID, int value)
        {
            // The int option value is stored as a float so that MaxCrystal can sum it.
            SkinOption option = new SkinOption() { option = optionType, skinID = aID, optionValue = value };
            StatPack_Index pack_index = GetOptionByEnum(optionType);

            switch(targetType)
            {
                // "SELF" and any other target type are dropped, so only "ALL" options reach pack.
                case "SELF": break; //사용하지 않기로 함

                case "ALL": 
                    // Options are appended, not replaced, so each owned skin adds its own entry to
                    // the list.
                    if(pack.ContainsKey(pack_index))
                    {
                        pack[pack_index].Add(option);
                    }
                    else
                    {
                        List<SkinOption> list = new List<SkinOption>();
                        list.Add(option);
                        pack.Add(pack_index, list);
                    }
                    break;
                default: break;
            }
        }

        StatPack_Index GetOptionByEnum(string optionType)
        {
            switch(optionType)
            {
                // The only option type mapped to a real stat; every other string falls to MAX.
                case "MAX_SEARCH_CRYSTAL_UP" : return StatPack_Index.MAX_CRYSTAL;

                default : return StatPack_Index.MAX;
            }
        }

        /// <summary>
        /// 획득 크리스탈  최대량 
        /// </summary>
        public float MaxCrystal
        {
            get
            {
                // Returns 0 when no crystal option has been recorded.
                float val = 0;

                if (pack == null)
                    return val;

                if (!pack.ContainsKey(StatPack_Index.MAX_CRYSTAL))
                    return val;

                List<SkinOption> options = pack[StatPack_Index.MAX_CRYSTAL];

                // Adds every crystal option; for example, two skins with values 5 and 10 give 15.
                for (int i = 0; i < options.Count; i++)
                    val += options[i].optionValue;

                return val;
            }
        }       
    }
}
