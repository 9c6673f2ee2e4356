/*
 * Keeps the dungeon run in play: SetNewDungeon checks the dungeon and the challenges left, uses
 * one, resets the state, draws the first wave's monsters and spawn point, and saves. Wave rows are
 * found by the "<id>_" prefix and by wave_number, which is one above the zero-based m_wave.
 * SaveData stores the run with the monsters' data under one key and their local data under
 * another; LoadData rebuilds each unit by matching the two on uniqID. Spawn positions come from
 * SetSpawnPoint, which has to be called before GetWavePosition.
 */
namespace VGameData {
    using UnityEngine;
    using HFramework;
    using GameAsset;

    using System.Collections.Generic;

    // The dungeon in play: which dungeon (T_Dungeon_Creation), the wave reached and the map.
    public class VDungeonInfo
    {
        /// <summary>
        /// Empty means no dungeon in play (see HasPlayingDungeon).
        /// </summary>
        public string m_strID = string.Empty;
        /// <summary>
        /// Zero-based: 0 is the first wave, matched to wave_number 1.
        /// </summary>
        public int m_wave;
        /// <summary>
        /// Index into the four spawn points, drawn with each wave.
        /// </summary>
        public int m_pointIndex;
        public string m_mapResName = string.Empty;
        public List<VDataMonsterUnit> m_monsterList = new List<VDataMonsterUnit>();
    }

    // The dungeon mode: its waves of monsters (T_Dungeon_Wave_Info rows "<dungeon>_<wave>") and their spawn points.
    public class VDungeonManager : Singleton<VDungeonManager>
    {
        public const string SaveKey_Data = "dungeon_data";
        public const string SaveKey_LocalData = "dungeon_localdata";
        public const int MaxChallengeCount = 3;
        public const int SpawnPointCount = 4;

        public VDungeonInfo m_dungeonInfo { get; private set; }
        public List<VMonsterUnit> m_UnitList { get; private set; }
        /// <summary>
        /// Starts at MaxChallengeCount and drops by one per started dungeon; ClearData and LoadData
        /// do not restore it.
        /// </summary>
        public int leftChallengeCnt { get; private set; }
        public bool isInitSporArea { get; private set; }

        private Vector3[] m_spawnPoints = new Vector3[SpawnPointCount];

        public VDungeonManager()
        {
            m_dungeonInfo = new VDungeonInfo();
            m_UnitList = new List<VMonsterUnit>();
            leftChallengeCnt = MaxChallengeCount;
        }

        public int TotalWaveCount
        {
            get { return HasPlayingDungeon() ? GetWaveList(m_dungeonInfo.m_strID).Count : 0; }
        }

        private static List<T_Dungeon_Wave_Info> GetWaveList(string _strID)
        {
            // The underscore keeps an ID from matching a longer one with the same start, such as
            // "A1" against "A10_2".
            string prefix = _strID + "_";
            return AssetManager.Instance.dungeon_Wave.FindAll(m => m._strID.StartsWith(prefix));
        }

        private T_Dungeon_Wave_Info GetWaveAsset()
        {
            // m_wave 0 looks up the row with wave_number 1.
            int waveNumber = m_dungeonInfo.m_wave + 1;
            return GetWaveList(m_dungeonInfo.m_strID).Find(m => m._wave_number == waveNumber);
        }

        public bool HasPlayingDungeon()
        {
            return string.IsNullOrEmpty(m_dungeonInfo.m_strID) == false;
        }

        public int GetCurWaveCount()
        {
            return m_dungeonInfo.m_wave;
        }

        public bool HasNextWave()
        {
            // With 3 waves: m_wave 1 gives 2 < 3, true; m_wave 2 gives false.
            return HasPlayingDungeon() && m_dungeonInfo.m_wave + 1 < TotalWaveCount;
        }

        public string GetStageName()
        {
            return string.Format("{0} {1}", Localization.Get(m_dungeonInfo.m_strID), m_dungeonInfo.m_wave + 1);
        }

        public void ClearData()
        {
            m_dungeonInfo = new VDungeonInfo();
            m_UnitList.Clear();
            isInitSporArea = false;
        }

