/*
 * Once the scene's Respawn object reports that loading is done, summons one NPC per child of this
 * object, passing each child's name and transform to SummonNPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NpcLoader : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(SummonStart());
    }

    IEnumerator SummonStart()
    {
        var script_respawn = GameObject.FindWithTag("Respawn").GetComponent<Respawn>();
        if (script_respawn == null) yield break;       

        yield return null;

        while (!script_respawn.loadingDone) yield return null;

        var myTransform = transform;
        // Children are summoned in sibling order, one call per child.
        for (var i = 0; i < myTransform.childCount; i++)
        {
            var myChild = myTransform.GetChild(i);
            var npcName = myChild.name;

            script_respawn.SummonNPC(npcName, myChild);
        }
    }

}
