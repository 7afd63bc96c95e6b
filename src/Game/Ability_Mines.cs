/*
 * Scatters mines over a grid laid across the enemy moving area. apply draws free cells from
 * GetNextFreeSpace, marks each in the shared GameWorld mine grid and lowers its empty count, then
 * takes an explosive or freezing mine from the pool and places it at the cell point plus a small
 * random jitter. Each mine's onKill callback sets its cell back to Empty and raises the count
 * again.
 */
using System;
using UnityEngine;

namespace Game {
    class Ability_Mines : IAbilityApplier {

        public void apply(GameData.AbilityData data, GameData.Upgrades.UpgradedData uData) {
            var abilityData = (GameData.AbilityMinesData)data;

            var grid = GameWorld.S.mineGrid;
            int gridX = abilityData.gridX;
            int gridZ = abilityData.gridZ;

            var moveZone = GameWorld.S.enemyMovingArea;
            // Dividing by gridX + 1 keeps mines off the zone edges: size 10 with gridX 4 gives
            // step 2 and x positions 2, 4, 6, 8.
            float mineStepX = moveZone.size.x / (gridX + 1);
            float mineStepZ = moveZone.size.z / (gridZ + 1);

            var minPos = moveZone.min.toX0Z(0.0f);

            SoundDB.sound.mines_field_01.Play();

            // Never asks for more mines than there are empty cells.
            int minesToSet = Math.Min(uData.count, GameWorld.S.mineGridEmptyCount);
            // Mines with i up to this index are explosive and the rest freezing, so at least one
            // explosive mine is set: with 4 mines and a roll of 1, mines 0 and 1 explode and 2 and
            // 3 freeze.
            int lastExplosiveIndex = UnityEngine.Random.Range(0, minesToSet);
            for (int i = 0; i < minesToSet; i++) {
                int gridIndex = GetNextFreeSpace(5);
                if (gridIndex == -1) {
                    Debug.LogWarning("No free space for mines!");
                    break;
                }

                // Row-major with width gridX, shifted by one to skip the edge: index 5 with gridX
                // 4 gives x 2, z 2.
                int x = gridIndex % gridX + 1;
                int z = gridIndex / gridX + 1;
                // Jitter radius is a tenth of the smaller grid step.
                Vector2 circle = UnityEngine.Random.insideUnitCircle * Mathf.Min(mineStepX, mineStepZ) * 0.1f;
                Vector3 randomOffset = new Vector3(circle.x, 0, circle.y);
                Vector3 pos = minPos + new Vector3(x * mineStepX, 0, z * mineStepZ) + randomOffset;

                grid[gridIndex] = GameData.MineGrid.Mine;
                GameWorld.S.mineGridEmptyCount--;

                GameObject mineObj;
                MineBase mine;
                if (i <= lastExplosiveIndex) {
                    mineObj = GameWorld.S.pool.lockObj(GlobalPrefabs.S.mineFX.mineExplosive);
                    mine = mineObj.GetComponent<MineExplosive>();
                    ((MineExplosive)mine).setExplosiveMine(uData.radius, uData.damage);
                } else {
                    mineObj = GameWorld.S.pool.lockObj(GlobalPrefabs.S.mineFX.mineFreezing);
                    mine = mineObj.GetComponent<MineFreezing>();
                    ((MineFreezing)mine).setFreezingMine(uData.radius, uData.duration);
                }

                // Captures this iteration's gridIndex, so each mine frees only its own cell.
                mine.onKill = () => {
                    grid[gridIndex] = GameData.MineGrid.Empty;
                    GameWorld.S.mineGridEmptyCount++;
                };

                GameWorld.S.mines.addChildResetPRS(mineObj);
                mineObj.transform.position = pos;
            }
        }

        int GetNextFreeSpace(int tryCount) {
            var grid = GameWorld.S.mineGrid;
            int index = 0;

            // Makes up to tryCount random probes, then scans linearly from the last probed index,
            // wrapping around: with length 10 and a last probe of 7 it checks 7, 8, 9, 0 and so
            // on, and returns -1 only when no cell is Empty.
            while (tryCount-- > 0) {
                index = UnityEngine.Random.Range(0, grid.Length);
                if (grid[index] == GameData.MineGrid.Empty) {
                    return index;
                }
            }

            for (int i = 0; i < grid.Length; i++) {
                int nextIndex = (i + index) % grid.Length;
                if (grid[nextIndex] == GameData.MineGrid.Empty) {
                    return nextIndex;
                }
            }
            return -1;
        }
    }
}
