/*
 * Keeps the battle's units and buff stat packs in one shared singleton instance. Allies move
 * between the live and dead lists through AddAlly, DeadAlly and ReviveAlly, so with these methods
 * a unit sits in at most one of the two. Enemies are kept in a field list and a battle list, with
 * an optional boss. Lookups by index, tile or unique ID return null when nothing matches, and list
 * getters and loops hand out copies. Side, class and individual stat packs are read separately or
 * summed through GetCharacterBuffStatPackByCamp.
 */
using System;
using System.Collections.Generic;
using VGameData;

// The units of the field: the live allies in their order, the dead allies, the enemies on the field and
// those in the battle, and the stat packs given to the party.
public class CharacterContainer : HFramework.Singleton<CharacterContainer>
{
    /// <summary>
    /// Order of the live party; CutSceneReader.IsLeaderOn reads index 0 as the party's leader, and
    /// ChangeAllyOrder keeps each Character.Order equal to its index here.
    /// </summary>
    private readonly List<Character> allies = new List<Character>();
    private readonly List<Character> deadAllies = new List<Character>();
    private readonly List<Character> enemies = new List<Character>();
    private readonly List<Character> battleEnemies = new List<Character>();
    /// <summary>
    /// SetBoss accepts any unit without checking the lists; TryRemoveEnemy and ClearEnemies reset
    /// it to null.
    /// </summary>
    private Character boss;

    /// <summary>
    /// These two are replaced rather than cleared by ResetBuffPack, so a reference obtained earlier
    /// keeps pointing at the old pack.
    /// </summary>
    private CharacterBuffStatPack allMemberPack = new CharacterBuffStatPack();
    private CharacterBuffStatPack enemyPack = new CharacterBuffStatPack();
    /// <summary>
    /// Keyed by job class; individualPack below is keyed by asset ID. TryGetPack creates entries on
    /// demand.
    /// </summary>
    private readonly Dictionary<int, CharacterBuffStatPack> classPack = new Dictionary<int, CharacterBuffStatPack>();
    private readonly Dictionary<int, CharacterBuffStatPack> individualPack = new Dictionary<int, CharacterBuffStatPack>();

    #region allies
    public void AddAlly(Character _cha)
    {
        // The Contains check keeps a unit from being listed twice; removing it from the dead list
        // makes AddAlly also act as a revive.
        if (!allies.Contains(_cha))
            allies.Add(_cha);
        deadAllies.Remove(_cha);
    }

    public void RemoveAlly(Character _cha)
    {
        TryRemoveAlly(_cha);
    }

    public bool TryRemoveAlly(Character _cha)
    {
        // The non-short-circuit | runs both Removes; with ||, a true from the live list would skip
        // the dead list.
        return allies.Remove(_cha) | deadAllies.Remove(_cha);
    }

    public void DeadAlly(Character _cha)
    {
        // Only a live ally is moved, so a second death call on the same unit has no effect.
        if (allies.Remove(_cha) && !deadAllies.Contains(_cha))
            deadAllies.Add(_cha);
    }

    public void ReviveAlly(Character _cha)
    {
        if (deadAllies.Remove(_cha) && !allies.Contains(_cha))
            allies.Add(_cha);
    }

    public void ClearAllies()
    {
        allies.Clear();
        deadAllies.Clear();
    }

    public List<Character> GetAllies()
    {
        return new List<Character>(allies);
    }

    // The side of _cha: the battle enemies are allies to one another.
    public List<Character> GetAllies(Character _cha)
    {
        return _cha.IsEnemyCamp ? new List<Character>(battleEnemies) : new List<Character>(allies);
    }

    public int GetAlliesCount() { return allies.Count; }

    public Character GetAlly(int _idx)
    {
        // Out-of-range indexes give null instead of throwing, which IsLeaderOn relies on when the
        // party is empty.
        return _idx >= 0 && _idx < allies.Count ? allies[_idx] : null;
    }

    public Character GetAlly(Character _cha, IntVector2 _tile)
    {
        // Tile match uses IntVector2's ==, which compares x and y.
        return GetAllies(_cha).Find(m => m._tileIndex == _tile);
    }

    public Character GetAlly(IntVector2 _tile)
    {
        return allies.Find(m => m._tileIndex == _tile);
    }

    // The ally whose unit data it is.
    public Character GetAlly(VIFieldUnit _unit)
    {
        return allies.Find(m => m.GetFieldUnitData() == _unit);
    }

    public Character GetAllyByID(int _assetID) { return allies.Find(m => m.AssetID == _assetID); }
    public Character GetAllyByUniqID(long _uID) { return allies.Find(m => m._uniqID == _uID); }
    public int GetAllyIdx(Character _cha) { return allies.IndexOf(_cha); }
    public int GetIndex(Character _cha) { return allies.IndexOf(_cha); }

