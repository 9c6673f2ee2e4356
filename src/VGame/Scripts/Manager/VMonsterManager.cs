/*
 * Keeps the current field's monster list, built either from saved JSON or by drawing from the
 * field's monster box plus an optional boss. It saves the list in two parts: the monster data goes
 * to VFieldManager and the local records go to an encrypted prefs key. Removed monsters are kept
 * aside until OnBattleReward turns a battle's enemies into a reward request, together with the
 * count of objects broken since the last reward or new field. DrawBoxMonsters is shared with
 * VDungeonManager's waves. isLoaded turns true after a create or load and false on a clear.
 */
namespace VGameData {
    using UnityEngine;
    using HFramework;
    using HFramework.Net;
    using GameAsset;
    using VNetwork;

    using System;
    using System.Collections.Generic;

    // The monsters of the current field: made from the field's monster box, saved with the field, rewarded after a battle.
    public class VMonsterManager : Singleton<VMonsterManager>
    {
        public const string SaveKey_LocalData = "monster_localdata";
        public const int REQTYPE_BATTLE_REWARD = 4;

        /// <summary>
        /// True only after CreateFieldMonster or LoadData has finished; ClearData resets it.
        /// </summary>
        public bool isLoaded = false;
        public List<VMonsterUnit> m_UnitList = null;

        /// <summary>
        /// Counts the objects broken since the last reward or OnNewField; OnBattleReward sends it
        /// and then resets it.
        /// </summary>
        private int m_battleObjBreakCount = 0;
        // The monsters removed since the last battle reward (Respawn.SetBattleMode removes the battle's dead before
        // Player.OnBattleEnd asks for their reward).
        private List<VMonsterUnit> m_removedList = new List<VMonsterUnit>();

        public VMonsterManager()
        {
            isLoaded = false;
            m_UnitList = new List<VMonsterUnit>();
        }

        public void ClearData()
        {
            isLoaded = false;
            // Only the units are cleared; m_removedList and the break count stay for a pending
            // reward.
            m_UnitList.Clear();
        }

        public void OnNewField()
        {
            m_battleObjBreakCount = 0;
        }

        public VMonsterUnit NewUnit(long _uniqID, int _assetID)
        {
            T_Field_Monster asset = AssetManager.Instance.monster_Info.FindID(_assetID);
            // An unknown asset ID adds nothing and returns null.
            if (asset == null)
            {
                Debug.LogError("NewUnit !!! monster asset is null | assetID: " + _assetID);
                return null;
            }

            VDataMonsterUnit data = new VDataMonsterUnit();
            // An ID of 0 gets a new object ID, while a nonzero ID is kept as given.
            data.m_uniqID = (_uniqID != 0) ? _uniqID : VGenerateID.NewUniqID(eUniqIDType.OBJECT);
            data.m_assetID = _assetID;
            // HP and MP start full, at the table's values.
            data.m_hp = asset._hp;
            data.m_mp = asset._mp;

            VMonsterUnit unit = new VMonsterUnit(data, new VLocalMonsterUnit());
            m_UnitList.Add(unit);
            return unit;
        }

        public VMonsterUnit FindUniqID(long _uniqID)
        {
            return m_UnitList.Find(m => m.m_Data.m_uniqID == _uniqID);
        }

        public bool RemoveUnit(long _uniqID, bool _isSave)
        {
            VMonsterUnit unit = FindUniqID(_uniqID);
            // Fails when the ID is not in the list. A removed unit goes to m_removedList, so its
            // reward can still be requested.
            if (unit == null || m_UnitList.Remove(unit) == false)
                return false;
            m_removedList.Add(unit);

            // When _isSave is false, saving is left to the caller.
            if (_isSave)
                SaveData();
            return true;
        }

        public bool IsExistBossMonster()
        {
            return m_UnitList.Exists(m => m.m_AssetInfo != null && m.m_AssetInfo._is_boss == 1);
        }

        // The _index-th boss among the monsters; null when there is none.
        public VMonsterUnit GetBossUnit(int _index)
        {
            List<VMonsterUnit> bossList = m_UnitList.FindAll(m => m.m_AssetInfo != null && m.m_AssetInfo._is_boss == 1);
            if (_index < 0 || _index >= bossList.Count)
                return null;
            return bossList[_index];
        }

        // The boss of a field: drawn from its boss box by pdf when the field's boss chance hits; null otherwise.
        public static T_Field_Monster CreateBossAsset(T_Field_Info _fieldAsset)
        {
            // _boss_pct decides whether there is a boss at all; only then is a boss box entry
            // drawn by its _pdf.
            if (RandomUtils.IsHit(_fieldAsset._boss_pct) == false)
                return null;

            List<T_Field_Boss_Box> bossBoxList = AssetManager.Instance.boss_Box.FindAll(m => m._str_ID == _fieldAsset._boss_box_ID);
            List<int> randList = new List<int>();
            foreach (T_Field_Boss_Box box in bossBoxList)
                randList.Add(box._pdf);

            int index = VDataUtil.GetRandBoxIndex(randList);
            // A box with no positive pdf gives -1, which means no boss.
            if (index < 0)
                return null;
            return AssetManager.Instance.monster_Info.FindID(bossBoxList[index]._boss_ID);
        }

