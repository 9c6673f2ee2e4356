using UnityEngine;

// An object of the camp the player taps (layer 13): which function it opens (Player_camp: 0 character draw,
// 1 altar, 2 party skill, 3 soul extractor, 4 start exploring...) and the localization key of its name.
public class CampObj : MonoBehaviour
{
    public int objIndex;
    public string fuctionNameKey;
}
