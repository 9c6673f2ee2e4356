// Stand-in for the Naver Cafe SDK for Unity (GLink: the game's community cafe opened over the game). There is no cafe
// here: opening its home is logged and nothing opens.
using UnityEngine;

public partial class GLink
{
    static GLink s_instance;

    public static GLink sharedInstance() => s_instance ?? (s_instance = new GLink());

    public void executeHome() => Debug.Log("GLink.executeHome: no Naver Cafe here");
}
