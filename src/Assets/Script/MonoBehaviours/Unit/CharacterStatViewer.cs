using UnityEngine;

public class CharacterStatViewer : MonoBehaviour
{
    //체력 2번 5번 마나 4번 8번
    //근력 7번 10번 지력 6번 9번 정신 19번 20번 행운 17번 18번 무장 11번 14번
    //닷지 23, 24, 25, 26, 27, 31. 리전 29, 30 리전차감 45 46 캐스팅 차감 33 34 시간차감 47
    //관통 15 16 마법관통 43, 44
    //회복 3 12 13 마나회복 11 14 
    //증폭 33 34, 37 38, 
    //바인드 41, 42

    Character _targetCha;

    public float[] statPack = new float[47];

    public void SetCha(Character _cha)
    {
        _targetCha = _cha;
        UpdateStat();
    }

    public void UpdateStat()
    {
        for (int i = 0; i <= statPack.Length - 1; i++)
        {
            statPack[i] = _targetCha.GetFieldUnitData().buffStat[i];
        }
    }

    public void Update()
    {
    }

}