        // The monsters drawn from a monster box (T_Field_Monster_Box by _pdf), between min and max of them.
        public static List<int> DrawBoxMonsters(string _boxID, int _min, int _max)
        {
            List<T_Field_Monster_Box> monsterBoxList = AssetManager.Instance.monster_Box.FindAll(m => m._str_ID == _boxID);
            List<int> randList = new List<int>();
            foreach (T_Field_Monster_Box box in monsterBoxList)
                randList.Add(box._pdf);

            List<int> monsterIDs = new List<int>();
            // Unity's integer Range excludes its maximum, so _max + 1 makes _max reachable: min 2
            // and max 4 give 2, 3 or 4 monsters.
            int count = UnityEngine.Random.Range(_min, _max + 1);
            for (int i = 0; i < count; i++)
            {
                int index = VDataUtil.GetRandBoxIndex(randList);
                // Stops early when the box has no positive pdf, so the list can be shorter than
                // count or empty.
                if (index < 0)
                    break;
                monsterIDs.Add(monsterBoxList[index]._monster_ID);
            }
            return monsterIDs;
        }

        public bool CreateFieldMonster(VGFieldInfo _fieldInfo)
        {
            // Clears first, so a failure below leaves an empty list with isLoaded false.
            ClearData();

            T_Field_Info fieldAsset = _fieldInfo.m_AssetField;
            if (fieldAsset == null)
            {
                Debug.LogError("CreateFieldMonster Error!!! m_AssetField is null.");
                return false;
            }

            foreach (int monsterID in DrawBoxMonsters(fieldAsset._monster_box_ID, fieldAsset._monster_min, fieldAsset._monster_max))
                NewUnit(0, monsterID);

            // GetBossID gives 0 when there is no boss; otherwise the boss is added after the
            // regular monsters.
            int bossID = _fieldInfo.GetBossID(_fieldInfo.m_Data.FieldIdx);
            if (bossID != 0)
                NewUnit(0, bossID);

            // Saved right away, so the drawn monsters are stored with the field.
            SaveData();
            isLoaded = true;
            return true;
        }

        public void LoadData(VGFieldInfo _fieldInfo)
        {
            ClearData();

            string monJson = _fieldInfo.m_Data.MonsterInfo;
            // An empty record means nothing was saved for this field, so monsters are drawn fresh,
            // which also saves them.
            if (string.IsNullOrEmpty(monJson))
            {
                CreateFieldMonster(_fieldInfo);
                return;
            }

            List<VDataMonsterUnit> dataList = MathUtils.ParseJson<List<VDataMonsterUnit>>(monJson);
            // A missing prefs key parses as an empty list. Each saved monster is then paired with
            // its local record by unique ID, and gets a fresh record when none matches.
            List<VLocalMonsterUnit> localList = MathUtils.ParseJson<List<VLocalMonsterUnit>>(Crypto.GetPrefsString(SaveKey_LocalData, "[]"));
            foreach (VDataMonsterUnit data in dataList)
            {
                VLocalMonsterUnit local = localList.Find(m => m.m_uniqID == data.m_uniqID);
                m_UnitList.Add(new VMonsterUnit(data, local ?? new VLocalMonsterUnit()));
            }
            isLoaded = true;
        }

        public void SaveData()
        {
            List<VDataMonsterUnit> dataList = new List<VDataMonsterUnit>();
            List<VLocalMonsterUnit> localList = new List<VLocalMonsterUnit>();
            foreach (VMonsterUnit unit in m_UnitList)
            {
                dataList.Add(unit.m_Data);
                localList.Add(unit.m_Local);
            }

            // The data goes through VFieldManager, while the local records go to prefs under
            // SaveKey_LocalData.
            VFieldManager.Instance.SetMonsterInfo(MathUtils.ToJson(dataList), true);
            Crypto.SetPrefsString(SaveKey_LocalData, MathUtils.ToJson(localList));
        }

        // A field object broken during a battle counts toward the battle's reward.
        public void AddBattleObjBreakCount()
        {
            m_battleObjBreakCount++;
        }

        // Asks the server for the reward of the battle's monsters (each one's asset ID and 1 when an overkill killed it, 0
        // else; the party's state after the battle, the objects broken). Returns 1 when the request went out (a callback
        // ends the battle), 0 when there was nothing to reward.
        public int OnBattleReward(List<long> _enemyIDs, string _battleResult, bool _isAuto, Action _successCB, Action _failCB)
        {
            List<int[]> monsters = new List<int[]>();
            foreach (long uniqID in _enemyIDs)
            {
                // Live units are searched first, then removed ones; an ID found in neither is
                // skipped.
                VMonsterUnit unit = FindUniqID(uniqID) ?? m_removedList.Find(m => m.m_Data.m_uniqID == uniqID);
                if (unit != null)
                    monsters.Add(new[] { unit.m_Data.m_assetID, unit.GetOverKill() ? 1 : 0 });
            }
            // The removed list is emptied whether or not a request is sent, so a later reward
            // never counts these units again.
            m_removedList.Clear();
            if (monsters.Count == 0)
                return 0;

            CUserRewardPacket packet = new CUserRewardPacket();
            packet.reqType = REQTYPE_BATTLE_REWARD;
            packet.paramStr = MathUtils.ToJson(monsters);
            packet.resultStr1 = _battleResult;
            packet.resultStr2 = _isAuto ? "1" : "0";
            packet.resultStr3 = m_battleObjBreakCount.ToString();
            // Reset as soon as the packet is built, before the send, whatever the request's
            // outcome.
            m_battleObjBreakCount = 0;

            // Both callbacks ignore the reply package and skip a null action.
            VRewardManager.Instance.SendRequest(packet,
                (NetPackage _package) => { if (_successCB != null) _successCB(); },
                (NetPackage _package) => { if (_failCB != null) _failCB(); });
            return 1;
        }
    }
}