        // Starts a dungeon (one challenge of the day) at its first wave, in the game mode the stage loads it by (Respawn: its map, waves).
        public bool SetNewDungeon(string _strID)
        {
            T_Dungeon_Creation asset = AssetManager.Instance.dungeon_Creation.Find(m => m._strID == _strID);
            // An unknown ID or no challenges left fails before anything is reset or used up.
            if (asset == null || leftChallengeCnt <= 0)
                return false;

            ClearData();
            m_dungeonInfo.m_strID = asset._strID;
            m_dungeonInfo.m_mapResName = asset._strID;
            leftChallengeCnt--;
            VUserManager.Instance.GameMode = VUserManager.GAME_MODE.DUNGEON;
            CreateWaveMonster();
            SaveData();
            return true;
        }

        private void CreateWaveMonster()
        {
            m_UnitList.Clear();
            T_Dungeon_Wave_Info wave = GetWaveAsset();
            if (wave == null)
                return;

            foreach (int monsterID in VMonsterManager.DrawBoxMonsters(wave._monster_box_ID, wave._monster_min, wave._monster_max))
            {
                VDataMonsterUnit data = new VDataMonsterUnit();
                data.m_uniqID = VGenerateID.NewUniqID(eUniqIDType.OBJECT);
                data.m_assetID = monsterID;
                VMonsterUnit unit = new VMonsterUnit(data, new VLocalMonsterUnit());
                // The unit is built first because max hp and mp are read from it; the data starts
                // full.
                data.m_hp = unit.GetMaxHP();
                data.m_mp = unit.GetMaxMP();
                m_UnitList.Add(unit);
            }

            List<int> pointPdf = new List<int> { wave._point1_pdf, wave._point2_pdf, wave._point3_pdf, wave._point4_pdf };
            // Any negative index from the draw is raised to 0.
            m_dungeonInfo.m_pointIndex = Mathf.Max(0, VDataUtil.GetRandBoxIndex(pointPdf));
        }

        public void SetSpawnPoint(int _index, Vector3 _pos)
        {
            if (_index < 0 || _index >= SpawnPointCount)
                return;
            m_spawnPoints[_index] = _pos;
            // Set by any valid index, even if the other points are unset.
            isInitSporArea = true;
        }

        // Where the current wave comes from: one of the map's spawn points, drawn by the wave's point pdfs.
        public Vector3 GetWavePosition()
        {
            // A point never set returns the default zero vector.
            return m_spawnPoints[m_dungeonInfo.m_pointIndex];
        }

        public void SaveData()
        {
            // Rebuilt from m_UnitList so the save matches the units as they are now.
            m_dungeonInfo.m_monsterList.Clear();
            foreach (VMonsterUnit unit in m_UnitList)
                m_dungeonInfo.m_monsterList.Add(unit.m_Data);
            Crypto.SetPrefsString(SaveKey_Data, MathUtils.ToJson(m_dungeonInfo));
            SaveLocalData();
        }

        public void SaveLocalData()
        {
            List<VLocalMonsterUnit> localList = new List<VLocalMonsterUnit>();
            foreach (VMonsterUnit unit in m_UnitList)
                localList.Add(unit.m_Local);
            Crypto.SetPrefsString(SaveKey_LocalData, MathUtils.ToJson(localList));
        }

        public void LoadData()
        {
            ClearData();
            string json = Crypto.GetPrefsString(SaveKey_Data, string.Empty);
            if (string.IsNullOrEmpty(json))
                return;

            m_dungeonInfo = MathUtils.ParseJson<VDungeonInfo>(json);
            // A missing local save defaults to "[]", an empty list.
            List<VLocalMonsterUnit> localList = MathUtils.ParseJson<List<VLocalMonsterUnit>>(Crypto.GetPrefsString(SaveKey_LocalData, "[]"));
            foreach (VDataMonsterUnit data in m_dungeonInfo.m_monsterList)
            {
                VLocalMonsterUnit local = localList.Find(m => m.m_uniqID == data.m_uniqID);
                // A unit with no matching local entry gets a fresh one.
                m_UnitList.Add(new VMonsterUnit(data, local ?? new VLocalMonsterUnit()));
            }
        }
    }
}
