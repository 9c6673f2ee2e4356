/*
 * Sets the render queue once at Start, on the shared material (all its users) or on this
 * renderer's own copy.
 */
using UnityEngine;

public class SetRanderQueued : MonoBehaviour
{
    public bool sharedTexture;              // share material texture. not copy.
    public int queue = 4000;

    void Start()
    {
        if(sharedTexture == true)
        {
            GetComponent<MeshRenderer>().sharedMaterial.renderQueue = queue;
        }
        else
        {
            GetComponent<MeshRenderer>().material.renderQueue = queue;
        }
    }
}
