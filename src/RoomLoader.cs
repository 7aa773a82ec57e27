/*
 * Keeps rooms near this object loaded and unloads the rest. Every frame it finds room triggers
 * within checkRadius on the whatIsRoom layers and loads each one. It then unloads every room it
 * has ever loaded that is no longer in range.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomLoader : MonoBehaviour
{
    public float checkRadius;
    public LayerMask whatIsRoom;

    private Collider2D[] others;
    private List<GameObject> roomHistory;
    private List<GameObject> removedRooms;

    private void Start()
    {
        roomHistory = new List<GameObject>();
        removedRooms = new List<GameObject>();
    }

    private void Update()
    {
        // OverlapCircleAll allocates a new array on every call.
        others = Physics2D.OverlapCircleAll(transform.position, checkRadius, whatIsRoom);

        foreach (var other in others)
        {
            //If other is a Room GameObject and the Room is a trigger, add Room to the RoomHistory.
            if (other.CompareTag("Room") && other.isTrigger)
            {
                // Runs every frame for each room in range, turning its container on again even
                // when it is already active.
                LevelManager.ins.SpawnRoom(other.gameObject, true);

                // roomHistory only ever grows, so each unload pass walks every room visited so
                // far.
                if (!roomHistory.Contains(other.gameObject))
                {
                    roomHistory.Add(other.gameObject);
                }
            }
        }

        // removedRooms is rebuilt each frame as the history minus the rooms still overlapping. It
        // is then used for unloading and cleared.
        foreach (var room in roomHistory)
        {
            if (!removedRooms.Contains(room))
            {
                removedRooms.Add(room);
            }
        }

        for (int i = 0; i < others.Length; i++)
        {
            if (removedRooms.Contains(others[i].gameObject))
            {
                removedRooms.Remove(others[i].gameObject);
            }
        }

        if (removedRooms != null)
        {
            foreach (var item in removedRooms)
            {
                LevelManager.ins.SpawnRoom(item, false);
            }
            removedRooms.Clear();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, checkRadius);
    }
}
