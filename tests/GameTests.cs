/*
 * xUnit tests drive the scene from Program.Build through Program.Run and read its printed
 * name=value fields back as numbers. The constructor sends console output into a writer and
 * rebuilds the scene. Because xUnit makes a new instance for each test, each test starts at time
 * zero with fresh objects and input. Tests then check the returned fields, the player's transform
 * and the engine's object list.
 */
using UnityEngine;
using Xunit;

// One class: the tests share the start's scene, in turn.
public class GameTests
{
    /// <summary>
    /// Collects console output, including the Debug.Log messages that two tests search.
    /// </summary>
    readonly StringWriter log = new();

    public GameTests()
    {
        Console.SetOut(log);
        Program.Build();
    }

    /// <summary>
    /// Turns each name=value field of Run's line into a number, trimming the s and deg units;
    /// isRunning and Died already print as counts.
    /// </summary>
    static Dictionary<string, float> Run(int frames, params string[] keys) => Program.Run(frames, keys).Split(' ')
        .Select(w => w.Split('=')).ToDictionary(w => w[0], w => float.Parse(w[1].TrimEnd('s', 'd', 'e', 'g')));

    static Transform Player => Program.player.transform;
    static Vector3 Forward => Player.TransformDirection(new Vector3(1, 0, 0));

    [Fact]
    public void GravityPullsToRestOnTheSurfaceAndTurnsUpToItsNormal()
    {
        Player.position = new Vector3(20, 20, 0);
        // 150 frames at 0.02 s give 3 s to fall and settle.
        Assert.Equal(0, Run(150)["height"], 0.05);
        Assert.True((Player.up - Player.position.normalized).magnitude < 0.1f);
        var body = new GameObject().transform;
        Program.planet.GetComponent<GravityAttractor>().Attract(body);
        Assert.Contains("No Rigidbody", log.ToString());
        Assert.Equal(new Vector3(), body.position);
    }

    [Fact]
    public void PlanetTurnsRotationSpeedDegreesASecond() => Assert.Equal(3, Run(150)["planet"], 0.05);

    [Fact]
    public void PlayerRunsAtWalkSpeedAndATurnsOppositeToD()
    {
        Run(50);
        var run = Run(50);
        // 50 frames are 1 s, so 6 units moved means 6 units a second; the first Run lets the speed
        // settle.
        Assert.Equal(6, run["moved"], 0.1);
        Assert.Equal(0, run["height"], 0.05);
        Run(50, "A");
        Assert.Equal(1, Forward.z, 0.1);
        Run(100, "D");
        Assert.Equal(-1, Forward.z, 0.1);
    }

    [Fact]
    public void JumpLiftsWhenGroundedAndNotWhenMoreThanFourUp()
    {
        Run(5);
        Assert.True(Run(40, "Jump")["height"] > 4);
        Run(1, "Jump");
        Assert.Equal(0, Run(100)["height"], 0.05);
    }

    [Fact]
    public void SprintGivesRunMultTimesWalkSpeedForTwoSecondsOnlyPastRunDelay()
    {
        Run(25);
        Run(1, "F");
        Assert.Equal(6, Run(49)["moved"], 0.3);
        Run(250);
        Assert.Equal(1, Run(1, "F")["isRunning"]);
        Run(25);
        Assert.Equal(18, Run(50)["moved"], 1.0);
        Run(50);
        var walk = Run(50);
        Assert.Equal(6, walk["moved"], 0.3);
        Assert.Equal(0, walk["isRunning"]);
    }

    [Fact]
    public void TrailSegmentAppearsBehindEverySpawnIntervalAndGoesAfterItsLifetime()
    {
        Assert.InRange(Run(110)["trail"], 10, 11);
        var first = Engine.objects.Find(g => g.tag == "TrailSegment");
        var behind = Engine.objects.Last().transform.position - Player.position;
        Assert.True((behind - Forward).magnitude > (behind + Forward).magnitude);
        Run(9000);
        Assert.True(first == null);
    }

    [Fact]
    public void RunningIntoTheTrailDiesOnceAndStops()
    {
        Assert.Equal(1, Run(300, "A")["Died"]);
        var after = Run(100, "A");
        Assert.Equal(1, after["Died"]);
        Assert.Equal(0, after["moved"], 0.01);
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("Player has died"));
    }
}
