// Stand-in for the Naver Cafe PLUG SDK (GLink: the game's community in the app). No community here: opening its
// home only logs that it is not available.
using UnityEngine;

public partial class GLink
{
    static GLink s_instance;

    public static GLink sharedInstance()
    {
        if (s_instance == null)
            s_instance = new GLink();
        return s_instance;
    }

    public void executeHome()
    {
        Debug.Log("GLink: the community home is not available");
    }
}
