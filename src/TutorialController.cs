/*
 * Shows a tutorial message while the player is within checkRadius. Each frame, an overlap test on
 * the whatIsPlayer layers sets the Animator's showMessage bool. The gizmo draws the radius in the
 * editor.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public static TutorialController ins;

    public float checkRadius;
    public LayerMask whatIsPlayer;

    public Animator anim;

    private bool playerInRange;

    private void Awake()
    {
        ins = this;
    }

    private void Update()
    {
        // OverlapCircle returns a collider or null, and Unity's object-to-bool conversion turns
        // that into true or false.
        playerInRange = Physics2D.OverlapCircle(transform.position, checkRadius, whatIsPlayer);

        if (playerInRange)
        {
            anim.SetBool("showMessage", true);
        }

        else
        {
            anim.SetBool("showMessage", false);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, checkRadius);
    }
}
