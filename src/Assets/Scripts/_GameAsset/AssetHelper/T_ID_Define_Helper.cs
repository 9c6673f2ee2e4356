/*
 * Holds a fixed table of numeric ID ranges, each tagged with a type label, so IDs can be handed
 * out per data type. T_ID_Define stores one range: its lower bound is the asset ID, with the upper
 * bound and label beside it. T_ID_Define_Helper builds each range through RegistData, which passes
 * it to the base class's Add keyed by that lower bound. RegistryDefaultData fills the whole table,
 * and the explicit IAssetHelper members hand JSON reading and writing on to the base class.
 */
namespace GameAsset
{

    ///<summary>
    ///Json ID 발급.
    ///</summary>
    public class T_ID_Define : IAssetData
    {
        ///<summary>
        ///DB 아이디.
        ///</summary>
        public int ID;
            
        //<summary>
        //발급 범위의 최대값.
        //</summary>
        public int _maxID;
            
        //<summary>
        //타입 이름.
        //</summary>
        public string _rewardType;
            
        /// <summary>
        /// Starts an empty record with zero bounds and an empty label, ready to be filled in field
        /// by field.
        /// </summary>
        public T_ID_Define()
        {
            this.ID = 0;
            this._maxID = 0;
            this._rewardType = string.Empty;
        }
        /// <summary>
        /// Stores the three values exactly as given, with no check that _maxID is at least ID.
        /// </summary>
        public T_ID_Define(int ID, int _maxID, string _rewardType)
        {
            this.ID = ID;
            this._maxID = _maxID;
            this._rewardType = _rewardType;
        }
        /// <summary>
        /// Returns the range's lower bound, so a stored range is found by the first ID it covers.
        /// </summary>
        public int GetAssetID()
        {
            return ID;
        }
        /// <summary>
        /// Returns a fixed 0 rather than any field, so every range reports the same code.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        /// <summary>
        /// Also a fixed 0, so ranges are told apart only by their ID.
        /// </summary>
        public int GetIndex()
        {
            return 0;
        }
    }

    public class T_ID_Define_Helper : AssetHelper<T_ID_Define>, IAssetHelper
    {
        public T_ID_Define_Helper()
        {

        }

        /// <summary>
        /// Builds one range record and hands it to Add under its starting ID, with 0 for both of
        /// Add's other arguments, returning Add's bool unchanged.
        /// </summary>
        public bool RegistData(int ID, int _maxID, string _rewardType)
        { 
            var temp = new T_ID_Define(ID, _maxID, _rewardType);      
            return Add(ID, 0, 0, temp);
        }

        /// <summary>
        /// Registers every default range in the order listed, and each RegistData result is
        /// discarded. The spans differ in size: ITEM runs from 203000 to 203999, which is 1000 IDs
        /// counting both ends, while FIELD_MONSTER runs from 414000 to 424999, which is 11000 IDs.
        /// </summary>
        public override void RegistryDefaultData()
        { 
            RegistData(100000, 100999, "CHARACTER");   //유닛(뱀파이어, 몬스터)

            RegistData(101000, 101999, "JOB_INFO");     //뱀파이어 직업군

            RegistData(103000, 103999, "GROWING_POLICY");     //성장정책 관련 테이블

            RegistData(107000, 107999, "CHARACTER_BOX");   //캐릭터 박스      

            RegistData(108000, 108999, "DISMISSAL");       //해고 박스

            // This range is twice the usual width: 111000 to 112999 is 2000 IDs.
            RegistData(111000, 112999, "DIALOGUE"); // 대사

            RegistData(113000, 114999, "ELEMENT");   //속성

            RegistData(115000, 115999, "ELEMENT_PLATE");   //속성 도면

            RegistData(117000, 117999, "VAMPIRE_BONUS"); //뱀파이어 스탯 보너스

            RegistData(118000, 118999, "FRIENDSHIP_INFO");   //친밀 보상

            RegistData(119000, 119999, "CHARACTER_THIRST_INFO");   //목마름 효과  

            RegistData(120000, 120999, "CHARACTER_THIRST_COMMON"); //목마름

            RegistData(200000, 200999, "EQUIP_TYPE");  //장비 타입, 종류            

            RegistData(203000, 203999, "ITEM");    //아이템                      
            RegistData(206000, 206999, "EQUIP_SKILL_BOX");    //장비 스킬 박스                   
            RegistData(208000, 209999, "ITEM_TICKET_INFO");   //아이템 조각권          
            RegistData(210000, 214999, "EQUIP");       //장비               

            RegistData(215000, 219999, "ITEM_BOX");   //아이템 박스               

            RegistData(220000, 224999, "MATERIAL"); //재료 

            RegistData(225000, 229999, "MATERIAL_BOX"); //재료 상자

            RegistData(230000, 234999, "EQUIP_BOX");      //장비 박스

            RegistData(310000, 313999, "SKILL");     //스킬

            RegistData(400000, 400999, "FIELD_INFO");
            RegistData(401000, 401999, "FIELD_STAGE_INFO");
            RegistData(402000, 402999, "FIELD_STAGE_BOX");
            RegistData(403000, 403999, "FIELD_MAP_OBJECT");
            RegistData(404000, 404999, "FIELD_MAP_OBJECT_BOX");
            RegistData(405000, 406999, "FIELD_MONSTER_BOX");
            RegistData(408000, 408999, "FIELD_Tomb_Reward"); //묘지 리워드
            RegistData(409000, 409999, "FIELD_Mart_Slot1");
            RegistData(410000, 410999, "FIELD_Common");
            RegistData(411000, 411999, "FIELD_MART_INFO");
            RegistData(414000, 424999, "FIELD_MONSTER");
            RegistData(425000, 425999, "FIELD_BOSS_BOX"); 
            RegistData(430000, 434999, "FIELD_Extra_Dungeon_Info"); 

            RegistData(501000, 501999, "PARTY_RESEARCH");     //파티 편성.           

            RegistData(600000, 601000, "DUNGEON_WAVE");  //던전 어드벤처 타입 웨이브
            
            RegistData(601000, 601999, "CAMP_COFFIN_SLOT"); // 코핀.
            RegistData(602000, 602999, "CAMP_COFFIN_RECOVERY_COST"); // 코핀 회복비.
            RegistData(603000, 603999, "CAMP_COFFIN_TIME_COMPLETE"); // 코핀 시간 즉시완료.

            RegistData(610000, 610999, "STORY_FIELD_INFO"); //스토리 맵
            RegistData(611000, 619999, "STORY_TRIGGER_TABLE"); //스토리 트리거
            RegistData(620000, 620999, "STORY_CHAPTER_REWARD"); //스토리 챕터 보상
        }

        //================ Auto Generate =================

        string IAssetHelper.GetJsonData(int assetID)
        {
            // Passes straight through to the base class's GetJsonData, so code holding only an
            // IAssetHelper gets the base behaviour.
            return GetJsonData(assetID);
        }

        string IAssetHelper.GetJsonList()
        {
            return GetJsonList();
        }

        bool IAssetHelper.SetJsonData(string jsonData)
        {
            // Returns the base class's success flag unchanged.
            return SetJsonData(jsonData);
        }

        int IAssetHelper.SetJsonList(string jsonListData)
        {
            // Returns the base class's int result unchanged.
            return SetJsonList(jsonListData);
        }
    }

}
