/*
 * Reads Rewired input each frame and acts on it according to an input state that other scripts
 * set. Start forces the state to Sleep. After its boot delay, the main menu controller sets it to
 * Start. In Start, a select press calls MenuSlideDown, which sets the state back to Sleep, so the
 * slide-down is triggered once. The other states do nothing here.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuInput : MonoBehaviour
{
    public static MainMenuInput ins;
    Rewired.Player player;

    public enum InputState{Sleep, Start, MainMenu, Options};
    public InputState inputState;

    Vector2 directionalInput;
    bool select;
    bool cancel;

    public int playerId = 0;

    private void Awake()
    {
        ins = this;
        // The player is looked up once, using playerId as it is at Awake, so changing playerId
        // later has no effect.
        player = ReInput.players.GetPlayer(playerId);
    }

    void Start()
    {
        // Overrides any inspector value, so input is ignored until the menu controller wakes it.
        inputState = InputState.Sleep;      
    }

    void Update()
    {
        GetInput();
        switch(inputState)
        {
            case InputState.Sleep:
                break;
            case InputState.Start:
                if(select)
                {
                    MainMenuUIController.ins.MenuSlideDown();
                }
                break;
            case InputState.MainMenu:
                break;
            case InputState.Options:
                break;
        }
    }

    //Gets input direction from vertical and horizontal input. Sets private variables used in Update above.
    void GetInput()
    {
        directionalInput = new Vector2(player.GetAxis("Horizontal Movement"), player.GetAxis("Vertical Movement"));

        //read button booleans
        select = player.GetButtonDown("JumpEnter");      
        cancel = player.GetButtonDown("DashCancel");
        
    }

    /// <summary>
    /// Snaps a stick vector to one of four unit axes, or returns zero when its squared length is
    /// under 0.1 (a length under about 0.32). The angle runs counterclockwise from the input to up.
    /// For example, (1,0) gives 90 and maps to right, and (0,-1) gives 180 and maps to down.
    /// Exactly 45 and 135 count as right, and exactly -45 and -135 count as left.
    /// </summary>
    Vector2 CalculateCardinalDirection(Vector2 dirInput)
    {
        Vector2 cardinalDir = Vector2.zero;
        //Determine input angle.
        float inputAngle = Vector2.SignedAngle(dirInput, Vector2.up);
                
        //Now use that angle to determine the cardinal direction.
        if (dirInput.sqrMagnitude >= 0.1f)
        {
            if (inputAngle > -45f && inputAngle < 45f)
            {
                cardinalDir = Vector2.up;
            }
            if (inputAngle > 135f || inputAngle < -135f)
            {
                cardinalDir = -Vector2.up;
            }
            if (inputAngle >= -135f && inputAngle <= -45f)
            {
                cardinalDir = -Vector2.right;
            }
            if (inputAngle >= 45f && inputAngle <= 135f)
            {
                cardinalDir = Vector2.right;
            }
        }
        return cardinalDir;
    }
}
