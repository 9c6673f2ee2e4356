/*
 * Spins this object every frame about one axis picked once in Awake, at speed degrees per second,
 * optionally adding a random offset on each enable.
 */
using UnityEngine;

public class RotationAxis : MonoBehaviour
{
    Transform myTransform;
    public bool axisX;
    public bool axisY;
    public bool axisZ;
    public bool axisCross;
    public bool rndStartRot;

    public int speed = 500;             // 회전 속도.
    Vector3 axis;

    void Awake()
    {
        myTransform = transform;

        // First set flag wins in the order X, Y, Z, Cross; with none set the axis stays zero and
        // nothing turns.
        if(axisX == true)
        {
            axis = Vector3.right;
        }
        else if(axisY == true)
        {
            axis = Vector3.up;
        }
        else if(axisZ == true)
        {
            axis = Vector3.forward;
        }
        else if(axisCross == true)
        {
            axis = Vector3.one;
        }
    }

    void OnEnable()
    {
        // 생성시 회전각을 random 지정.
        if(rndStartRot == true)
        {
            myTransform.Rotate(axis * Random.Range(0, 360));
        }
    }

    void Update()
    {
        myTransform.Rotate(axis * Time.deltaTime * speed);
    }
}