    public Character GetAllyLiveAndDead(long _uID)
    {
        Character cha = GetAllyByUniqID(_uID);
        // Live allies are searched first, then dead ones.
        return cha ?? GetDeadAllyByUniqID(_uID);
    }

    // Moves _cha to _order in the ally order and renumbers the allies.
    public void ChangeAllyOrder(Character _cha, int _order)
    {
        // Removing first makes the insert index count without _cha. Example: A,B,C,D with A moved
        // to 2 gives B,C,D, then B,C,A,D with orders 0 to 3. An order of 9 clamps to the end and
        // -1 to the front. An unknown unit changes nothing, not even the orders.
        if (!allies.Remove(_cha))
            return;
        allies.Insert(Math.Max(0, Math.Min(_order, allies.Count)), _cha);
        for (int i = 0; i < allies.Count; i++)
            allies[i].Order = i;
    }

    public List<Character> GetDeadAllies() { return new List<Character>(deadAllies); }
    public int GetDeadAlliesCount() { return deadAllies.Count; }
    public Character GetDeadAlly(int _idx) { return _idx >= 0 && _idx < deadAllies.Count ? deadAllies[_idx] : null; }
    public Character GetDeadAllyByUniqID(long _uID) { return deadAllies.Find(m => m._uniqID == _uID); }
    #endregion

    #region enemies
    public void AddEnemy(Character _cha)
    {
        if (!enemies.Contains(_cha))
            enemies.Add(_cha);
    }

    public void AddBattleReadyEnemy(Character _cha)
    {
        if (!battleEnemies.Contains(_cha))
            battleEnemies.Add(_cha);
    }

    public bool TryRemoveEnemy(Character _cha)
    {
        // Same non-short-circuit | as TryRemoveAlly, so the unit leaves both enemy lists.
        bool removed = enemies.Remove(_cha) | battleEnemies.Remove(_cha);
        if (boss == _cha)
            boss = null;
        return removed;
    }

    public void ClearEnemies()
    {
        enemies.Clear();
        battleEnemies.Clear();
        boss = null;
    }

    /// <summary>
    /// Field enemies and the boss stay; only the battle list empties.
    /// </summary>
    public void ClearBattleEnemies() { battleEnemies.Clear(); }

    public Character GetEnemy(int _idx) { return _idx >= 0 && _idx < enemies.Count ? enemies[_idx] : null; }

    // The enemy of _cha standing on _tile.
    public Character GetEnemy(Character _cha, IntVector2 _tile)
    {
        // An enemy-camp unit's foes are the allies; any other unit's foes come from the field
        // enemies list, not the battle list that GetBattleEnemies uses.
        List<Character> list = _cha.IsEnemyCamp ? allies : enemies;
        return list.Find(m => m._tileIndex == _tile);
    }

    public int GetLeftEnemyCount() { return enemies.Count; }

    public List<Character> GetBattleEnemies() { return new List<Character>(battleEnemies); }

    public List<Character> GetBattleEnemies(Character _cha)
    {
        return _cha.IsEnemyCamp ? new List<Character>(allies) : new List<Character>(battleEnemies);
    }

    public int GetBattleEnemiesCount() { return battleEnemies.Count; }
    public bool HasContainBattleEnemy(Character _cha) { return battleEnemies.Contains(_cha); }

    public Character GetBattleEnemy(int _idx)
    {
        return _idx >= 0 && _idx < battleEnemies.Count ? battleEnemies[_idx] : null;
    }

    public Character GetBattleEnemy(IntVector2 _tile)
    {
        return battleEnemies.Find(m => m._tileIndex == _tile);
    }

    public Character GetBattleEnemy(Character _cha, IntVector2 _tile)
    {
        return GetBattleEnemies(_cha).Find(m => m._tileIndex == _tile);
    }

    public Character GetBoss() { return boss; }
    public void SetBoss(Character _boss) { boss = _boss; }

    // A live unit of either side.
    public Character GetLiveCha(long _uID)
    {
        // Search order is live allies, battle enemies, then field enemies; dead allies are never
        // found here.
        Character cha = GetAllyByUniqID(_uID);
        if (cha == null)
            cha = battleEnemies.Find(m => m._uniqID == _uID);
        if (cha == null)
            cha = enemies.Find(m => m._uniqID == _uID);
        return cha;
    }
    #endregion

    public void Clear()
    {
        // Units only; stat packs survive and need ResetBuffPack or AllReleaseStatPack.
        ClearAllies();
        ClearEnemies();
    }

    #region loops (over copies: the action may add or remove units)
    public void LoopAllies(Action<Character> _action) { GetAllies().ForEach(_action); }

    public void LoopAllies(Action<Character, int> _action)
    {
        List<Character> list = GetAllies();
        for (int i = 0; i < list.Count; i++)
            _action(list[i], i);
    }

    public void ReverseLoopAllies(Action<Character> _action)
    {
        List<Character> list = GetAllies();
        for (int i = list.Count - 1; i >= 0; i--)
            _action(list[i]);
    }

