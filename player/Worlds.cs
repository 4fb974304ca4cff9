// The start's planet and track levels and the prefabs the race loads: every planet is a sphere,
// every track runs once round it on a great circle, with its start, three checkpoints, the
// finish line and its road's splines; the player's vehicle and the ghost cars.
using System.Collections.Generic;
using UnityEngine;

static class Worlds
{
    public const float Radius = 150f;
    const int PlanetLayer = 10;
    const int IgnoreRaycastLayer = 2;
    const int GhostLayer = 12;

    /// <summary>A level for every planet and track the planet database names.</summary>
    public static void Register()
    {
        foreach (PlanetParameters planet in PlanetDatabase.Instance.Model)
        {
            string planetId = planet.Id;
            Application.RegisterLevel(planet.ResourceUrl, () => BuildPlanet(planetId));
            for (int i = 0; i < planet.Tracks.Count; i++)
            {
                string trackId = planet.Tracks[i].Id;
                int number = i;
                Application.RegisterLevel(planet.Tracks[i].ResourceUrl, () => BuildTrack(trackId, number));
            }
        }
        // The test levels the dev menu's PerfTest loads beside the database's, as the build's level list holds them.
        foreach (string level in new[] { "vtx10000_split8_ob500_OC", "vtx10000_split8_ob250", "vtx10000_split8_ob125",
            "vtx4000_split1_noob", "vtx10000_split8_noob", "vtx4000_split2_noob", "vtx10000_split4_noob" })
            Application.RegisterLevel(level, () => BuildPlanet(level));
        Application.RegisterLevel("PlanetHomeTrack1", () => BuildTrack("PlanetHomeTrack1"));
        Resources.RegisterPrefab("RacerFurious", BuildVehicle);
        // The project's layer matrix: the car's ghost detector and the track's gates and pads, all
        // on the layer raycasts ignore, pass through each other.
        Physics.IgnoreLayerCollision(IgnoreRaycastLayer, IgnoreRaycastLayer);
    }

    public static GameObject BuildPlanet(string id)
    {
        GameObject root = Build.Object("Planet");
        Planet planet = root.AddComponent<Planet>();
        planet.PlanetId = id;
        // Four detail levels of scenery; the planet turns on those up to the game's detail level.
        planet.ObjectLayers = new List<GameObject>();
        for (int i = 0; i < 4; i++)
            planet.ObjectLayers.Add(Build.Object("Details" + i, root.transform));
        planet.CameraPos = Build.Object("CameraPos", root.transform).transform;
        planet.CameraPos.localPosition = new Vector3(0f, Radius * 2f, 0f);
        GameObject ground = Build.Object("Ground", Build.Object("Static", root.transform).transform, PlanetLayer);
        planet.PlanetMesh = ground.AddComponent<MeshFilter>();
        planet.PlanetMesh.sharedMesh = Build.Sphere(Radius, 24, 48);
        ground.AddComponent<MeshCollider>().sharedMesh = planet.PlanetMesh.sharedMesh;
        ground.AddComponent<MeshRenderer>();
        // The ground's vertex colours, white until a track is painted on them.
        Color32[] white = new Color32[planet.PlanetMesh.sharedMesh.vertexCount];
        System.Array.Fill(white, new Color32(255, 255, 255, 255));
        planet.PlanetMesh.sharedMesh.colors32 = white;
        return root;
    }

    // A point of the track: on the surface at the angle round the planet, facing along the track.
    static Transform At(Transform parent, string name, float degrees, float height = 0f)
    {
        float a = degrees * Mathf.Deg2Rad;
        Vector3 up = new Vector3(0f, Mathf.Cos(a), Mathf.Sin(a));
        Transform t = Build.Object(name, parent).transform;
        t.position = (Radius + height) * up;
        t.rotation = Quaternion.LookRotation(new Vector3(0f, -Mathf.Sin(a), Mathf.Cos(a)), up);
        return t;
    }

    // Trigger gates sit on the layer raycasts ignore, so the vehicle's ground probe passes them.
    static T Gate<T>(Transform at) where T : Component
    {
        at.gameObject.layer = IgnoreRaycastLayer;
        Build.Box(at.gameObject, new Vector3(80f, 40f, 6f), true).center = new Vector3(0f, 10f, 0f);
        return at.gameObject.AddComponent<T>();
    }

