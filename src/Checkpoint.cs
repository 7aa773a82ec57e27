using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public static Checkpoint ins;

    [HideInInspector]
    public bool isActive;

    private void Awake()
    {
        ins = this;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only the hero's solid collider counts, so a dead hero passing through sets nothing.
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            CheckpointManager.ins.DeactivateCheckpoints();
            isActive = true;
            CheckpointManager.ins.SetSpawnPoint(transform.position, Player.ins.sprRend.flipX);
        }
    }

    public void ResetCheckpoint()
    {
        isActive = false;
    }
}
