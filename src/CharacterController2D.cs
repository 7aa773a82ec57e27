using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class CharacterController2D : MonoBehaviour
{
    public static CharacterController2D ins;

    public LayerMask collisionMask;
    public float maxSlopeAngle = 50f;
    public int horizontalRayCount = 4;
    public int verticalRayCount = 4;

    private const float skinWidth = 0.015f;

    [HideInInspector]
    public BoxCollider2D boxCol;
    [HideInInspector]
    public CollisionInfo collisions;

    private Vector2 rayMin, rayMax;
    private int faceDir = 1;
    // The one-way platform being dropped through; ignored until the hero is below it.
    private Collider2D droppingThrough;

    public struct CollisionInfo
    {
        public bool above, below, left, right;
        public bool climbingSlope, descendingSlope, slidingDownSlope;
        public float slopeAngle, slopeAngleOld;
        public Vector2 slopeNormal;

        public void Reset()
        {
            above = below = left = right = false;
            climbingSlope = descendingSlope = slidingDownSlope = false;
            slopeAngleOld = slopeAngle;
            slopeAngle = 0;
            slopeNormal = Vector2.zero;
        }
    }

    private void Awake()
    {
        ins = this;
        boxCol = GetComponent<BoxCollider2D>();
    }

    public void Move(Vector2 moveAmount, Vector2 input, bool dropThrough)
    {
        // Rays start inside the box by the skin width, so a hero resting on a surface still hits it.
        Bounds b = boxCol.bounds;
        rayMin = new Vector2(b.min.x + skinWidth, b.min.y + skinWidth);
        rayMax = new Vector2(b.max.x - skinWidth, b.max.y - skinWidth);
        collisions.Reset();

        if (moveAmount.y < 0)
        {
            DescendSlope(ref moveAmount);
        }

        // With no horizontal move the rays keep the last direction, so a wall still counts.
        if (moveAmount.x != 0)
        {
            faceDir = (int)Mathf.Sign(moveAmount.x);
        }

        HorizontalCollisions(ref moveAmount);

        if (moveAmount.y != 0)
        {
            VerticalCollisions(ref moveAmount, input, dropThrough);
        }

        transform.position += (Vector3)moveAmount;

        if (droppingThrough != null && boxCol.bounds.max.y < droppingThrough.bounds.min.y)
        {
            droppingThrough = null;
        }
    }

    private void HorizontalCollisions(ref Vector2 moveAmount)
    {
        float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
        if (Mathf.Abs(moveAmount.x) < skinWidth)
        {
            rayLength = 2 * skinWidth;
        }

        for (int i = 0; i < horizontalRayCount; i++)
        {
            Vector2 origin = new Vector2(faceDir < 0 ? rayMin.x : rayMax.x, rayMin.y + (rayMax.y - rayMin.y) * i / (horizontalRayCount - 1));
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.right * faceDir, rayLength, collisionMask);

            // One-way platforms never block sideways.
            if (!hit || hit.distance == 0 || hit.collider.CompareTag("Through"))
            {
                continue;
            }

            float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);

            // Only the lowest ray decides whether a slope can be walked up.
            if (i == 0 && slopeAngle <= maxSlopeAngle)
            {
                // Close the gap to a new slope first, so the climb starts at its foot.
                float toSlope = 0;
                if (slopeAngle != collisions.slopeAngleOld)
                {
                    toSlope = hit.distance - skinWidth;
                    moveAmount.x -= toSlope * faceDir;
                }
                ClimbSlope(ref moveAmount, slopeAngle, hit.normal);
                moveAmount.x += toSlope * faceDir;
            }

            if (!collisions.climbingSlope || slopeAngle > maxSlopeAngle)
            {
                moveAmount.x = (hit.distance - skinWidth) * faceDir;
                rayLength = hit.distance;

                if (collisions.climbingSlope)
                {
                    moveAmount.y = Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveAmount.x);
                }

                collisions.left = faceDir == -1;
                collisions.right = faceDir == 1;
            }
        }
    }

    private void VerticalCollisions(ref Vector2 moveAmount, Vector2 input, bool dropThrough)
    {
        float directionY = Mathf.Sign(moveAmount.y);
        float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;

        for (int i = 0; i < verticalRayCount; i++)
        {
            Vector2 origin = new Vector2(rayMin.x + (rayMax.x - rayMin.x) * i / (verticalRayCount - 1) + moveAmount.x, directionY < 0 ? rayMin.y : rayMax.y);
            RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up * directionY, rayLength, collisionMask);

            if (!hit)
            {
                continue;
            }

            // One-way platforms are passed going up or from inside, and dropped through on down + jump.
            if (hit.collider.CompareTag("Through"))
            {
                if (directionY == 1 || hit.distance == 0 || hit.collider == droppingThrough)
                {
                    continue;
                }

                if (input.y == -1 && dropThrough)
                {
                    droppingThrough = hit.collider;
                    continue;
                }
            }

            moveAmount.y = (hit.distance - skinWidth) * directionY;
            rayLength = hit.distance;

            if (collisions.climbingSlope)
            {
                moveAmount.x = moveAmount.y / Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Sign(moveAmount.x);
            }

            collisions.below |= directionY == -1;
            collisions.above |= directionY == 1;
        }
    }

    private void ClimbSlope(ref Vector2 moveAmount, float slopeAngle, Vector2 slopeNormal)
    {
        float distance = Mathf.Abs(moveAmount.x);
        float climbY = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * distance;

        // A jump already rising faster than the slope is left alone.
        if (moveAmount.y <= climbY)
        {
            moveAmount.y = climbY;
            moveAmount.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * distance * Mathf.Sign(moveAmount.x);
            collisions.below = true;
            collisions.climbingSlope = true;
            collisions.slopeAngle = slopeAngle;
            collisions.slopeNormal = slopeNormal;
        }
    }

    private void DescendSlope(ref Vector2 moveAmount)
    {
        // Standing on a too-steep slope with one corner only: slide down it.
        RaycastHit2D hitLeft = Physics2D.Raycast(rayMin, -Vector2.up, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);
        RaycastHit2D hitRight = Physics2D.Raycast(new Vector2(rayMax.x, rayMin.y), -Vector2.up, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);
        if ((bool)hitLeft != (bool)hitRight)
        {
            SlideDownMaxSlope(hitLeft ? hitLeft : hitRight, ref moveAmount);
        }

        if (collisions.slidingDownSlope)
        {
            return;
        }

        // Walking down a slope: follow it instead of stepping off and falling in hops.
        float directionX = Mathf.Sign(moveAmount.x);
        Vector2 origin = directionX == -1 ? new Vector2(rayMax.x, rayMin.y) : rayMin;
        RaycastHit2D hit = Physics2D.Raycast(origin, -Vector2.up, Mathf.Infinity, collisionMask);

        if (hit)
        {
            float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
            if (slopeAngle != 0 && slopeAngle <= maxSlopeAngle && Mathf.Sign(hit.normal.x) == directionX
                && hit.distance - skinWidth <= Mathf.Tan(slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveAmount.x))
            {
                float distance = Mathf.Abs(moveAmount.x);
                moveAmount.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * distance * directionX;
                moveAmount.y -= Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * distance;
                collisions.slopeAngle = slopeAngle;
                collisions.descendingSlope = true;
                collisions.below = true;
                collisions.slopeNormal = hit.normal;
            }
        }
    }

    private void SlideDownMaxSlope(RaycastHit2D hit, ref Vector2 moveAmount)
    {
        float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
        if (slopeAngle > maxSlopeAngle)
        {
            moveAmount.x = Mathf.Sign(hit.normal.x) * (Mathf.Abs(moveAmount.y) - hit.distance) / Mathf.Tan(slopeAngle * Mathf.Deg2Rad);
            collisions.slopeAngle = slopeAngle;
            collisions.slidingDownSlope = true;
            collisions.slopeNormal = hit.normal;
        }
    }
}