    /// <summary>The track's level; number is its place among its planet's tracks.</summary>
    public static GameObject BuildTrack(string id, int number = 0)
    {
        GameObject root = Build.Object("Track");
        Track track = root.AddComponent<Track>();
        track.TrackId = id;
        track.TrackStart = At(root.transform, "Start", 3f);
        Gate<FinishLine>(track.TrackStart);
        track.FinishLine = Gate<FinishLine>(At(root.transform, "FinishLine", 0f));
        track.Checkpoints = new List<Checkpoint>();
        for (int i = 0; i < 3; i++)
        {
            Checkpoint checkpoint = Gate<Checkpoint>(At(root.transform, "Checkpoint" + i, 90f * (i + 1)));
            checkpoint.CheckpointId = i;
            track.Checkpoints.Add(checkpoint);
        }
        track.MenuCameraPosition = At(root.transform, "MenuCameraPosition", -20f, 40f);
        // A solid wall on the right of the road (the start spreads the cars 22.5 either side)
        // between the first two checkpoints, and a boost pad across the road before the first.
        for (float degrees = 100f; degrees <= 170f; degrees += 10f)
        {
            Transform wall = At(root.transform, "Wall", degrees);
            wall.position += wall.right * 28f;
            Build.Box(wall.gameObject, new Vector3(4f, 8f, 27f), false).center = new Vector3(0f, 4f, 0f);
        }
        Transform pad = At(root.transform, "BoostPad", 45f);
        Gate<Booster>(pad).boostPower = 60f;
        pad.GetComponent<BoxCollider>().size = new Vector3(50f, 6f, 30f);
        pad.GetComponent<BoxCollider>().center = new Vector3(0f, 3f, 0f);
        // The road's left edge, centre line and right edge, as the track authoring tools take
        // them: round the planet through the gates, bending left between each two of them, once
        // more on each later track of the planet.
        Transform splines = Build.Object("Splines", root.transform).transform;
        foreach ((string name, float side) in new[] { ("Left", -25f), ("Center", 0f), ("Right", 25f) })
        {
            Spline spline = Build.Child<Spline>(splines, name);
            for (int degrees = 0; degrees < 360; degrees += 5)
            {
                float bend = Mathf.Sin((number + 1) * 2f * degrees * Mathf.Deg2Rad);
                Transform node = At(spline.transform, "SplineNode" + degrees, degrees);
                node.position = Radius * (node.position + (side - 10f * bend * bend) * node.right).normalized;
                node.gameObject.AddComponent<SplineNode>();
            }
        }
        track.GhostTrailPrefab = Build.Prefab("GhostTrail", () => {
            GameObject trail = Build.Object("GhostTrail");
            GhostTrail ghostTrail = trail.AddComponent<GhostTrail>();
            ghostTrail.HeightFromGround = 0.3f;
            ghostTrail.Width = 1f;
            ghostTrail.Interval = 1f;
            ghostTrail.HeightThreshold = 10f;
            trail.AddComponent<MeshFilter>();
            trail.AddComponent<MeshRenderer>();
            return trail;
        });
        return root;
    }

    /// <summary>
    /// The player's hover craft: thrusters, rigid body, events and engine on the root, a Model
    /// child and a body collider tagged Player.
    /// </summary>
    static GameObject BuildVehicle()
    {
        GameObject root = Build.Object("RacerFurious");
        Rigidbody body = root.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 1.5f;
        body.angularDrag = 5f;
        VehicleThruster thruster = root.AddComponent<VehicleThruster>();
        thruster.ThrustForce = 45f;
        thruster.ThrustCurve = Build.Curve(0f, 0.7f, 1f, 1f);
        thruster.SideThrusterForce = 12f;
        thruster.FrontSideThuster = Build.Object("FrontThruster", root.transform).transform;
        thruster.FrontSideThuster.localPosition = new Vector3(0f, 0f, 2f);
        thruster.BackSidethruster = Build.Object("BackThruster", root.transform).transform;
        thruster.BackSidethruster.localPosition = new Vector3(0f, 0f, -2f);
        thruster.ModelTransform = Build.Object("Model", root.transform).transform;
        // The sphere trigger that finds the ghosts near the car and highlights the car's model.
        GameObject detector = Build.Object("GhostDetector", root.transform, IgnoreRaycastLayer);
        SphereCollider near = detector.AddComponent<SphereCollider>();
        near.radius = 12f;
        near.isTrigger = true;
        MeshRenderer model = thruster.ModelTransform.gameObject.AddComponent<MeshRenderer>();
        model.sharedMaterial = new Material("RacerFurious");
        detector.AddComponent<GhostDetector>().VehicleRenderer = model;
        thruster.TurboInput = new VehicleThruster.Turbo { NormalMode = 1f, TurboMode = 1.2f, TurboDelay = 1f };
        thruster.TurningCurve = Build.Curve(0f, 0.5f, 1f, 1f);
        thruster.TurningThrustScale = Build.Curve(0f, 1f, 1f, 0.8f);
        thruster.Gravity = 20f;
        thruster.Shadow = Build.Object("Shadow", root.transform).transform;
        thruster.CameraTarget = Build.Object("CameraTarget", root.transform).transform;
        thruster.CameraPosTarget = Build.Object("CameraPosTarget", root.transform).transform;
        root.AddComponent<VehicleEvents>();
        root.AddComponent<Engine>();
        // The root carries the Player tag for those that look the car up by it, the body collider
        // for the gates that a player's collider passes.
        root.tag = "Player";
        GameObject hull = Build.Object("Body", root.transform);
        hull.tag = "Player";
        Build.Box(hull, new Vector3(2f, 1f, 4f), false);
        return root;
    }

    /// <summary>
    /// A ghost car: it replays a capture, drives through the player without touching it, and
    /// wears its driver's flag.
    /// </summary>
    public static GameObject GhostCarPrefab()
    {
        return Build.Prefab("GhostCar", () => {
            GameObject root = Build.Object("GhostCar", null, GhostLayer);
            GhostCar car = root.AddComponent<GhostCar>();
            car.engineSounds = new List<AudioClip> { Build.Clip("ghost_engine") };
            root.AddComponent<AudioSource>();
            Build.Box(root, new Vector3(2f, 1f, 4f), true);
            GhostCarAppearance look = root.AddComponent<GhostCarAppearance>();
            look.Renderer = Build.Child<MeshRenderer>(root.transform, "Body");
            look.Renderer.gameObject.AddComponent<MeshFilter>().sharedMesh = Build.Sphere(1f, 4, 8);
            look.FlagAtlas = Build.Child<UIAtlas>(root.transform, "Flags");
            look.FlagAtlas.texture = new Texture2D(256, 256);
            root.AddComponent<VelocityPitch>();
            return root;
        });
    }
}
