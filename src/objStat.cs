using UnityEngine;
using HFramework;
using VGameData;

/// <summary>
/// 스테이지/타일별
/// 굴곡 - 장애물
/// </summary>
public class objStat 
{
    /// <summary>
    /// Plain field holders with no constructors: until assigned, _id is 0, _tileIndex is its
    /// default and _trans is null.
    /// </summary>
    public int _id;
    public IntVector2 _tileIndex;
    public Transform _trans;

}

/// <summary>
/// 스테이지(1,2,3) 스페셜 장애물
/// 동굴(상점입구) - UI버튼  
/// 유물(40단위) - 효과
/// 화살표(100단위) - 이동스테이지
/// </summary>
public class objStat_special
{
    public int _id;
    public IntVector2 _tileIndex;
    public Transform _trans;
    public Transform _nameCard;
    public string _name;
    /// <summary>
    /// Unlike _id, _uniqID is a long, and objStat_base carries one too.
    /// </summary>
    public long _uniqID;
}

/// <summary>
/// 기반/공용 기초 스테이지 시작,스폰,폭발
/// </summary>
public class objStat_base
{
    public int _id;
    public int _type;
    public long _uniqID;
    public IntVector2 _tileIndex;
    public Transform _trans;
}

/// <summary>
/// 재료/돈/몬스터/유적/치료소 기타
/// 기타 타일 : 나무, 턴레버, 치료소, 유적, 보물상자,식량,벽보물상자
/// </summary>
public class objStat_etc
{
    public bool _life;
    public IntVector2 _tileIndex;
    public Transform _trans;
}
