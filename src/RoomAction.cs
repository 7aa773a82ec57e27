/*
 * Each room is a trigger area with its own virtual camera and a container of level content. When
 * the player's solid collider enters, the room turns its camera on and marks itself current; when
 * it leaves, the camera turns off. While its camera is active, the room points it at a follow
 * point that tracks the player along one axis, stays fixed, or follows the player directly, set by
 * roomType. While input is in the Dead state, the camera is pinned to the main camera's transform.
 * LevelManager and RoomLoader turn the content container on and off.
 */
using UnityEngine;
using Cinemachine;

public class RoomAction : MonoBehaviour
{
    public enum RoomType
    {
        Vertical,
        Horizontal,
        OneScreen,
        FreeCam
    }

    /// <summary>
    /// Each room's Awake overwrites this, so with several rooms it holds the one that woke last.
    /// </summary>
    public static RoomAction ins;

    public GameObject roomCam;
    public GameObject player;
    public GameObject followPoint;
    public GameObject levelContainer;

    private bool lockCam;
    private Transform camLockPos;

    public RoomType roomType;

    [HideInInspector]
    public bool currentRoom;

    public float shakeDuration = 0.3f;
    public float shakeAmplitude = 2f;
    public float shakeFrequency = 3f;

    private PolygonCollider2D roomCol;
    private CinemachineVirtualCamera vCam;

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        vCam = roomCam.GetComponent<CinemachineVirtualCamera>();
        roomCol = GetComponent<PolygonCollider2D>();

        // Follow point starts at the room's centre, wherever the room is placed.
        followPoint.transform.position = new Vector2(roomCol.bounds.center.x, roomCol.bounds.center.y);
        lockCam = currentRoom = false;
    }

    private void Update()
    {
        if (roomCam.activeSelf && !lockCam)
        {
            switch (roomType)
            {
                case RoomType.Vertical:
                    // Vertical rooms keep the follow point's x at the room centre and copy the
                    // player's y, so the camera scrolls only up and down. Horizontal rooms are the
                    // mirror case.
                    followPoint.transform.position = new Vector2(followPoint.transform.position.x, player.transform.position.y);
                    vCam.Follow = followPoint.transform;
                    break;

                case RoomType.Horizontal:
                    followPoint.transform.position = new Vector2(player.transform.position.x, followPoint.transform.position.y);
                    vCam.Follow = followPoint.transform;
                    break;

                case RoomType.FreeCam:
                    vCam.Follow = player.transform;
                    break;

                // OneScreen rooms keep the follow point at the room centre set in Start.
                case RoomType.OneScreen:
                    vCam.Follow = followPoint.transform;
                    break;
            }   
        }

        LockCameraPosAfterDeath();
    }

    void LockCameraPosAfterDeath()
    {
        // lockCam makes this run once per death. While lockCam is set, the Update switch above
        // stops resetting Follow.
        if (PlayerInput.ins.inputState == PlayerInput.InputState.Dead && !lockCam)
        {
            // Follow is pointed at the main camera's own transform instead of at the player, so
            // the view stops chasing the player while dead.
            camLockPos = Camera.main.transform;
            vCam.Follow = camLockPos;
            lockCam = true;
        }
        
        else if(PlayerInput.ins.inputState != PlayerInput.InputState.Dead)
        {
            // Clearing lockCam in any other state lets the Update switch set Follow again from the
            // next frame.
            lockCam = false;
        }
    }

    public void CallCamShake()
    {
        // roomCam must carry a CameraShake component. The shake uses this room's amplitude,
        // frequency and duration.
        StartCoroutine(roomCam.GetComponent<CameraShake>().ShakeVCam(vCam, shakeAmplitude, shakeFrequency, shakeDuration));
    }

    public void LoadUnloadRoom(bool loadRoom)
    {
        levelContainer.SetActive(loadRoom);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The dead player's collider is a trigger (see Player.KillActor), so rooms do not switch
        // until respawn.
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            roomCam.SetActive(true);
            currentRoom = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            roomCam.SetActive(false);
            currentRoom = false;
        }     
    }
}
