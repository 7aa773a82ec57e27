using UnityEngine;

public class DamageActor : MonoBehaviour
{
    public static DamageActor ins;

    // Set on the first hazard hit and cleared by LevelManager after the respawn, so one death counts once.
    [HideInInspector]
    public bool hasDied;

    private BoxCollider2D boxCol;

    private void Awake()
    {
        ins = this;
        boxCol = GetComponent<BoxCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Hazard") && other.isTrigger && !boxCol.isTrigger && !hasDied)
        {
            hasDied = true;
            LevelManager.ins.deaths++;
            LevelManager.ins.FindCurrentRoom();
            Player.ins.KillActor();
        }
    }
}
