// The track authoring tools' host. The engine's editor calls Update on the [ExecuteInEditMode]
// tools in edit mode when the user ticks a flag in the inspector; this example plays that part and
// no more. For each track it opens the planet and the track from the start's builders, puts each
// tool on them with its inspector values, lets the editor start it, ticks its flag, steps a frame
// in edit mode and prints what the tool made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Authoring
{
    /// <summary>
    /// One frame at 30 frames a second, about 0.0333 s, passed to every PlayerLoop.Step.
    /// </summary>
    const float Frame = 1f / 30f;

    /// <summary>
    /// Returns 0 after every track, or 2 at the first id that no planet lists. Tracks before that
    /// id have already been edited and printed.
    /// </summary>
    public static int Run(IEnumerable<string> trackIds)
    {
        // Cleared before anything is built, so the tools behave as in the editor rather than in
        // play mode.
        Application.isPlaying = false;
        // The editor is not the device: what the tools write to the device's storage goes to a
        // folder of its own, apart from the game's files.
        string folder = Path.Combine(Application.persistentDataPath, "Editor");
        Directory.CreateDirectory(folder);
        // Any getInternal call on that Java class now returns the editor folder, whatever its
        // arguments. The painted file read back below is found under
        // StorageLocator.InternalDataPath().
        AndroidJavaObject.Register("com.pritetra.utilities.StorageLocator", "getInternal", a => folder);
        foreach (string trackId in trackIds)
        {
            // The planet is the first one whose Tracks contains this id. If two planets list the
            // id, the first wins.
            PlanetParameters planet = PlanetDatabase.Instance.Model.Find(p => p.Tracks.Exists(t => t.Id == trackId));
            if (planet == null)
            {
                Console.Error.WriteLine("No track " + trackId + " in the planet database.");
                return 2;
            }
            // BuildTrack receives the track's index within its planet as well as its id. The third
            // root holds every tool.
            GameObject[] level = { Worlds.BuildPlanet(planet.Id), Worlds.BuildTrack(trackId, planet.Tracks.FindIndex(t => t.Id == trackId)), Build.Object("Tools") };
            Edit(level[0].GetComponent<Planet>(), level[1].GetComponent<Track>(), level[2].transform);
            // DestroyImmediate is what Unity requires outside play mode. Each track's level is
            // removed before the next track is built.
            foreach (GameObject root in level)
                UnityEngine.Object.DestroyImmediate(root);
        }
        return 0;
    }

    // The tool on its own object, started by the editor before its inspector is filled in.
    static T Tool<T>(Transform tools) where T : MonoBehaviour
    {
        // The step runs the tool's start-up while its fields still hold their defaults. Each
        // caller then sets the fields and ticks a flag before stepping again.
        T tool = Build.Child<T>(tools, typeof(T).Name);
        PlayerLoop.Step(Frame);
        return tool;
    }

    static string Counts(Mesh mesh)
    {
        // Triangles are the index count over three: 600 indices give 200 triangles.
        return mesh.vertexCount + " vertices, " + mesh.triangles.Length / 3 + " triangles";
    }

    static void Edit(Planet planet, Track track, Transform tools)
    {
        Spline left = track.transform.Find("Splines/Left").GetComponent<Spline>();
        Spline center = track.transform.Find("Splines/Center").GetComponent<Spline>();
        Spline right = track.transform.Find("Splines/Right").GetComponent<Spline>();
        // A slice every ten units of the centre line; SurfaceMeshGenerator keeps its edges in step
        // with the centre line only while the slices are fewer than its 100 edge steps.
        int slices = (int)(center.Length / 10f);
        Console.WriteLine("Track " + track.TrackId + " on " + planet.PlanetId + ": centre line " + center.Length.ToString("F1") + " long, " + slices + " slices");

        TrackShapeTweaker tweaker = Tool<TrackShapeTweaker>(tools);
        tweaker.MasterSpline = left;
        // The width offset, height, node count and the 0.05 to 0.95 range are this example's
        // inspector values, handed to the tool as set.
        tweaker.WidthOffset = -6f;
        tweaker.HeightFromSurface = 0f;
        tweaker.HelperNodeCount = 40;
        tweaker.RangeU0 = 0.05f;
        tweaker.RangeU1 = 0.95f;
        // The prefab is a bare Spline object. The tool instantiates it, which is why the lookup
        // below asks for "HelperSpline(Clone)".
        tweaker.SplinePrefab = Build.Prefab("HelperSpline", () => Build.Child<Spline>((Transform)null, "HelperSpline").gameObject);
        tweaker.GenerateHelperSpline = true;
        PlayerLoop.Step(Frame);
        // The clone is looked for under the left spline's parent, where the tool puts it.
        Spline helper = left.transform.parent.Find("HelperSpline(Clone)").GetComponent<Spline>();
        Console.WriteLine("TrackShapeTweaker: helper spline of " + helper.SplineNodes.Length + " nodes, " + helper.Length.ToString("F1") + " long");

        TrackLayerDecorator decorator = Tool<TrackLayerDecorator>(tools);
        decorator.ParentObject = tools;
        decorator.LayerSpline = helper;
        // A tree every twenty units of the helper spline.
        decorator.ObjectCount = (int)(helper.Length / 20f);
        decorator.URange = new Vector2(0f, 1f);
        decorator.ObjectPrefab = Build.Prefab("Tree", () => Build.Object("Tree"));
        decorator.EditOperationPrefab = Build.Prefab("Operation", () => Build.Object("Operation"));
        decorator.Generate = true;
        PlayerLoop.Step(Frame);
        // GetChild(0) needs at least one tree. A helper spline of at least 20 units keeps
        // ObjectCount at 1 or more.
        Transform operation = tools.Find("Tree1");
        Console.WriteLine("TrackLayerDecorator: " + operation.childCount + " Tree placed under " + operation.name + ", the first at " + operation.GetChild(0).position);

        FenceBottomGenerator fence = Tool<FenceBottomGenerator>(tools);
        fence.FenceRoot = Build.Object("Fence", tools).transform;
        fence.Center = helper;
        fence.MeshName = "Fence";
        fence.HeightFromGround = 0.1f;
        fence.Width = 0.5f;
        // One fence slice every four units: a 600-unit helper gives 150 slices.
        fence.SliceCount = (int)(helper.Length / 4f);
        fence.PoleCount = 10;
        fence.URange = new Vector2(0f, 1f);
        fence.BaseProfile = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(0f, 0.5f, 0.25f), new Vector3(1f, 0.5f, 0.75f), new Vector3(1f, 0f, 1f) };
        fence.FenceProfile = new List<Vector3> { new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, 3f, 1f) };
        fence.UVScale = new Vector2(4f, 1f);
        fence.UVScaleForceField = new Vector2(8f, 1f);
        fence.FencePole = Build.Prefab("FencePole", () => Build.Object("FencePole"));
        // The base's object gets no collider and the force field's does, per the flag passed to
        // Surface.
        fence.FenceBasePrefab = Build.Prefab("FenceBase", () => Surface("FenceBase", false));
        fence.ForceFieldPrefab = Build.Prefab("ForceField", () => Surface("ForceField", true));
        fence.Create = true;
        PlayerLoop.Step(Frame);
        Console.WriteLine("FenceBottomGenerator: base " + Counts(fence.FenceBaseObject.GetComponent<MeshFilter>().sharedMesh)
            + "; force field " + Counts(fence.ForceFieldObject.GetComponent<MeshFilter>().sharedMesh)
            + "; " + fence.FenceRoot.Cast<Transform>().Count(t => t.name.StartsWith("FencePole")) + " poles");

        GameObject ground = planet.PlanetMesh.gameObject;
        TrackSurfaceGenerator painter = Tool<TrackSurfaceGenerator>(tools);
        // The painter and the road maker both get their splines, ground, height and slices through
        // SetSplines, so the two share the same values.
        SetSplines(painter, left, center, right, ground, track, slices);
        painter.PaintResolution = 2f;
        // The grey's red channel, 90, is what the count below looks for in the planet mesh's
        // vertex colours.
        painter.PaintColor = new Color32(90, 90, 90, 255);
        painter.Paint = true;
        painter.Create = true;
        PlayerLoop.Step(Frame);
        // The painter saves under the internal data path, which Run pointed at the editor folder.
        string file = StorageLocator.InternalDataPath() + "/TrackSurface_" + track.TrackId + ".bytes";
        TrackSurfaceData painted = ObjectReadWriter.ReadFile<TrackSurfaceData>(file);
        Console.WriteLine("TrackSurfaceGenerator (Paint): " + ground.GetComponent<MeshFilter>().sharedMesh.colors32.Count(c => c.r == 90) + " planet vertices painted; "
            + Path.GetFileName(file) + " written, " + new FileInfo(file).Length + " bytes, read back: " + painted.Data.Count + " triangles");

        // The road gets SurfaceMaterial before any tool runs. SurfaceMeshGenerator later sets its
        // MaterialType, which the print reads back.
        GameObject road = Surface("Road", true);
        road.transform.parent = track.transform;
        road.AddComponent<SurfaceMaterial>();
        // A second TrackSurfaceGenerator, with Create but not Paint, builds the road mesh on the
        // road object.
        TrackSurfaceGenerator roadMaker = Tool<TrackSurfaceGenerator>(tools);
        SetSplines(roadMaker, left, center, right, ground, track, slices);
        roadMaker.SurfaceObject = road.transform;
        roadMaker.Create = true;
        PlayerLoop.Step(Frame);
        Console.WriteLine("TrackSurfaceGenerator (Create): Road " + Counts(road.GetComponent<MeshFilter>().sharedMesh));

        SurfaceMeshGenerator surface = Tool<SurfaceMeshGenerator>(tools);
        // Works on the same road object. The print checks that its MeshCollider holds the same
        // mesh as its MeshFilter.
        surface.SurfaceObject = road.transform;
        surface.MeshName = "Road";
        surface.Left = left;
        surface.Center = center;
        surface.Right = right;
        surface.HeightFromGround = 0.1f;
        surface.SliceCount = slices;
        surface.SliceProfile = new List<Vector2> { new Vector2(0f, -0.3f), new Vector2(0.05f, 0f), new Vector2(0.5f, 0.1f), new Vector2(0.95f, 0f), new Vector2(1f, -0.3f) };
        surface.UVScale = new Vector2(10f, 10f);
        surface.MaterialType = SurfaceMaterial.SurfaceMaterialType.Road;
        surface.Create = true;
        PlayerLoop.Step(Frame);
        Mesh roadMesh = road.GetComponent<MeshFilter>().sharedMesh;
        Console.WriteLine("SurfaceMeshGenerator: Road " + Counts(roadMesh) + ", its collider on the same mesh: " + (road.GetComponent<MeshCollider>().sharedMesh == roadMesh)
            + ", material " + road.GetComponent<SurfaceMaterial>().MaterialType);

        Mesh copy = MeshTools.CopyMesh(road);
        // The region at x 256, 256 by 128 wide, is a quarter of the 1024 by 512 texture in each
        // direction.
        MeshTools.CalculateAtlasUV_2_VertexColor(new UISpriteData { x = 256, y = 0, width = 256, height = 128 }, new Texture2D(1024, 512), copy);
        Console.WriteLine("MeshTools: a copy of the Road, " + Counts(copy) + ", an atlas region in its colours " + copy.colors[0]);
    }

    /// <summary>
    /// Sets only what both TrackSurfaceGenerator uses share. Paint, Create and SurfaceObject stay
    /// with the caller.
    /// </summary>
    static void SetSplines(TrackSurfaceGenerator tool, Spline left, Spline center, Spline right, GameObject ground, Track track, int slices)
    {
        tool.Left = left;
        tool.Center = center;
        tool.Right = right;
        tool.Planet = ground;
        tool.Track = track;
        tool.HeightFromGround = 0.1f;
        tool.SliceCount = slices;
    }

    /// <summary>
    /// A mesh object for a tool to fill. It always gets a filter and a renderer, and a MeshCollider
    /// only when asked.
    /// </summary>
    static GameObject Surface(string name, bool collider)
    {
        GameObject go = Build.Object(name);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        if (collider)
            go.AddComponent<MeshCollider>();
        return go;
    }
}
