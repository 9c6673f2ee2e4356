using UnityEngine;

// A building of the camp (the lobby) that a tap opens: its index picks what opens (Player_camp: 0 the character draw,
// 1 the altar of heroes, 2 the party skills, 3 the soul extractor, 4 the start of an exploration...), its key names it
// over the camp (UI_Camp).
public class CampObj : MonoBehaviour
{
    public int objIndex;
    public string fuctionNameKey;
}
