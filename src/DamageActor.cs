using UnityEngine;

public class DamageActor : MonoBehaviour
{
    public static DamageActor ins;

    // Set on the first hazard hit and cleared by LevelManager after the respawn, so one death counts once;
    // the hero's collider is a trigger only in that time.
    [HideInInspector]
    public bool hasDied;

    private void Awake()
    {
        ins = this;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Hazard") && other.isTrigger && !hasDied)
        {
            hasDied = true;
            LevelManager.ins.deaths++;
            LevelManager.ins.FindCurrentRoom();
            Player.ins.KillActor();
        }
    }
}
