/*
 * Moves a 2D platformer character through CharacterController2D each frame, using input that
 * PlayerInput passes in. Update builds velocity from input and gravity, limits it for wall
 * sliding, and moves. It then reacts to the new collision flags with audio, gravity resets and
 * animation. LateUpdate refreshes the double-jump, coyote-jump and landing-dust state from those
 * same flags after the move. KillActor and ReactivatePlayer bracket each death, passing control to
 * LevelManager and reading the spawn from CheckpointManager.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController2D))]
public class Player : MonoBehaviour
{
    public static Player ins;

    public float moveSpeed = 5f;

    public float maxJumpHeight = 1.75f;
    public float minJumpHeight = 0.3f;
    public float jumpApexTime = 0.5f;
    public Vector2 wallJumpClimb;
    public Vector2 wallJumpOff;
    public Vector2 wallLeap;

    public float wallSlideSpeedMax = 0.25f;
    public float wallStickTime = 0.3f;

    private readonly float coyoteJumpTime = 0.1f;
    private readonly float accelAirTime = 0.2f;
    private readonly float accelGroundTime = 0.1f;


    private int wallDirX;
    private float gravity;
    private float maxJumpPower;
    private float minJumpPower;
    private float velocitySmoothX;
    private float timeToUnstick;
    private float timeForCoyoteJump;
    private Vector3 velocity;
    private Vector2 directionalInput;
    private bool wallSliding;
    private bool dropThrough;
    private bool isAirborne;
    private bool canDoubleJump;
    private bool spawnLandingDust;
    private bool coyoteJumpAvailable;

    public bool playerDead;

    [HideInInspector]
    public bool firstJump, secondJump;

    private CharacterController2D controller;
    private Animator anim;
    [HideInInspector]
    public SpriteRenderer sprRend;

    public GameObject dustPoint;
    public GameObject jumpDustPrefab;
    public GameObject landingDustPrefab;
    public GameObject deathExplosionPrefab;

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        controller = GetComponent<CharacterController2D>();
        anim = GetComponentInChildren<Animator>();
        sprRend = GetComponentInChildren<SpriteRenderer>();

        // Gravity and take-off speed come from the wanted jump height and time to apex, using h =
        // g t²/2 and v = g t. With the defaults 1.75 and 0.5, gravity = -3.5/0.25 = -14 and
        // maxJumpPower = 14 × 0.5 = 7. The short jump uses v = sqrt(2 g h): sqrt(2 × 14 × 0.3) ≈
        // 2.9.
        gravity = -(2 * maxJumpHeight) / Mathf.Pow(jumpApexTime, 2);
        maxJumpPower = Mathf.Abs(gravity) * jumpApexTime;
        minJumpPower = Mathf.Sqrt(2 * Mathf.Abs(gravity) * minJumpHeight);
    }

    private void Update()
    {
        CalculateVelocity();
        WallSlideAction();

        // Passes this frame's displacement. The collision flags read after this line describe the
        // result of this move.
        controller.Move(velocity * Time.deltaTime, directionalInput, dropThrough);

        HandleOtherAudio();
        HandleGravityChanges();
        HandleAnimations();
    }

    private void LateUpdate()
    {
        HandleJumps();
    }

    private void CalculateVelocity()
    {
        if (!playerDead)
        {
            float targetVelocityX = directionalInput.x * moveSpeed;
            // SmoothDamp eases horizontal speed toward the target, reaching it faster on the
            // ground (0.1 s) than in the air (0.2 s). velocitySmoothX carries its state from frame
            // to frame.
            velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocitySmoothX, (controller.collisions.below) ? accelGroundTime : accelAirTime);
            velocity.y += gravity * Time.deltaTime;
        }

        else
        {
            // A dead player is frozen in place until ReactivatePlayer clears playerDead.
            velocity.x = velocity.y = 0;
        }
    }

    private void HandleGravityChanges()
    {
        // Touching a ceiling or floor removes vertical speed so gravity does not build up while
        // standing. On a slope too steep to stand on, vertical speed is not zeroed. Instead, a
        // share of this frame's gravity equal to the slope normal's y is cancelled, and the rest
        // still pulls the player down the slope.
        if (controller.collisions.above || controller.collisions.below)
        {
            if (controller.collisions.slidingDownSlope)
            {
                velocity.y += controller.collisions.slopeNormal.y * -gravity * Time.deltaTime;
            }

            else
            {
                velocity.y = 0;
            }
        }
    }

    public void SetDirectionalInput(Vector2 input)
    {
        directionalInput = input;
    }

    /// <summary>
    /// The four blocks are tested one after another, not as else-ifs, so the flags each one clears
    /// decide which later block still fires. While airborne, a press spends the coyote jump if its
    /// window is still open, and otherwise the double jump.
    /// </summary>
    public void OnJumpInputDown()
    {
        if (wallSliding)
        {
            // A wall jump spends the coyote window, as a ground jump does, so the coyote jump below
            // leaves its speed alone.
            coyoteJumpAvailable = false;

            // wallDirX is -1 or 1, and PlayerInput snaps input x to -1, 0 or 1, so this comparison
            // is exact. Pressing into the wall climbs, no input pushes off, and pressing away
            // leaps.
            if (wallDirX == directionalInput.x)
            {
                velocity.x = -wallDirX * wallJumpClimb.x;
                velocity.y = wallJumpClimb.y;
                firstJump = true;
                AudioManager.ins.PlaySFXOnce(2);
            }

            else if (directionalInput.x == 0)
            {
                velocity.x = -wallDirX * wallJumpOff.x;
                velocity.y = wallJumpOff.y;
                firstJump = true;
                AudioManager.ins.PlaySFXOnce(2);
            }

            else
            {
                velocity.x = -wallDirX * wallLeap.x;
                velocity.y = wallLeap.y;
                firstJump = true;
                AudioManager.ins.PlaySFXOnce(2);
            }
        }

        if (controller.collisions.below)
        {
            if (controller.collisions.slidingDownSlope)
            {
                // On a slope too steep to stand on, the jump goes out along the slope normal. It
                // is refused when input points back into the slope, against the normal's x sign.
                // Example: with normal.x positive, input -1 gives no jump.
                if (directionalInput.x != -Mathf.Sign(controller.collisions.slopeNormal.x))
                {
                    velocity.x = maxJumpPower * controller.collisions.slopeNormal.x;
                    velocity.y = maxJumpPower * controller.collisions.slopeNormal.y;
                    firstJump = true;
                    AudioManager.ins.PlaySFXOnce(2);
                    Instantiate(jumpDustPrefab, dustPoint.transform.position, Quaternion.identity);
                }
            }

            else if (directionalInput.y != -1)
            {
                velocity.y = maxJumpPower;
                coyoteJumpAvailable = false;
                firstJump = true;
                AudioManager.ins.PlaySFXOnce(2);
                Instantiate(jumpDustPrefab, dustPoint.transform.position, Quaternion.identity);
            }
        }

        if (!controller.collisions.below && !wallSliding)
        {
            // Fires only once the coyote window has closed, so the first mid-air press after
            // walking off a ledge is spent on the coyote jump rather than the double jump.
            if (canDoubleJump && !coyoteJumpAvailable)
            {
                velocity.y = maxJumpPower;
                secondJump = true;
                canDoubleJump = false;
                AudioManager.ins.PlaySFXPitchOnce(2, 1.75f);
                Instantiate(jumpDustPrefab, dustPoint.transform.position, Quaternion.identity);
            }
        }

        if (!controller.collisions.below)
        {
            if (coyoteJumpAvailable)
            {
                velocity.y = maxJumpPower;
                firstJump = true;
                coyoteJumpAvailable = false;
                AudioManager.ins.PlaySFXOnce(2);
            }
        }
    }

    /// <summary>
    /// Letting go of jump cuts upward speed to minJumpPower (about 2.9 with the defaults), so a
    /// quick tap gives a short hop. Falling speed is not touched.
    /// </summary>
    public void OnJumpInputUp()
    {
        if (velocity.y > minJumpPower)
        {
            velocity.y = minJumpPower;
        }
    }

    public void OnStartInputDown()
    {
        UIController.ins.PauseUnpause();
    }

    public void OneWayDropAction(bool jumpPressed)
    {
        dropThrough = jumpPressed;
    }

    public Vector2 GetPlayerVelocity()
    {
        return velocity;
    }

    private void WallSlideAction()
    {
        // The wall counts as being on the right whenever the left side is clear, so wallDirX only
        // has meaning while a wall is touched.
        wallDirX = (controller.collisions.left) ? -1 : 1;
        wallSliding = false;

        if (controller.collisions.left || controller.collisions.right)
        {
            if (!controller.collisions.below && velocity.y < 0)
            {
                wallSliding = true;

                if (velocity.y < -wallSlideSpeedMax)
                {
                    velocity.y = -wallSlideSpeedMax;
                }

                // While timeToUnstick is positive, horizontal motion is zeroed so the player
                // sticks to the wall. Holding away counts the timer down, and any other input
                // resets it to wallStickTime (0.3 s by default). When the timer runs out, that
                // frame lets the player move off, and the next sliding frame resets the timer.
                if (timeToUnstick > 0)
                {
                    velocitySmoothX = 0;
                    velocity.x = 0;

                    if (directionalInput.x != wallDirX && directionalInput.x != 0)
                    {
                        timeToUnstick -= Time.deltaTime;
                    }

                    else
                    {
                        timeToUnstick = wallStickTime;
                    }
                }

                else
                {
                    timeToUnstick = wallStickTime;
                }
            }
        }
    }

    /// <summary>
    /// Runs in LateUpdate, after the move, so it uses this frame's collision flags.
    /// </summary>
    private void HandleJumps()
    {
        if (controller.collisions.below || wallSliding)
        {
            if (!canDoubleJump)
            {
                canDoubleJump = true;
                secondJump = false;
            }

            // Each frame on the ground or on a wall refills the coyote window to coyoteJumpTime
            // (0.1 s) and reopens the coyote jump. Once the player is in the air, the window
            // counts down and the jump closes when it reaches zero.
            if (timeForCoyoteJump < coyoteJumpTime)
            { 
                timeForCoyoteJump = coyoteJumpTime;
                coyoteJumpAvailable = true;
            }

            firstJump = false;
        }

        // A wall slide is also "not below", so while sliding, the window refilled above is ticked
        // down in the same call and still stays open.
        if (!controller.collisions.below)
        {
            if(timeForCoyoteJump > 0)
            {
                timeForCoyoteJump -= Time.deltaTime;
            }

            else
            {
                coyoteJumpAvailable = false;
            }

            spawnLandingDust = false;
        }

        // spawnLandingDust latches, so dust spawns once on the first grounded frame after leaving
        // the floor. This includes scene start if the player begins on the ground.
        if (controller.collisions.below && !spawnLandingDust)
        {
            Instantiate(landingDustPrefab, dustPoint.transform.position, Quaternion.identity);
            spawnLandingDust = true;
        }
    }

    private void HandleAnimations()
    {
        if (velocity.x < 0)
        {
            sprRend.flipX = true;
        }

        else if (velocity.x > 0)
        {
            sprRend.flipX = false;
        }

        anim.SetBool("isOnGround", controller.collisions.below);
        anim.SetBool("isWallSliding", wallSliding);
        anim.SetFloat("moveSpeed", Mathf.Abs(velocity.x));
        anim.SetFloat("verticalVelocity", velocity.y);
        anim.SetBool("playerDead", playerDead);
    }

    /// <summary>
    /// isAirborne latches while the player is neither grounded nor on a wall, so effect 1 plays
    /// once on landing or on catching a wall. Effect 0 is stopped whenever the player is airborne
    /// or not steering; it is never started here.
    /// </summary>
    private void HandleOtherAudio()
    {
        if (!controller.collisions.below && !wallSliding)
        {
            isAirborne = true;
        }

        if (controller.collisions.below || wallSliding)
        {
            if (isAirborne)
            {
                AudioManager.ins.PlaySFXOnce(1);
                isAirborne = false;
            }
        }

        if (!controller.collisions.below || directionalInput.x == 0)
        {
            AudioManager.ins.StopSFX(0);
        }
    }

    /// <summary>
    /// The playerDead guard means repeated hits before respawn run the death only once. Input
    /// switches to Dead, the collider becomes a trigger so RoomAction ignores it, and the sprite
    /// hides. LevelManager then schedules ReactivatePlayer.
    /// </summary>
    public void KillActor()
    {
        if (!playerDead)
        {
            PlayerInput.ins.inputState = PlayerInput.InputState.Dead;
            controller.boxCol.isTrigger = true;
            sprRend.gameObject.SetActive(false);
            playerDead = true;
            AudioManager.ins.PlaySFXOnce(8);
            Instantiate(deathExplosionPrefab, transform.position, Quaternion.identity);
            LevelManager.ins.RespawnPlayer();
        }
    }

    /// <summary>
    /// Undoes KillActor's collider and sprite changes and moves the player to the checkpoint.
    /// LevelManager.RespawnWait restores the input state separately.
    /// </summary>
    public void ReactivatePlayer()
    {
        controller.boxCol.isTrigger = false;
        playerDead = false;
        transform.position = CheckpointManager.ins.spawnPoint;
        sprRend.flipX = CheckpointManager.ins.playerDirection;
        sprRend.gameObject.SetActive(true);
    }

    /// <summary>
    /// Treats a wall slide as being grounded.
    /// </summary>
    public bool GetPlayerGrounded()
    {
        return controller.collisions.below || wallSliding;
    }
}
