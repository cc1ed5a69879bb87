/*
 * Builds one cliff as a random walk of tiles across a fixed grid, then derives each tile's height,
 * the two colliders and the light or dark shading from that walk. Init must run before the other
 * members, since it resets the tile list and grid and picks the peak height. The tile list, in
 * walk order, is shared by the trigger handler, CheckCollide and RecycleCliff; the first two pick
 * the tile nearest in x.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CliffController : MonoBehaviour
{
    private int pixelHeight;
    public CliffTile cliffTilePrefab;
    public EdgeCollider2D topLip;
    public PolygonCollider2D obstacleObject;
    private CliffTile[,] grid;
    private List<CliffTile> cliffList = new List<CliffTile>();
    /// <summary>
    /// World size of one grid cell; tile positions, collider offsets and hit sizes are all
    /// multiples of it.
    /// </summary>
    private float gridSize = .33f;

    public void Init(int dir)
    {
        cliffList.Clear();
        grid = new CliffTile[250, 25];
        // The integer range excludes its maximum, so the peak height is 5 to 9.
        pixelHeight = Random.Range(5, 10);
        CreateCliff(dir);
    }

    /// <summary>
    /// Finds the tile nearest in x to the entering collider and reports its size, at least 1, in
    /// world units: size 6 gives 6 × 0.33 = 1.98, and size 0 gives 0.33.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        CliffTile closestTile = cliffList[0];
        float shortestDist = Mathf.Abs(cliffList[0].transform.position.x - other.transform.position.x);
        foreach (CliffTile tile in cliffList)
        {
            float thisDist = Mathf.Abs(tile.transform.position.x - other.transform.position.x);
            if (thisDist < shortestDist)
            {
                shortestDist = thisDist;
                closestTile = tile;
            }
        }
        Singleton<Player>.Instance.HitCliff(Mathf.Max(closestTile.size, 1) * gridSize);
    }

    private void CreateCliff(int dir)
    {
        // The walk starts in column 0 at the middle row, 25 / 2 = 12; dir mirrors x, so a negative
        // dir grows the cliff leftward.
        Vector2 startPoint = new Vector2(0, Mathf.FloorToInt(grid.GetLength(1) / 2));
        CliffTile tile = cliffTilePrefab.Spawn(transform, new Vector2(dir * startPoint.x * (gridSize), startPoint.y * (gridSize)));
        cliffList.Add(tile);
        grid[(int)startPoint.x, (int)startPoint.y] = tile;

        Vector2 lastPoint = startPoint;

        int hikeTimer = 0;
        int hikeDir = 1;
        // Runs across most of the grid width and keeps going until at least 20 tiles exist, which
        // the six-tile trim of the obstacle outline below relies on.
        for (int i = 0; i < grid.GetLength(0) - 2 || cliffList.Count < 20; i++)
        {
            // Of the nine values, 0 and 1 step vertically in hikeDir if at least one rightward
            // step has followed the last vertical one; 2 reverses the direction and steps once
            // three rightward steps have passed; all other values step right.
            int randNum = Random.Range(0, 9);
            if (randNum <= 1 && hikeTimer < 3)
            {
                startPoint += hikeDir * Vector2.up;
                hikeTimer = 3;
            }
            else if (randNum == 2)
            {
                if (hikeTimer <= 0)
                {
                    hikeDir *= -1;
                    startPoint += hikeDir * Vector2.up;
                    hikeTimer = 3;
                }
            }
            else
            {
                startPoint += Vector2.right;
                hikeTimer -= 1;
            }

            // An off-grid row or an occupied cell is refused: the walk returns to the last placed
            // tile and skips 1 to 39 iterations, which shortens the cliff.
            if (startPoint.y >= 0 && startPoint.y < grid.GetLength(1) && grid[(int)startPoint.x, (int)startPoint.y] == null)
            {
                tile = cliffTilePrefab.Spawn(transform, new Vector2(dir * startPoint.x * (gridSize), startPoint.y * (gridSize)));
                cliffList.Add(tile);
                grid[(int)startPoint.x, (int)startPoint.y] = tile;
                lastPoint = startPoint;
            }
            else
            {
                i += Random.Range(1, 40);
                startPoint = lastPoint;
            }
        }
        // Ramps sizes up from 0 along the walk. Each tile raises count with chance 1 /
        // (floor(count / 1.5) + 1): always at 0 and 1, half the time at 2, a third of the time at
        // 3, stopping at pixelHeight.
        int count = 0;
        for (int i = 0; i < cliffList.Count; i++)
        {
            cliffList[i].Init(count);
            if (Random.Range(0, Mathf.FloorToInt((float)count / 1.5f) + 1) == 0 && count != pixelHeight)
            {
                count++;
            }
        }

        count = 0;
        // Tapers the far end the same way, walking back while the existing sizes stay above count;
        // on meeting a tile that is already as low, count becomes 11, above any pixelHeight, which
        // ends the loop.
        for (int i = cliffList.Count - 1; i >= 0 && count < pixelHeight; i--)
        {
            if (cliffList[i].size > count)
            {
                cliffList[i].Init(count);
                if (Random.Range(0, Mathf.FloorToInt((float)count / 1.5f) + 1) == 0)
                {
                    count++;
                }
            }
            else
            {
                count = 11;
            }
        }

        // The top edge runs through every tile in local space, half a cell right and four cells
        // up.
        Vector2[] newPoints = new Vector2[cliffList.Count];
        for (int i = 0; i < cliffList.Count; i++)
        {
            newPoints[i] = cliffList[i].transform.position - transform.position + new Vector3((float)gridSize / 2, 4 * gridSize);
        }
        topLip.points = newPoints;

        // The obstacle outline runs forward along the tops of tiles 3 to Count - 4, then back
        // along their bottoms, lowered by size - 2 cells, so each half holds Count - 6 points.
        Vector2[] obsPoints = new Vector2[(cliffList.Count - 6) * 2];
        int index = 0;
        for (int i = 3; i < cliffList.Count - 3; i++)
        {
            obsPoints[index] = cliffList[i].transform.position - transform.position + new Vector3((float)gridSize / 2, 2 * gridSize);
            index++;
        }
        for (int i = cliffList.Count - 4; i >= 3; i--)
        {
            obsPoints[index] = cliffList[i].transform.position - transform.position + new Vector3((float)gridSize / 2, 2*gridSize - (cliffList[i].size-2) * gridSize);
            index++;
        }
        obstacleObject.points = obsPoints;

        // Shading runs left to right in world x, from the list start when dir is positive and from
        // its end when negative. The starting tile is dark; a tile lower than its neighbour is
        // light, a level tile copies it, and a higher tile is dark.
        if (dir > 0)
        {
            cliffList[0].ChangeColour(true);
            for (int i = 1; i < cliffList.Count; i++)
            {
                if (cliffList[i - 1].transform.position.y > cliffList[i].transform.position.y)
                {
                    cliffList[i].ChangeColour(false);
                }
                else if (cliffList[i - 1].transform.position.y == cliffList[i].transform.position.y)
                {
                    cliffList[i].ChangeColour(cliffList[i - 1].isDark);
                }
                else
                {
                    cliffList[i].ChangeColour(true);
                }
            }
        }
        else
        {
            cliffList[cliffList.Count - 1].ChangeColour(true);
            for (int i = cliffList.Count - 2; i >= 0; i--)
            {
                if (cliffList[i + 1].transform.position.y > cliffList[i].transform.position.y)
                {
                    cliffList[i].ChangeColour(false);
                }
                else if (cliffList[i + 1].transform.position.y == cliffList[i].transform.position.y)
                {
                    cliffList[i].ChangeColour(cliffList[i + 1].isDark);
                }
                else
                {
                    cliffList[i].ChangeColour(true);
                }
            }
        }
    }

    /// <summary>
    /// True when the nearest tile in x is less than two cells away and the point lies between size
    /// - 2 cells below that tile and 6 cells above it; for size 5 that is -0.99 to +1.98 in y.
    /// </summary>
    public bool CheckCollide(Vector2 treePos)
    {
        CliffTile closestTile = cliffList[0];
        float shortestDist = Mathf.Abs(cliffList[0].transform.position.x - treePos.x);
        foreach (CliffTile tile in cliffList)
        {
            float thisDist = Mathf.Abs(tile.transform.position.x - treePos.x);
            if (thisDist < shortestDist)
            {
                shortestDist = thisDist;
                closestTile = tile;
            }
        }
        if (shortestDist < gridSize * 2)
        {
            if (treePos.y < closestTile.transform.position.y + 6 * gridSize)
            {
                if (treePos.y > closestTile.transform.position.y + (2 - closestTile.size) * gridSize)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void RecycleCliff()
    {
        // Enumerable.Reverse is named explicitly so that a reversed copy is iterated, rather than
        // List.Reverse reordering the list in place; the cliff object itself is recycled after its
        // tiles.
        foreach (CliffTile cliffTile in cliffList.Reverse<CliffTile>())
        {
            cliffTile.Recycle();
        }
        cliffList.Clear();
        gameObject.Recycle();
    }
}
