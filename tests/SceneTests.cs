/*
 * Component tests outside any loaded scene. Add builds a bare GameObject carrying the component
 * under test plus any companion types. Each test sets fields, holds or presses keys and steps
 * frames or seconds, then checks velocities, angles and positions. Box and Child come from Host
 * through the static using.
 */
using UnityEngine;
using Xunit;
using static Host;

public class SceneTests
{
    /// <summary>
    /// The lambda assigns c inside Engine.Build; the types in with go to the GameObject
    /// constructor, so a Rigidbody already exists when T is added.
    /// </summary>
    static T Add<T>(params System.Type[] with) where T : Component
    {
        T c = null;
        Engine.Build(() => c = new GameObject(typeof(T).Name, with).AddComponent<T>());
        return c;
    }

    [Fact]
    public void ASwimmerDriftsRisesDivesLevelsOutAndFallsBackAfterAHit()
    {
        World.New();
        ControllerSwiming s = Add<ControllerSwiming>(typeof(Rigidbody));
        Rigidbody body = s.GetComponent<Rigidbody>();
        body.useGravity = false;
        s.isHuman = true;
        s.horizontalSpeed = 90;
        s.verticalSpeed = 60;
        Input.Hold(KeyCode.UpArrow, true);
        Engine.Step(40);
        // After 40 frames of Up the velocity is (3, 2, 0), which keeps the 90:60 ratio of the two
        // speeds; the pitch reads 320, which is -40 degrees.
        Assert.Equal(new Vector3(3, 2, 0), body.velocity);
        Assert.Equal(320, s.transform.eulerAngles.x, 0);
        Input.Hold(KeyCode.UpArrow, false);
        Input.Hold(KeyCode.DownArrow, true);
        Engine.Step(60);
        Assert.Equal(-2, body.velocity.y);
        Assert.Equal(40, s.transform.eulerAngles.x, 0);
        Input.Hold(KeyCode.DownArrow, false);
        Engine.Step(60);
        Assert.Equal(0, body.velocity.y);
        Assert.Equal(0, s.transform.eulerAngles.x, 0);

        // A rock box placed one unit ahead: within a second the hit must set dead, turn gravity on
        // and throw the swimmer back and down.
        Box("rock", s.transform.position + new Vector3(1, 0, 0), Vector3.one);
        Engine.Run(1);
        Assert.True(s.dead && body.useGravity);
        Assert.True(body.velocity.x < -10 && body.velocity.y < 0);

        SwimingBoy boy = Add<SwimingBoy>();
        for (int i = 0; i < 100; i++) boy.RiseUp();
        Assert.Equal(90, boy.transform.eulerAngles.z, 0);
        for (int i = 0; i < 100; i++) boy.SwimLeft();
        Assert.Equal(180, boy.transform.eulerAngles.z, 0);
        for (int i = 0; i < 100; i++) boy.DiveIn();
        Assert.Equal(270, boy.transform.eulerAngles.z, 0);
        for (int i = 0; i < 100; i++) boy.SwimRight();
        // Each helper is called 100 times so the z angle settles at 90, 180, 270 and then upright.
        // The last check compares directions, because an upright angle can read as either 0 or
        // 360.
        Assert.True(Vector3.Angle(Vector3.up, boy.transform.up) < 1);
    }

    [Fact]
    public void AClimberClimbsTurnsOnlyTheOtherWayAndFallsWhenDeadAsTheCameraRisesAndRocksSpin()
    {
        World.New();
        ClimpingCharacterController c = Add<ClimpingCharacterController>(typeof(Rigidbody));
        CameraMoverClimping cam = Add<CameraMoverClimping>(typeof(Rigidbody));
        Rock rock = Add<Rock>();
        c.speed = 60;
        cam.speed = 30;
        // With gravity off, speeds of 60 and 30 must give one-step velocities of (0, 2, 0) and (0,
        // 1, 0).
        c.GetComponent<Rigidbody>().useGravity = cam.GetComponent<Rigidbody>().useGravity = false;
        Input.Press(KeyCode.RightArrow);
        Engine.Step();
        Assert.Equal(new Vector3(0, 2, 0), c.GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(0, 1, 0), cam.GetComponent<Rigidbody>().velocity);
        Assert.Equal(0, c.transform.eulerAngles.y, 0);
        Assert.Equal(335, rock.transform.eulerAngles.x, 0);
        // Traced turns: Right at the start keeps a yaw of 0, Left gives 90, a second Left stays at
        // 90, and Right then gives 270.
        Input.Press(KeyCode.LeftArrow);
        Engine.Step();
        Assert.Equal(90, c.transform.eulerAngles.y, 0);
        Input.Press(KeyCode.LeftArrow);
        Engine.Step();
        Assert.Equal(90, c.transform.eulerAngles.y, 0);
        Input.Press(KeyCode.RightArrow);
        Engine.Step();
        Assert.Equal(270, c.transform.eulerAngles.y, 0);
        c.dead = true;
        Engine.Step();
        Assert.True(c.GetComponent<Rigidbody>().useGravity);
        // Death turns gravity on; one step later the vertical velocity must equal 50 times the
        // frame time, to four decimals.
        Assert.Equal(50 * Engine.FrameTime, c.GetComponent<Rigidbody>().velocity.y, 4);
    }

