/*
 * Tracks which player units are resting in a recovery coffin, holding their IDs in uIDList and
 * writing that list to encrypted prefs after each removal or add. A unit goes in through
 * AddCoffinUnit, can have its wait shortened with DecTime, and comes out through RecoverDone or
 * CancleRecovering. Each of these sends a server request and changes the unit's humanType, coffin
 * date and the list only inside the reply callbacks. Slot capacity is the user's stored coffinSlot
 * plus one, minus units already typed as Coffin, and ExpandCoffin raises it after a confirm popup
 * and a server reply. LoadData should run after the player unit list is loaded, since it rebuilds
 * uIDList from those units and caches the coffin table's need times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HFramework;
using HFramework.Net;
using VNetwork;
using UnityEngine;
using VGameData;
using GameAsset;

class VCoffinManager : Singleton<VCoffinManager>
{
    /// <summary>
    /// IDs of recovering units, in slot order, because IsRestSlot and GetCoffinInfo read it by
    /// position. LoadData can replace the whole instance, so callers should not keep a reference to
    /// it.
    /// </summary>
    public  List<long> uIDList = new List<long>();
    public const string SaveKey_LocalCoffinData = "player_coffinData";

    /// <summary>
    /// Need time for grades 1 to 5, stored at index grade minus one. It is filled by LoadData and
    /// stays all zeros until then.
    /// </summary>
    int[] gradeByNeedTime = new int[5];

    #region 코핀 관리
    //사용가능한 슬롯 개수
    public int unlockedCoffinSlotCount
    {
        get
        {
            // A stored value of 0 means one usable slot; for example, a stored 2 gives 3.
            return VUserManager.Instance.m_userInfo.m_Data.m_coffinSlot + 1;
        }
    }

    public int availCoffinSlotCount
    {
        get
        {
            // Subtracts each unit typed as Coffin from the unlocked count; 3 unlocked with 2
            // coffin units gives 1, and it can go below zero.
            int tmp_slotCount = unlockedCoffinSlotCount;
            List<VPlayerUnit> tmp_unitList = VPlayerManager.Instance.GetList();

            for (int i = 0; i < tmp_unitList.Count; i++)
            {
                if (tmp_unitList[i].m_Data.m_humanType == (int)VPlayerManager.eHumanType.Coffin)
                {
                    tmp_slotCount--;
                }
            }
            return tmp_slotCount;
        }
    }

    public int RecoveringUnitCount
    {
        get
        {
            // Counts the ID list, not units typed as Coffin, so it can differ from the count used
            // by availCoffinSlotCount.
            return uIDList.Count;
        }
    }

    public bool IsValidCoffinSlot()
    {
        return availCoffinSlotCount > 0;
    }

    #endregion
    #region 관타에 유닛 넣기.

    //관타에 유닛 넣기.
    public void AddCoffinUnit(VPlayerUnit _pUnit, Action _successCallBack ,  Action _failCallBack = null )
    {
        // Request code 9 with the unit's unique ID; nothing local changes until the server
        // replies.
        VPlayerManager.Instance.NetRequest(9,
              _pUnit.GetUniqID().ToString(),
              string.Empty, string.Empty,
              (netPackage) =>
              {
                  ActionResult res = netPackage.GetResponseData();
                  string param1 = res.Get<string>("strParam1");   //siStartIndex(테이블구분) + biPrivateID(유닛ID)
                  string param2 = res.Get<string>("strParam2");   // UTCTime(서버시간)

                  // The list stores this server-returned value, which IsRestUnit later compares
                  // against GetUniqID.
                  long uid = ObjectExtend.ToLong(param1);
                  long time = ObjectExtend.ToLong(param2);

                  // The add comes before SaveLocal so the saved JSON includes it; duplicates are
                  // not checked.
                  uIDList.Add(uid);
                  SaveLocal();

                  _pUnit.m_Data.m_humanType = (int)VPlayerManager.eHumanType.Coffin;

                  // The server's seconds timestamp becomes the unit's coffin date.
                  _pUnit.m_Data.m_coffinDate = NetTimeUtil.TimeFromTimestamp(time); //(Seconds)

                  if( _successCallBack != null )
                  {
                      _successCallBack();
                  }
              },
              ( failPacket ) =>
              {
                  // On failure the list and the unit are left untouched.
                  if (_failCallBack != null)
                  {
                      _failCallBack();
                  }


              });
    }
    #endregion

    #region 관타 유닛 삭제
    /// <summary>
    /// List.Remove drops only the first matching entry and does nothing if the ID is absent, but
    /// the list is saved either way.
    /// </summary>
    public void RemoveCoffinList(long _uID)
    {
        Debug.Log("Remove coffinList");
        uIDList.Remove(_uID);
        SaveLocal();
    }
    #endregion

    #region 관타 유닛 시간 감소
    //관 타임 차감.
    public bool DecTime(long _uID, int useCount, Action _callBack)
    {
        // One request is sent for each matching entry. The result arrives only through the
        // callback, and the method returns false on every path.
        for (int i = 0; i < uIDList.Count; i++)
        {
            if (uIDList[i] == _uID)
            {
                // The unit is looked up before sending so that the reply callback can reuse it.
                VPlayerUnit pUnit = VPlayerManager.Instance.FindUniqID(_uID);

                CUserRewardPacket check = new CUserRewardPacket();
                // Request 38 carries the unit ID in paramStr and the use count in resultStr1; the
                // reply's RewardJson returns a new timestamp in resultStr1.
                check.reqType = 38;
                check.paramStr = _uID.ToString();
                check.resultStr1 = useCount.ToString();

                VGameData.VRewardManager.Instance.SendRequest(check,
                    (package) =>
                    {
                        //귀환 버튼을 누를 수 있는 상태.
                        ActionResult res = package.GetResponseData();
                        string rewardJson = res.Get<string>("RewardJson");
                        CUserRewardPacket pPacket = MathUtils.ParseJson<CUserRewardPacket>(rewardJson);

                        // The server timestamp replaces the previous coffin date instead of being
                        // adjusted locally.
                        long serverTime = ObjectExtend.ToLong(pPacket.resultStr1);

                        pUnit.m_Data.m_coffinDate = NetTimeUtil.TimeFromTimestamp(serverTime);

                        if (_callBack != null)
                            _callBack();
                    },
                    (failPackage) =>
                    {
                  //귀환 버튼을 누를 수 없는 상태.
              }, 1);
            }
        }

        return false;
    }

    #endregion

    #region 관타의 유닛 소생하기는 시점으로 등록된 유닛 삭제 및 데이터 갱신
    //귀환 완료 시에 리스트에서 삭제 (서버에도 계약 만료를 보냄)
    public void RecoverDone(long _uID, Action _callBack)
    {
        Debug.Log("Recover done call");

        // Unknown IDs log an error and return without any request or callback.
        bool ishas = uIDList.Contains(_uID);
        if (ishas == false)
        {
            Debug.LogError("Coffin recover) Not has UID" + _uID);
            return;
        }
        VPlayerManager.Instance.NetRequest(11, _uID.ToString(), string.Empty, string.Empty,
            (netPackage) =>
            {
                //소생완료. - 관에 안 들어 있는 상태로 만들기.!
                VPlayerUnit pUnit = VPlayerManager.Instance.FindUniqID(_uID);
                // A humanType of 0 marks the unit as out of the coffin, and its HP and MP are
                // refilled to their maximum.
                pUnit.m_Data.m_humanType = 0;
                pUnit.m_Data.m_hp = pUnit.GetMaxHP();
                pUnit.m_Data.m_mp = pUnit.GetMaxMP();

                // The ID is removed after the unit is updated, and the list is saved there.
                RemoveCoffinList(_uID);
                
                if (_callBack != null)
                {
                    _callBack();
                }

                Debug.Log("Recover done call Done : " + _uID);
            },
            (failPackage) =>
            {
                VPlayerUnit pUnit = VPlayerManager.Instance.FindUniqID(_uID);
                // On failure the unit is typed -2, the value LoadData counts when it rebuilds the
                // list. The ID is re-added if missing so that a retry passes the Contains check;
                // the list is not saved here.
                pUnit.m_Data.m_humanType = -2;

                if (uIDList.Contains(_uID) == false)
                    uIDList.Add(_uID);

                Debug.Log("Recover done call Fail : " + _uID);

                CommonPopupManager.Instance.SimpleError("coffin_RecoverError");
                // The error code and message are concatenated and stored under a fixed server-data
                // key.
                string error = failPackage.ErrorCode + failPackage.ErrorMsg;
                VGSaveData.Instance.SetServerData("Coffin Recover Fail", error);
            });
    }
    #endregion

    #region 관타의 유닛 소생하기는 시점으로 등록된 유닛 삭제 및 데이터 갱신
    //귀환 완료 시에 리스트에서 취소 (서버에도 소생 취소 보냄)
    public void CancleRecovering(long _uID, Action _successCB)
    {
        bool ishas = uIDList.Contains(_uID);
        if (ishas == false)
        {
            Debug.LogError("Coffin recover) Not has UID" + _uID);
            return;
        }
        // The unit is fetched before the request and captured by both callbacks.
        VPlayerUnit pUnit = VPlayerManager.Instance.FindUniqID( _uID);
        VPlayerManager.Instance.NetRequest(10, _uID.ToString(), string.Empty, string.Empty, 
            (netPackage) =>
            {
                ActionResult res = netPackage.GetResponseData();
                //취소 완료. - 관에 안 들어 있는 상태로 만들기.!
                pUnit.m_Data.m_humanType = (int)VPlayerManager.eHumanType.Add;
                RemoveCoffinList(_uID);

                if (_successCB != null)
                {
                    _successCB();
                }

            },
            (failPackage) =>
            {
                // The failure path clears the coffin state the same way as success, only without
                // the callback, so locally the unit leaves either way.
                pUnit.m_Data.m_humanType = (int)VPlayerManager.eHumanType.Add;
                RemoveCoffinList(_uID);
            });
    }
    #endregion

    #region 관타 확장
    //관타 확장
    public void ExpandCoffin(int coffinSlot, int cost, int costType, System.Action _successAction)
    {
        string icon = string.Empty;
        // Cost type 1 shows the gold icon and 2 the gem icon; any other type leaves the icon
        // empty.
        switch (costType)
        {
            case 1:
                icon = "icon_gold";
                break;
            case 2:
                icon = "icon_gem";
                break;
        }

        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("coffin_unlock_ask", true),
            //OnOk
            () =>
            {
                // IsValid gets the cost negated, as a deduction; if it fails, the OK handler
                // returns without sending anything.
                if (!VRewardManager.Instance.IsValid(costType, string.Empty, -cost, 1))
                    return;
                

                CUserRewardPacket check = new CUserRewardPacket();
                // Request 8 carries no cost or slot fields.
                check.reqType = 8;

                VRewardManager.Instance.SendRequest(check,
                    (netPackage) =>
                    {
                        ActionResult res = netPackage.GetResponseData();
                        string rewardJson = res.Get<string>("RewardJson");
                        CUserRewardPacket pPacket = MathUtils.ParseJson<CUserRewardPacket>(rewardJson);

                        // The server's resultStr1 becomes the stored slot value directly, so
                        // unlockedCoffinSlotCount becomes that value plus one. No failure callback
                        // is passed.
                        int newSlotCount = ObjectExtend.ToInt(pPacket.resultStr1);
                        VUserManager.Instance.m_userInfo.m_Data.m_coffinSlot = newSlotCount;

                        if (_successAction != null)
                            _successAction();

                    },
                    null, 1);
            },
            //OnCancel
            null,
            icon, cost.ToString());
    }
    #endregion

    #region 인덱스로 검사
    //관타 유닛 찾기 - 유닛으로 찾기
    public bool IsRestUnit(VPlayerUnit _pUnit)
    {
        return uIDList.Contains(_pUnit.GetUniqID());
    }

    public bool IsRestUnit(long _uID)
    {
        return uIDList.Contains(_uID);
    }

    //관타 유닛 찾기 - 슬롯으로 찾기
    public bool IsRestSlot(int _index)
    {
        // An index past the end counts as empty, and so does a stored ID of 0.
        if (uIDList.Count <= _index)
            return false;

        return uIDList[_index] != 0;
    }

    //관타 있는 지
    public long GetCoffinInfo(int _index)
    {
        // Returns -1 when out of range, whereas GetCoffininfoByIndex returns 0.
        if (_index >= uIDList.Count)
            return -1;

        return uIDList[_index];
    }

    //관타 유닛 찾기 - 슬롯으로 찾기
    public long GetCoffininfoByIndex(int _index)
    {
        if (_index >= uIDList.Count) return 0;
        return uIDList[_index];
    }

    //해금의 슬롯이 몇 번째 인지.
    public int GetUnlockTargetSlotIndex()
    {
        // With coffinSlot 2, three slots are unlocked, so this returns 4.
        return unlockedCoffinSlotCount + 1;
    }

    #endregion
    #region 로컬 저장 / 로드
    public void SaveLocal()
    {
        // The whole list is serialized each time and overwrites the previous value under the key.
        string json = MathUtils.ToJson(uIDList);
        Crypto.SetPrefsString(SaveKey_LocalCoffinData, json);
    }

    //기본 로드
    public void LoadData()
    {
        //로드 시점에서 유닛이 관타에 있는 상태로 체크 : 초 서버 다운등의 예외 상황에 처리를 하기 (자동으로 관타에 들어가도록)       
        int cnt = 0;

        // Collects units typed -2 by their unique IDs to compare with the locally loaded list.
        List<VPlayerUnit> list = VPlayerManager.Instance.GetList();
        List<long> tmpList = new List<long>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_Data.m_humanType == -2)
            {
                cnt++;
                tmpList.Add(list[i].GetUniqID());
            }
        }

        //로컬과 서버 싱크가 맞지 않으면 
        if (uIDList.Count != cnt)
        {
            uIDList.Clear();
            uIDList = tmpList;
        }

        for( int i = 0; i < gradeByNeedTime.Length; ++i )
        {
            // Table rows are looked up by grade 1 to 5, and each need time goes to index grade
            // minus one.
            gradeByNeedTime[i] = AssetManager.Instance.camp_coffin.FindIndex(i + 1)._need_time;
        }
    }

    public void ClearData()
    {

    }


    #endregion
    #region 소생시간 단계 (서버에서 사용하는 단계 데이터 필요시 읽기 함수 사용)
    public int GetGradeByNeedTime(int _grade)
    {
        // Valid grades are 1 to 5, and anything else returns -1; for example, grade 3 reads index
        // 2.
        if (_grade <= 0)
            return -1;

        if (_grade > gradeByNeedTime.Length)
            return -1;
        
        return gradeByNeedTime[_grade - 1];
    }

    #endregion
}
