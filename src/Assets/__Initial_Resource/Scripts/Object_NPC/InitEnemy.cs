using UnityEngine;

// Put on a monster's model: its sounds and the bullet its attack fires (Respawn.NewEnemy reads them).
public class InitEnemy : MonoBehaviour
{
    public AudioClip voice_attack;
    public AudioClip voice_dead;
    public AudioClip sfx_impact;
    public Transform bullet;
}
