// The start: builds the scene, then runs each input line `FRAMES [KEY ...]` and prints what the player did.
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Build sets both and Run and the tests read them, so Build must run before Run.
    /// </summary>
    public static GameObject planet, player;

    public static void Main()
    {
        Build();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The first word is the frame count and the rest are the keys held for all of those
            // frames. A line with only a count holds no keys, and blank lines are skipped.
            if (words.Length > 0) Console.WriteLine(Run(int.Parse(words[0]), words[1..]));
        }
    }

    public static void Build()
    {
        Engine.Reset();
        planet = new GameObject { tag = "Planet", layer = 8 };
        planet.AddComponent<SphereCollider>().radius = 20;
        planet.AddComponent<GravityAttractor>().gravity = -200;
        planet.AddComponent<PlanetRotation>();
        new GameObject { tag = "MainCamera" }.AddComponent<Camera>();

        player = new GameObject();
        // 20.5 is the planet's radius of 20 plus the player's default radius of 0.5. The player
        // starts touching the surface, and Run reports height from there.
        player.transform.position = new Vector3(0, 20.5f, 0);
        player.AddComponent<Rigidbody>().mass = 20;
        player.AddComponent<SphereCollider>();
        player.AddComponent<GravityBody>();
        var controller = player.AddComponent<PlayerController>();
        controller.groundedMask = new LayerMask(1 << 8);
        controller.animator = player.AddComponent<Animator>();
        controller.rotationSpeed = 90;

        var trail = player.AddComponent<Trailkiller>();
        trail.trailSegmentPrefab = new GameObject { tag = "TrailSegment" };
        trail.trailSegmentPrefab.AddComponent<SphereCollider>().isTrigger = true;
        // The prefab is taken out of the object list so that it gets no frames and is not counted
        // in Run's trail total; only its copies are.
        Engine.objects.Remove(trail.trailSegmentPrefab);
        trail.Spawner = new GameObject().transform;
        (trail.Spawner.parent, trail.Spawner.localPosition) = (player.transform, new Vector3(-1.5f, 0, 0));
    }

    public static string Run(int frames, params string[] keys)
    {
        Input.held = [.. keys];
        float moved = 0;
        for (int i = 0; i < frames; i++)
        {
            var from = player.transform.position;
            Engine.Frame();
            moved += (player.transform.position - from).magnitude;
        }
        // A rotation by angle a has |w| = cos(a/2), so 360/π·acos(|w|) gives a in degrees. For
        // example, w = cos(1.5°) gives 3.0. Min keeps rounding from pushing the argument above 1.
        var turn = 360 / MathF.PI * MathF.Acos(MathF.Min(1, MathF.Abs(planet.transform.rotation.q.W)));
        var animator = player.GetComponent<Animator>().parameters;
        return $"t={Time.time:0.00}s height={player.transform.position.magnitude - 20.5f:0.00} moved={moved:0.00} planet={turn:0.0}deg " +
            $"isRunning={animator.GetValueOrDefault("isRunning")} Died={animator.GetValueOrDefault("Died")} trail={Engine.objects.Count(g => g.tag == "TrailSegment")}";
    }
}
