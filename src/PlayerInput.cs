/*
 * Reads Rewired input each frame and, depending on inputState, passes it on to the Player on the
 * same object. Other scripts change inputState through the static instance: LevelManager sets
 * Playing, and Player.KillActor sets Dead, which RoomAction also watches. Playing passes movement,
 * jump and pause. Paused passes only the pause button and zero movement. The other states pass
 * nothing on.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class PlayerInput : MonoBehaviour
{
    public static PlayerInput ins;

    public enum InputState
    {
        Playing,
        Paused,
        Sleep,
        Dead,
        LevelEnd
    }
    public InputState inputState;

    private Player _player;

    private Rewired.Player player;

    #region Rewired Setup
    public int playerId = 0; // The Rewired player id of this character
    #endregion

    private Vector2 directionalInput;
    private bool jumpButtonDown;
    private bool jumpButtonUp;
    private bool pause;

    private void Awake()
    {
        // Fetched in Awake so it is ready before any Update. playerId must match a player
        // configured in Rewired.
        player = Rewired.ReInput.players.GetPlayer(playerId);

        ins = this;
    }

    private void Start()
    {
        _player = GetComponent<Player>();
    }

    private void Update()
    {
        GetInput();

        switch (inputState)
        {
            case InputState.Playing:
                _player.SetDirectionalInput(CalculateCardinalDirection(directionalInput));

                if (jumpButtonDown)
                {
                    _player.OnJumpInputDown();
                }

                if (jumpButtonUp)
                {
                    _player.OnJumpInputUp();
                }

                if (pause)
                {
                    _player.OnStartInputDown();
                }

                // Called every frame, so dropThrough is true only on the frame the jump button
                // goes down.
                _player.OneWayDropAction(jumpButtonDown);
                break;

            case InputState.Paused:
                if (pause)
                {
                    _player.OnStartInputDown();
                }

                // Clearing movement while paused stops the player from keeping the last held
                // direction.
                _player.SetDirectionalInput(CalculateCardinalDirection(Vector2.zero));
                break;

            case InputState.Sleep:
                break;

            case InputState.Dead:
                break;

            case InputState.LevelEnd:
                break;
        }
    }

    #region rewired stuff
    public bool GetJumpInput()
    {
        return jumpButtonDown;
    }
    #endregion

    private void GetInput()
    {
        //raw inputs
        directionalInput = new Vector2(player.GetAxis("Horizontal Movement"), player.GetAxis("Vertical Movement"));
        jumpButtonDown = player.GetButtonDown("JumpEnter");
        jumpButtonUp = player.GetButtonUp("JumpEnter");
        pause = player.GetButtonDown("Pause");
   }

    /// <summary>
    /// Snaps a stick or key vector to one of four unit directions. Inside a dead zone of length
    /// about 0.316 (square 0.1), it returns zero. SignedAngle measures from the input to up,
    /// counterclockwise positive. Example: (0.6, 0.3) points at about 26.6°, which gives about +63°
    /// and snaps to right. Exact diagonals at ±45° and ±135° go to left or right, because only
    /// those ranges include their ends.
    /// </summary>
    private Vector2 CalculateCardinalDirection(Vector2 dirInput)
    {
        Vector2 result = Vector2.zero;
        float angle = Vector2.SignedAngle(dirInput, Vector2.up);
        if (dirInput.sqrMagnitude >= 0.1f)
        {
            if (angle > -45f && angle < 45)
            {
                result = Vector2.up;
            }

            if (angle > 135f || angle < -135f)
            {
                result = -Vector2.up;
            }

            if (angle >= -135f && angle <= -45f)
            {
                result = -Vector2.right;
            }

            if (angle >= 45f && angle <= 135f)
            {
                result = Vector2.right;
            }
        }


        return result;
    }
}