    [Fact]
    public void TheLobbyRunnerSpawnsItsCharacterAfterASecondAndRunsItToItsSpot()
    {
        World.New();
        LoppyInfiniteRunner r = null;
        Engine.Build(() =>
        {
            Resources.Add("Chibi character", new GameObject("Chibi character"));
            r = new GameObject("runner").AddComponent<LoppyInfiniteRunner>();
            r.spawn = Child(r.transform, "spawn");
            r.pos1 = Child(r.transform, "pos1");
        });
        r.spawn.position = new Vector3(-10, 0, 0);
        r.pos1.position = new Vector3(10, 0, 0);
        // There is no clone at 0.9 seconds but one exists by 1.1 seconds, parented to the runner.
        Engine.Run(0.9f);
        Assert.Null(GameObject.Find("Chibi character(Clone)"));
        Engine.Run(0.2f);
        Transform c = GameObject.Find("Chibi character(Clone)").transform;
        Assert.Same(r.transform, c.parent);
        Engine.Run(2);
        // Two seconds later the clone must be at least one unit from both the spawn at x = -10 and
        // pos1 at x = 10.
        Assert.InRange(c.position.x, -9, 9);
    }

    [Fact]
    public void HelpersMoveColourCentreLayOutSizeAndHoldTheirObjects()
    {
        World.New();
        MoveObjectPhysically mover = Add<MoveObjectPhysically>();
        FollowSpline fs = mover.GetComponent<FollowSpline>();
        mover.GetComponent<Rigidbody>().useGravity = false;
        fs.reachDistance = 0.3f;
        fs.SetSpline(Board.Path(Vector3.zero, new Vector3(5, 0, 0), new Vector3(5, 0, 5)));
        fs.StartMoving();
        // Waits up to 5 seconds for point index 2, the last of three, then requires the body to be
        // within 1 unit of (5, 0, 5).
        World.Until(() => fs.currPoint == 2, 5);
        Assert.True(Vector3.Distance(new Vector3(5, 0, 5), mover.transform.position) < 1);

        ChangeColor paint = Add<ChangeColor>(typeof(MeshRenderer));
        Material m = paint.GetComponent<Renderer>().material;
        paint.ChangeColorTo(2);
        Assert.Equal(Color.green, m.color);
        paint.ChangeColorTo(9);
        Assert.Equal(Color.white, m.color);

        Transform parent = new GameObject("parent").transform;
        Child(parent, "a").position = new Vector3(2, 0, 0);
        Child(parent, "b").position = new Vector3(4, 2, 0);
        // The parent moves to its children's midpoint: (2, 0, 0) and (4, 2, 0) give (3, 1, 0). The
        // children keep their world positions.
        parent.CenterOnChildred();
        Assert.Equal(new Vector3(3, 1, 0), parent.position);
        Assert.Equal(new Vector3(4, 2, 0), parent.GetChild(1).position);

        Transform list = Add<ScrollList>(typeof(RectTransform)).transform;
        for (int i = 0; i < 3; i++) ((RectTransform)Child(list, "row", typeof(RectTransform))).sizeDelta = new Vector2(360, 40);
        Engine.Step();
        Assert.Equal(120, ((RectTransform)list).sizeDelta.y);
        Assert.Equal(-40, list.GetChild(1).localPosition.y - list.GetChild(0).localPosition.y);

        // The screen size is set before the camera is added. At 1152 by 1944 the camera's rect
        // must become (0, 0, 0.5, 0.5).
        Screen.width = 1152;
        Screen.height = 1944;
        Camera cam = Add<CameraSize>().GetComponent<Camera>();
        MinimapIcons icon = Add<MinimapIcons>();
        icon.transform.Rotate(Vector3.up, 45);
        Engine.Step();
        Assert.Equal(new Rect(0, 0, 0.5f, 0.5f), cam.rect);
        Assert.Equal(Quaternion.identity, icon.transform.rotation);
    }
}
