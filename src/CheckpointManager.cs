/*
 * Holds the respawn position and facing that Player.ReactivatePlayer reads. Start sets them from
 * levelStart and moves the player there, checkpoints overwrite them through SetSpawnPoint, and
 * DeactivateCheckpoints resets every Checkpoint found at Start.
 */
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{
    public static CheckpointManager ins;

    public bool playerDirection;
    public GameObject levelStart;

    [HideInInspector]
    public Vector3 spawnPoint;

    private Checkpoint[] checkpoints;

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        // Only Checkpoint objects that are active at Start are collected, so ones enabled later
        // are never reset.
        checkpoints = FindObjectsOfType<Checkpoint>();
        spawnPoint = levelStart.transform.position;
        Player.ins.transform.position = spawnPoint;
    }

    public void DeactivateCheckpoints()
    {
        for (int i = 0; i < checkpoints.Length; i++)
        {
            checkpoints[i].ResetCheckpoint();
        }
    }

    public void SetSpawnPoint(Vector3 cpLocation, bool playerDir)
    {
        spawnPoint = cpLocation;
        playerDirection = playerDir;
    }
}
