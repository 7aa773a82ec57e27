/*
 * Drives CharacterController2D.Move frame by frame against boxes and polygons placed at known
 * coordinates, then checks the collision flags and where the body came to rest. The constructor's
 * Engine.Reset gives each test an empty world. The body sits on layer 8, while collisionMask 1
 * selects layer 0, where Box and Shape leave their objects, so a query through that mask cannot
 * return the body's own collider.
 */
using UnityEngine;
using Xunit;

// The controller's rules, on colliders laid out here.
public class ControllerTests
{
    public ControllerTests() => Engine.Reset();

    static CharacterController2D Body(float x, float y)
    {
        var g = new GameObject("Body") { layer = 8 };
        g.transform.position = new Vector3(x, y);
        g.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1);
        var body = g.AddComponent<CharacterController2D>();
        body.collisionMask = 1;
        return body;
    }

    static GameObject Box(float x0, float y0, float x1, float y1)
    {
        var g = new GameObject("Box");
        g.transform.position = new Vector3((x0 + x1) / 2, (y0 + y1) / 2);
        g.AddComponent<BoxCollider2D>().size = new Vector2(x1 - x0, y1 - y0);
        return g;
    }

    static void Shape(params Vector2[] points) => new GameObject("Shape").AddComponent<PolygonCollider2D>().points = points;

    static void Move(CharacterController2D body, float x, float y, int frames, float inputY = 0, bool drop = false)
    {
        // drop is passed on the first frame only, as a single press.
        for (int i = 0; i < frames; i++) body.Move(new Vector2(x, y), new Vector2(0, inputY), drop && i == 0);
    }

    static Vector2 At(CharacterController2D body) => body.transform.position;

    [Fact]
    public void FloorsWallsAndCeilings_StopTheMove()
    {
        // The floor's top is at y 1, the wall starts at x 2 and the ceiling's underside is at y 3.
        // With the body's half size of 0.4 by 0.5, it rests at y 1.5, stops at 2 - 0.4 = 1.6 and
        // bumps at 3 - 0.5 = 2.5.
        Box(-5, 0, 5, 1);
        Box(2, 1, 3, 5);
        Box(-5, 3, 5, 4);
        var body = Body(0, 1.6f);
        Move(body, 0, -0.1f, 5);
        Assert.True(body.collisions.below);
        Assert.Equal(1.5f, At(body).y, 2);
        Move(body, 0.1f, 0, 30);
        Assert.True(body.collisions.right);
        Assert.Equal(1.6f, At(body).x, 2);
        Move(body, 0, -0.01f, 1);
        Assert.True(body.collisions.right);
        Move(body, 0, 0.1f, 20);
        Assert.True(body.collisions.above);
        Assert.Equal(2.5f, At(body).y, 2);
    }

    [Fact]
    public void Slopes_GentleIsClimbed_SteepIsSlidDown()
    {
        Box(-5, 0, 20, 1);
        // This slope rises 2 over 4, about 27 degrees. The second shape rises 2 over 1, about 63
        // degrees, and its slanted face is turned up and left, so sliding moves the body toward
        // smaller x.
        Shape(new Vector2(0, 1), new Vector2(4, 1), new Vector2(4, 3));
        var body = Body(-1, 1.5f);
        Move(body, 0.05f, -0.01f, 40);
        Assert.True(body.collisions.below && body.collisions.climbingSlope);
        Assert.True(At(body).y > 1.6f && At(body).x > 0.5f);

        Shape(new Vector2(10, 1), new Vector2(11, 3), new Vector2(11, 1));
        body.transform.position = new Vector3(10.2f, 2.9f);
        Move(body, 0, -0.05f, 10);
        Assert.True(body.collisions.slidingDownSlope && body.collisions.slopeNormal.x < 0);
        Assert.True(At(body).x < 10.15f);
    }

    [Fact]
    public void OneWayPlatform_PassedGoingUp_DroppedThroughOnDownAndJump()
    {
        Box(-5, 0, 5, 1);
        // A plate 0.25 thick with its top at 2.25. Rising 15 × 0.1 carries the body from 1.5 to 3
        // straight through it, and falling onto it lands at 2.25 + 0.5 = 2.75.
        Box(-2, 2, 2, 2.25f).tag = "Through";
        var body = Body(0, 1.5f);
        Move(body, 0, 0.1f, 15);
        Assert.False(body.collisions.above);
        Assert.Equal(3, At(body).y, 2);
        Move(body, 0, -0.1f, 10);
        Assert.True(body.collisions.below);
        Assert.Equal(2.75f, At(body).y, 2);
        Move(body, 0, -0.1f, 15, -1, true);
        Assert.Equal(1.5f, At(body).y, 2);
    }
}
