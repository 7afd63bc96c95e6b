// The host's part of a level scene: the objects every level location holds, one layout for all levels.
// The field lies on the ground plane y = 0: the base's buildings at the left edge, the player's turret in front of
// them at x = -30, enemies come in from the right (+x) and stop at x = -20.
using UnityEngine;

public static class LevelScene
{
    /// testLevel: GameWorld's inspector value currentLevelTest (counted from 1), the level a test run plays.
    public static void Build(string location, int testLevel = 1)
    {
        // First, so GameWorld.Awake finds it as Camera.main. Looking straight down: screen right is +x, screen up +z.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(5, 45, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>();

        // Built inactive, so GameWorld.Awake runs with its inspector values set and finds WorldParams.
        var world = new GameObject("GameWorld");
        world.SetActive(false);
        var p = world.AddComponent<WorldParams>();
        p.worldSize = new Bounds(new Vector3(5, 0, 0), new Vector3(90, 10, 40));
        p.activeSize = new Bounds(new Vector3(5, 0, 0), new Vector3(100, 20, 50));
        p.enemyMovingArea = new Bounds(new Vector3(7.5f, 0, 0), new Vector3(55, 10, 30));
        p.playerPositionX = -30;
        p.playerPositionFromZ = -15;
        p.playerPositionToZ = 15;
        p.enemySpawnX = 48;
        world.AddComponent<GameWorld>().currentLevelTest = testLevel;
        world.SetActive(true);

        // Slots and shield are set before PlayerBase.Start, which runs on the next frame.
        var b = new GameObject("PlayerBase");
        b.transform.position = new Vector3(-36, 0, 0);
        var playerBase = b.AddComponent<PlayerBase>();
        playerBase.slots = new Transform[Core.GameConstants.maxBuildingSlots];
        for (int i = 0; i < playerBase.slots.Length; ++i)
            playerBase.slots[i] = Child(b, "Slot" + (i + 1), new Vector3(0, 0, (i - 1) * 10)).transform;
        // Two temporary houses behind the slots: buildings without logic, put out when destroyed, rebuilt by repairs.
        foreach (var z in new[] { -5f, 5f })
        {
            var h = Object.Instantiate(Resources.Load("building/house") as GameObject).transform;
            h.SetParent(b.transform, false);
            h.localPosition = new Vector3(-5, 0, z);
        }
        playerBase.baseShield = Child(b, "BaseShield", Vector3.zero);
        playerBase.baseShield.AddComponent<MeshRenderer>();
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var c = new GameObject(name);
        c.transform.SetParent(parent.transform);
        c.transform.localPosition = localPosition;
        return c;
    }
}
