// The host's part of a level scene: the objects every level location holds, one layout for all levels.
using UnityEngine;

public static class LevelScene
{
    public static void Build(string location)
    {
    }
}