    public void LoopDeadAllies(Action<Character> _action) { GetDeadAllies().ForEach(_action); }

    public void LoopTotalAllies(Action<Character> _action)
    {
        // GetAllies already returns a copy, so AddRange does not touch the live list; live allies
        // come before dead ones.
        List<Character> list = GetAllies();
        list.AddRange(deadAllies);
        list.ForEach(_action);
    }

    public void LoopEnemy(Action<Character> _action) { new List<Character>(enemies).ForEach(_action); }

    public void LoopEnemy(Action<Character, int> _action)
    {
        List<Character> list = new List<Character>(enemies);
        for (int i = 0; i < list.Count; i++)
            _action(list[i], i);
    }

    public void LoopBattleEnemies(Action<Character> _action) { GetBattleEnemies().ForEach(_action); }
    public void LoopBattleEnemies(Character _cha, Action<Character> _action) { GetBattleEnemies(_cha).ForEach(_action); }

    public void LoopAllBattleCharacter(Action<Character> _action)
    {
        // Allies first, then battle enemies; field enemies not in the battle list are skipped.
        List<Character> list = GetAllies();
        list.AddRange(battleEnemies);
        list.ForEach(_action);
    }
    #endregion

    #region recovery of the live allies (rates in %)
    public void Recovery_hpRateAll(float _rate) { LoopAllies(m => m.Recovery_HpRate(_rate, true)); }
    public void Recovery_mpRateAll(float _rate) { LoopAllies(m => m.Recovery_MpRate(_rate, true)); }

    public void Recovery_HpMpRateAll(float _rate)
    {
        Recovery_hpRateAll(_rate);
        Recovery_mpRateAll(_rate);
    }

    public void Recovery_hpValueRateAll(int _value) { Recovery_hpRateAll(_value); }

    // Heals the live ally of that unit; false when it is not on the field.
    public bool Recovery_hpValue(long _uID, int _value)
    {
        // Only live allies are searched, so a dead ally returns false and is not healed.
        Character cha = GetAllyByUniqID(_uID);
        if (cha == null)
            return false;
        cha.ChangeHp(_value, true);
        return true;
    }

    public bool Recovery_mpValue(long _uID, int _value)
    {
        Character cha = GetAllyByUniqID(_uID);
        if (cha == null)
            return false;
        cha.ChangeMp(_value, true);
        return true;
    }
    #endregion

    #region stat packs
    public CharacterBuffStatPack GetAllMemberPack() { return allMemberPack; }

    public CharacterBuffStatPack TryGetClassPack(int _jobClass) { return TryGetPack(classPack, _jobClass); }
    public CharacterBuffStatPack TryGetIndividualPack(int _assetID) { return TryGetPack(individualPack, _assetID); }

    private static CharacterBuffStatPack TryGetPack(Dictionary<int, CharacterBuffStatPack> _dic, int _key)
    {
        CharacterBuffStatPack pack;
        // On a miss, an empty pack is stored and returned, so a caller can write into it and later
        // calls return the same object.
        if (!_dic.TryGetValue(_key, out pack))
        {
            pack = new CharacterBuffStatPack();
            _dic.Add(_key, pack);
        }
        return pack;
    }

    // The pack that a skill of _unit gives to its whole side.
    public CharacterBuffStatPack GetApplyMemberPack(VIFieldUnit _unit)
    {
        return _unit.IsEnemyCamp ? enemyPack : allMemberPack;
    }

    // What _unit's side gets, plus what its job class (Character.JOB_...) and it alone get.
    public CharacterBuffStatPack GetCharacterBuffStatPackByCamp(VIFieldUnit _unit)
    {
        // Starts from the side pack and adds the class pack only for a VPlayerUnit, then the
        // individual pack. TryGetValue adds no entries, unlike TryGetPack. With neither key
        // present, the side pack itself is returned.
        CharacterBuffStatPack pack = GetApplyMemberPack(_unit);
        CharacterBuffStatPack add;
        VPlayerUnit player = _unit as VPlayerUnit;
        if (player != null && classPack.TryGetValue(player.m_JobType, out add))
            pack = pack + add;
        if (individualPack.TryGetValue(_unit.GetAssetID(), out add))
            pack = pack + add;
        return pack;
    }

    public CharacterBuffStatPack GetCharacterBuffStatPackByCamp(Character _cha)
    {
        return GetCharacterBuffStatPackByCamp(_cha.GetFieldUnitData());
    }

    public void ResetBuffPack()
    {
        // Class and individual packs are kept here; AllReleaseStatPack also clears them.
        allMemberPack = new CharacterBuffStatPack();
        enemyPack = new CharacterBuffStatPack();
    }

    public void AllReleaseStatPack()
    {
        ResetBuffPack();
        classPack.Clear();
        individualPack.Clear();
    }
    #endregion
}
