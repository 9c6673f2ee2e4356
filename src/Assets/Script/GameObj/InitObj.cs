using UnityEngine;

// The kind of a field object (a chest, a special one...) that the party breaks open.
public class InitObj : MonoBehaviour
{
    public int type;
}
