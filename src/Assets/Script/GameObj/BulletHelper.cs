using UnityEngine;

// Names which kind of bullet (its index) a unit's attack object fires.
public class BulletHelper : MonoBehaviour
{
    public int index;
}
