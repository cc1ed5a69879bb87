/*
 * Builds a downhill slalom course at runtime from pooled prefabs: alternating red and blue gate
 * poles, finish lines, walls of side trees, and ice, deep snow, tree-cluster and cliff obstacles,
 * plus occasional deer. GenerateLevel runs the pipeline in a fixed order: poles go into
 * GM.Instance.poleList first, because the side-tree and obstacle spawners trace the course line
 * between those poles through GetXFromY. Endless mode calls GenerateNextBatchOfEndless again and
 * again, recycling objects above the player and extending the course from the last pole. Fixed
 * levels instead move the current objects into the old lists, which later clears recycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProcGen : Singleton<ProcGen> {
    /// <summary>
    /// Alternates between red and blue with each flag spawned, and is reset to red at the start of
    /// every GenerateLevel call.
    /// </summary>
    private FlagColour nextFlagColour;
    /// <summary>
    /// Y of the most recently placed obstacle; SpawnObstacles starts its next obstacle a random gap
    /// below this value.
    /// </summary>
    private float lastObstacleHeight;

    public Transform gameRoot;
    public Pole redPolePrefab;
    public Pole bluePolePrefab;
    public Pole finishLinePrefab;
    public Obstacle icySnowPrefab;
    public Obstacle deepSnowPrefab;
    public CliffController cliffControllerPrefab;
    public Deer DeerPrefab;
    public Obstacle[] treePrefabs;
    public Obstacle[] gnarlyTreePrefabs;
    /// <summary>
    /// Written by GetXFromY as the pole just above the queried y. SpawnSideTrees reads it right
    /// after that call to keep trees out of a 4 by 9 box below that pole.
    /// </summary>
    Vector2 exactUpperPolePos;
    /// <summary>
    /// Pole two above the queried y, also set by GetXFromY, but only when such a pole exists, so it
    /// can keep the value from an earlier query.
    /// </summary>
    Vector2 exactUpperUpperPolePos = Vector2.zero;

    /// <summary>
    /// Mid-course obstacles in spawn order. RecycleUsedEndlessTrash only removes leading entries,
    /// and stops at the first one that is not above its line.
    /// </summary>
    private List<Obstacle> obstacleList = new List<Obstacle>();
    public List<Obstacle> leftTreeList = new List<Obstacle>();
    public List<Obstacle> rightTreeList = new List<Obstacle>();
    public List<CliffController> cliffList = new List<CliffController>();
    private List<Deer> deerList = new List<Deer>();

    /// <summary>
    /// The previous level's objects after ClearOldLevel has shifted them here; they stay in the
    /// scene until the next clear recycles them.
    /// </summary>
    private List<Obstacle> oldObstacleList = new List<Obstacle>();
    private List<Obstacle> oldLeftTreeList = new List<Obstacle>();
    private List<Obstacle> oldRightTreeList = new List<Obstacle>();
    private List<Pole> oldPoleList = new List<Pole>();
    private List<CliffController> oldCliffList = new List<CliffController>();
    private List<Deer> oldDeerList = new List<Deer>();
    /// <summary>
    /// Trees polled by Update for the player's approach; every recycle path in this class removes a
    /// tree from here before recycling it.
    /// </summary>
    public List<Obstacle> birdTreeList = new List<Obstacle>();

    /// <summary>
    /// Running time bonus for the batch being generated: each flag adds its pickup value and each
    /// finish line adds its own. GenerateLevel resets it to zero and scales it at the end.
    /// </summary>
    [HideInInspector]
    public float APlusTime;
    int endlessFlagsPassed;
    /// <summary>
    /// Toggled on every endless batch, so batches alternate between randomly rolled parameters and
    /// parameters read from a stored level.
    /// </summary>
    bool nextSegIsGeneric = true;

    public bool currentEndlessModeIsCrazy;
    /// <summary>
    /// Level numbers handed to LevelLoader; one entry is picked uniformly for each level-based
    /// endless batch.
    /// </summary>
    int[] levelsForEndless = {397, 186, 174, 163, 157, 177, 291, 344, 342};
    int[] levelsForEndlessCrazy = {397, 186, 174, 163, 157, 177, 291, 344, 342};

    /// <summary>
    /// Pools are created before anything spawns. Only the first four tree prefabs are pooled here,
    /// so treePrefabs needs at least four entries.
    /// </summary>
    void Awake() {
        redPolePrefab.CreatePool();
        bluePolePrefab.CreatePool();

        treePrefabs[0].CreatePool();
        treePrefabs[1].CreatePool();
        treePrefabs[2].CreatePool();
        treePrefabs[3].CreatePool();

        icySnowPrefab.CreatePool();
        deepSnowPrefab.CreatePool();
        finishLinePrefab.CreatePool();
        cliffControllerPrefab.CreatePool();
    }

    void Update() {
        // A bird tree fires once: spawning is set before SendBirds, and the check ignores trees
        // already spawning or with no birds. Distance is measured in 2D from a point 14 units
        // above the tree and compared squared, so a birdDist of 10 triggers inside 100.
        for (int i = 0; i < birdTreeList.Count; i++) {
            if (birdTreeList[i].birdNumber > 0 && ((Vector2)(Player.Instance.transform.position - (birdTreeList[i].transform.position + (new Vector3(0, 14f, 0))))).sqrMagnitude < (birdTreeList[i].birdDist*birdTreeList[i].birdDist) && birdTreeList[i].spawning == false) {
                birdTreeList[i].spawning = true;
                birdTreeList[i].SendBirds();
            } 
        }
    }
        
    /// <summary>
    /// Starts an endless run. The first batch is generated from the player's position, and its time
    /// bonus is added to the 5 second starting race time.
    /// </summary>
    public void CreateEndlessLevel(bool isCrazyMode) {
        currentEndlessModeIsCrazy = isCrazyMode;
        // Moves the best-run marker off the course until SpawnPoles places it where the record
        // distance falls inside the generated stretch.
        EndingManager.Instance.endlessBestRunLine.transform.position = new Vector2(100, 100);

        GM.Instance.timeExtensionMode = true;
        GM.Instance.raceTime = 5f;

        endlessFlagsPassed = 0;
        GenerateNextBatchOfEndless(true);
    

        if (currentEndlessModeIsCrazy) {
            if (EndingManager.Instance.endingChaser != null && EndingManager.Instance.endingChaser.activeSelf) {
                if (EndingManager.Instance.endingChaser.GetComponent<Chaser>() != null) {
                    EndingManager.Instance.endingChaser.GetComponent<Chaser>().RecycleFP();
                }

                EndingManager.Instance.endingChaser.Recycle();
            }

            EndingManager.Instance.StartCrazyEndless();
        }

        if (!IapManager.Instance.removeAds) {
            int treesToRemove = 0;
            while (ProcGen.Instance.leftTreeList[treesToRemove].transform.position.y >
                   (Player.Instance.transform.position.y - 23f)) {
                if (ProcGen.Instance.birdTreeList.Contains(ProcGen.Instance.leftTreeList[treesToRemove])) {
                    ProcGen.Instance.birdTreeList.Remove(ProcGen.Instance.leftTreeList[treesToRemove]);
                }

                ProcGen.Instance.leftTreeList[treesToRemove].Recycle();
                treesToRemove++;
            }

            ProcGen.Instance.leftTreeList.RemoveRange(0, Mathf.Max(treesToRemove, 0));

            CharacterEventManager.Instance.billboard.AssignSprite();
            CharacterEventManager.Instance.billboard.transform.position =
                Player.Instance.transform.position + new Vector3(-5f, -10f, 0f);
        }
    }

    /// <summary>
    /// Reseeding from the millisecond clock gives only 1000 possible states; the rolled seed (0 to
    /// 9999) is then passed to GenerateLevel, which reseeds again when it is nonzero.
    /// </summary>
    public void GenerateNextBatchOfEndless(bool firstBatch) {
        UnityEngine.Random.seed = System.DateTime.UtcNow.Millisecond;
        int seed = UnityEngine.Random.Range(0, 10000);
        // The integer Range excludes its upper bound, so this gives 3, 4 or 5 doubled: 6, 8 or 10
        // flags.
        int numOfFlags = (UnityEngine.Random.Range(3, 6)*2);
        int flagAngleMin, flagAngleMax, flagDistMin, flagDistMax;
        float widthMin, widthMax, minObstacleDist, maxObstacleDist;
        int chanceOfIce, chanceOfDeepSnow, chanceOfTree, chanceOfCliff;

        if (nextSegIsGeneric) {
            if (!currentEndlessModeIsCrazy) {
                flagAngleMin = UnityEngine.Random.Range(0, 20);
                // Each maximum is raised to at least its minimum plus a margin. For example,
                // flagDistMin 18 and a roll of 10 give flagDistMax = max(22, 10) = 22.
                flagAngleMax = UnityEngine.Mathf.Max(flagAngleMin + 5, UnityEngine.Random.Range(15, 30));
                flagDistMin = UnityEngine.Random.Range(4, 20);
                flagDistMax = UnityEngine.Mathf.Max(flagDistMin + 4, UnityEngine.Random.Range(8, 45));
                // The int overload of Range is used even though widthMin is a float, so widths are
                // whole numbers from 7 to 16.
                widthMin = UnityEngine.Random.Range(7, 17);
                widthMax = UnityEngine.Mathf.Max(widthMin + 4, UnityEngine.Random.Range(10, 25));
                minObstacleDist = UnityEngine.Random.Range(25, 35);
                maxObstacleDist = UnityEngine.Random.Range(35, 70);
                chanceOfIce = UnityEngine.Random.Range(0, 5);
                chanceOfDeepSnow = UnityEngine.Random.Range(0, 2);
                chanceOfTree = UnityEngine.Random.Range(0, 5);
                chanceOfCliff = UnityEngine.Random.Range(0, 8);
                nextSegIsGeneric = false;

                // Narrow corridors get no tree obstacles; the crazy branch below uses a threshold
                // of 8 instead of 12.
                if (widthMin < 12) {
                    chanceOfTree = 0;
                }
            } else {
                // Crazy endless
                flagAngleMin = UnityEngine.Random.Range(0, 20);
                flagAngleMax = UnityEngine.Mathf.Max(flagAngleMin + 5, UnityEngine.Random.Range(15, 30));
                flagDistMin = UnityEngine.Random.Range(4, 10);
                flagDistMax = UnityEngine.Mathf.Max(flagDistMin + 8, UnityEngine.Random.Range(8, 45));
                widthMin = UnityEngine.Random.Range(5, 12);
                widthMax = UnityEngine.Mathf.Max(widthMin + 1, UnityEngine.Random.Range(8, 18));
                minObstacleDist = UnityEngine.Random.Range(15, 25);
                maxObstacleDist = UnityEngine.Random.Range(25, 45);
                chanceOfIce = UnityEngine.Random.Range(0, 4);
                chanceOfDeepSnow = UnityEngine.Random.Range(0, 1);
                chanceOfTree = UnityEngine.Random.Range(0, 4);
                chanceOfCliff = UnityEngine.Random.Range(0, 7);
                nextSegIsGeneric = false;

                if (widthMin < 8) {
                    chanceOfTree = 0;
                }
            }
        } else {
            int thisLevelNum;

            if (!currentEndlessModeIsCrazy) {
                thisLevelNum = levelsForEndless[UnityEngine.Random.Range(0, levelsForEndless.Length)];    
            } else {
                thisLevelNum = levelsForEndlessCrazy[UnityEngine.Random.Range(0, levelsForEndlessCrazy.Length)]; 
            }
            
            // A level-based batch copies its gate, width, spacing and terrain-weight values from
            // detail indices 2 through 13 of the chosen stored level.
            flagAngleMin = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 2);
            flagAngleMax = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 3);
            flagDistMin = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 4);
            flagDistMax = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 5);
            widthMin = LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 6);
            widthMax = LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 7);
            minObstacleDist = LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 8);
            maxObstacleDist = LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 9);
            chanceOfIce = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 10);
            chanceOfDeepSnow = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 11);
            chanceOfTree = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 12);
            chanceOfCliff = (int) LevelLoader.Instance.GetLevelDetailWithIndex(thisLevelNum, 13);
            nextSegIsGeneric = true;
        }

        // Difficulty grows with depth, mapped linearly from 0 at y = 0 to 10 at y = -4000. At y =
        // -2000 the factor is 5: obstacle gaps shrink by 5 and both corridor widths by 2.5.
        float difficultyFactor = Helper2D.Map(-Player.Instance.transform.position.y, 0, 4000, 0f, 10f);
        maxObstacleDist -= difficultyFactor;
        minObstacleDist -= difficultyFactor;
        widthMax -= difficultyFactor / 2;
        widthMin -= difficultyFactor / 2;

        if (firstBatch) {
            GenerateLevel(Player.Instance.transform.position, true, seed, numOfFlags, flagAngleMin, flagAngleMax, flagDistMin, flagDistMax, widthMin, widthMax, minObstacleDist, maxObstacleDist, chanceOfIce, chanceOfDeepSnow, chanceOfTree, chanceOfCliff);
        } else {
            if (GM.Instance.nextPole != null) {
                RecycleUsedEndlessTrash(Mathf.Max(Player.Instance.transform.position.y + 61f, GM.Instance.nextPole.transform.position.y + 61));
            } else {
                RecycleUsedEndlessTrash(Player.Instance.transform.position.y + 61f);
            }

            GenerateLevel(GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position, false, seed, numOfFlags, flagAngleMin, flagAngleMax, flagDistMin, flagDistMax, widthMin, widthMax, minObstacleDist, maxObstacleDist, chanceOfIce, chanceOfDeepSnow, chanceOfTree, chanceOfCliff);
        }
    }

    /// <summary>
    /// Builds a non-endless level. ClearOldLevel moves the current course into the old lists first,
    /// so the previous course stays visible until it is cleared later.
    /// </summary>
    public void CreateRandomLevel(int seed = 0, int numOfFlags = 15, int flagAngleMin = 0, int flagAngleMax = 40, int flagDistMin = 4, int flagDistMax = 20, float widthMin = 10f, float widthMax = 25f, float minObstacleDist = 20f, float maxObstacleDist = 80f, int chanceOfIce = 1, int chanceOfDeepSnow = 1, int chanceOfTree = 1, int chanceOfCliff = 1) {
        GM.Instance.timeExtensionMode = false;
        ClearOldLevel();
        GenerateLevel(Player.Instance.transform.position, true, seed, numOfFlags, flagAngleMin, flagAngleMax, flagDistMin, flagDistMax, widthMin, widthMax, minObstacleDist, maxObstacleDist, chanceOfIce, chanceOfDeepSnow, chanceOfTree, chanceOfCliff);
    }

    /// <summary>
    /// Pipeline order matters: flags, then the seed trees, then side trees, then obstacles. The
    /// side trees and obstacles read the pole list and the last tree of each side, so they must
    /// come after both.
    /// </summary>
    public void GenerateLevel(Vector3 startPos, bool firstBatch, int seed, int numOfFlags, int flagAngleMin, int flagAngleMax, int flagDistMin, int flagDistMax, float widthMin, float widthMax, float minObstacleDist, float maxObstacleDist, int chanceOfIce, int chanceOfDeepSnow, int chanceOfTree, int chanceOfCliff) {
        Pole finishLine = null;
        APlusTime = 0f;

        lastObstacleHeight = startPos.y;
        if (seed != 0) {
            UnityEngine.Random.seed = seed;
        }

        nextFlagColour = FlagColour.red;
        if (numOfFlags > 0) {
            if (firstBatch) {
                // On the first batch the first gate uses an angle of -20 to -10 degrees and a
                // distance of 10 to 15 from the start position.
                SpawnNextFlag(Vector2.zero + (Vector2) startPos, UnityEngine.Random.Range(-10f, -20f), UnityEngine.Random.Range(10f, 15f));
            } else {
                float nextYDist = UnityEngine.Random.Range(10f, 20f);
                float nextAnlgeDist = UnityEngine.Random.Range(10f, 15f);
                if (GM.Instance.timeExtensionMode == true) {
                    // In endless mode each later batch opens with a finish line directly below the
                    // previous last pole; that line receives this batch's scaled bonus at the end.
                    finishLine = SpawnFinishLine(Vector2.zero + (Vector2) startPos, nextYDist, nextAnlgeDist);
                }

                // Arguments go in (point, angle, distance) order, so the continuing gate uses a 10
                // to 20 degree angle and a 20 to 30 unit distance.
                SpawnNextFlag(Vector2.zero + (Vector2) startPos, nextYDist, nextAnlgeDist*2f);
            }
        }
            
        // The first flag is already placed, so one fewer is spawned here, giving numOfFlags gates
        // in total.
        SpawnPoles(numOfFlags - 1, flagAngleMin, flagAngleMax, flagDistMin, flagDistMax);

        if (GM.Instance.timeExtensionMode == false) {
            if (numOfFlags > 0) {
                SpawnFinishLine(GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position, 0, UnityEngine.Random.Range(15f, 20f));
            } else {
                SpawnFinishLine(Vector2.zero + (Vector2) Player.Instance.transform.position, 0, 140);
            }
        }
        
        // One left and one right tree seed the two tree lists, because SpawnSideTrees continues
        // from the last entry of each list. Level 120 anchors them to the player and puts the
        // right tree at a fixed x of 25.
        if (GM.Instance.currentLevel == 120) {
            leftTreeList.Add(SpawnRandomTree(new Vector2(UnityEngine.Random.Range(-15, -8), -14f) + (Vector2) Player.Instance.transform.position, true));
            rightTreeList.Add(SpawnRandomTree(new Vector2(25, -14f) + (Vector2) Player.Instance.transform.position, true));    
        } else if (firstBatch) {
            leftTreeList.Add(SpawnRandomTree(new Vector2(UnityEngine.Random.Range(-15, -8), -14f) + (Vector2) startPos, true));
            rightTreeList.Add(SpawnRandomTree(new Vector2(UnityEngine.Random.Range(8, 15), -14f) + (Vector2) startPos, true));
        } else {
            leftTreeList.Add(SpawnRandomTree(new Vector2(UnityEngine.Random.Range(-15, -8), 0f) + (Vector2) startPos, true));
            rightTreeList.Add(SpawnRandomTree(new Vector2(UnityEngine.Random.Range(8, 15), 0f) + (Vector2) startPos, true));
        }
           
        SpawnSideTrees(widthMin, widthMax);
        SpawnObstacles(minObstacleDist, maxObstacleDist, chanceOfIce, chanceOfDeepSnow, chanceOfTree, chanceOfCliff);

        if (GM.Instance.timeExtensionMode) {
            for (int i = 0; i < deerList.Count; i++) {
                deerList[i].CliffCheck();
            }
        }

        // Each active solid obstacle is deactivated, not recycled, if any later active solid
        // obstacle or any side tree lies within a squared distance of 5 (about 2.24 units) in 2D.
        // It stays in obstacleList.
        for (int i = 0; i < obstacleList.Count; i++) {
            if (obstacleList[i].isSolid) {
                if (obstacleList[i].gameObject.activeSelf) {
                    for (int j = i + 1; j < obstacleList.Count; j++) {
                        if (obstacleList[j].gameObject.activeSelf && obstacleList[j].isSolid && ((Vector2)(obstacleList[j].transform.position - obstacleList[i].transform.position)).sqrMagnitude < 5f) {
                            obstacleList[i].gameObject.SetActive(false);
                        }
                    }
                    for (int j = 0; j < leftTreeList.Count; j++) {
                        if (((Vector2)(leftTreeList[j].transform.position - obstacleList[i].transform.position)).sqrMagnitude < 5f) {
                            obstacleList[i].gameObject.SetActive(false);
                        }
                    }
                    for (int j = 0; j < rightTreeList.Count; j++) {
                        if (((Vector2)(rightTreeList[j].transform.position - obstacleList[i].transform.position)).sqrMagnitude < 5f) {
                            obstacleList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        if (GM.Instance.timeExtensionMode) {
            if (!currentEndlessModeIsCrazy) {
                // Bonus scaling by the player's depth, with depth capped at 2500: a factor of 0.87
                // at y = 0 down to 0.64 at y = -2500 (0.60 in crazy mode). At y = -1250 the normal
                // factor is 0.755.
                APlusTime = APlusTime * Helper2D.Map(-Mathf.Max(Player.Instance.transform.position.y, -2500), 0, 2500, 0.87f, 0.64f);    
            } else {
                APlusTime = APlusTime * Helper2D.Map(-Mathf.Max(Player.Instance.transform.position.y, -2500), 0, 2500, 0.87f, 0.60f);   
            }

            // The first batch adds its bonus directly to the race time; later batches store it on
            // the finish line spawned at the top of the batch.
            if (firstBatch) {
                GM.Instance.raceTime += APlusTime;
            } else {
                finishLine.timeExtensionValue = APlusTime;
            }
        }
    }

    /// <summary>
    /// Recycles the leading run of each list whose y is above the given line and removes that run
    /// with one RemoveRange. Each scan stops at the first entry at or below the line, or at a null
    /// tree entry. Deer are not touched here.
    /// </summary>
    public void RecycleUsedEndlessTrash(float recycleAboveYVal) {
        int i = 0;
        int roundNo = 0;
        // Poles are scanned from the front. With a line at -100 and poles at y -20, -60 and -110,
        // the first two are recycled and polePassCount drops by 2.
        while (GM.Instance.poleList[roundNo].transform.position.y > recycleAboveYVal) {
            GM.Instance.poleList[roundNo].Recycle();

            i++;
            roundNo++;
        }
        GM.Instance.poleList.RemoveRange(0, i);
        GM.Instance.polePassCount -= i;

        i = 0;
        int j = 0;
        while (j < leftTreeList.Count && leftTreeList[j] != null && leftTreeList[j].transform.position.y > recycleAboveYVal) { 
            if (birdTreeList.Contains(leftTreeList[j])) {
                birdTreeList.Remove(leftTreeList[j]);
            }

            leftTreeList[j].Recycle();
            i++;
            j++;
        }
        if (i > 0) {
            leftTreeList.RemoveRange(0, i);
        }

        i = 0;
        j = 0;
        while (j < rightTreeList.Count && rightTreeList[j] != null && rightTreeList[j].transform.position.y > recycleAboveYVal) {
            if (birdTreeList.Contains(rightTreeList[j])) {
                birdTreeList.Remove(rightTreeList[j]);
            }

            rightTreeList[j].Recycle();
            i++;
            j++;
        }
        if (i > 0) {
            rightTreeList.RemoveRange(0, i);
        }

        i = 0;
        j = 0;
        while (j < obstacleList.Count && obstacleList[j] != null && obstacleList[j].transform.position.y > recycleAboveYVal) {
            if (birdTreeList.Contains(obstacleList[j])) {
                birdTreeList.Remove(obstacleList[j]);
            }

            obstacleList[j].Recycle();
            i++;
            j++;
        }
        if (i > 0) {
            obstacleList.RemoveRange(0, i);
        }

        i = 0;
        j = 0;
        while (j < cliffList.Count && cliffList[j] != null && cliffList[j].transform.position.y > recycleAboveYVal) {
            cliffList[j].RecycleCliff();
            i++;
            j++;
        }

        if (i > 0) {
            cliffList.RemoveRange(0, i);
        }
    }

    /// <summary>
    /// Finishes removing the previous course: old poles, cliffs and deer are all recycled. Of the
    /// old trees and obstacles, all but the last four are recycled.
    /// </summary>
    public void ClearLevelAbove() {
        if (oldPoleList.Count > 0) {
            for (int i = 0; i < oldPoleList.Count; i++) {
                oldPoleList[i].Recycle();
            }
        }    
        oldPoleList = new List<Pole>();
        if (oldLeftTreeList.Count > 0) {
            for (int i = 0; i < oldLeftTreeList.Count; i++) {
                if (i < oldLeftTreeList.Count - 4) {
                    oldLeftTreeList[i].Recycle();
                } else {
                    // Inserting each kept item at index 0 in ascending order reverses them. With
                    // ten old trees, indices 0 to 5 are recycled and the list front becomes 9, 8,
                    // 7, 6. With four or fewer old items, all are kept.
                    leftTreeList.Insert(0, oldLeftTreeList[i]);
                }
            }
        }    
        oldLeftTreeList = new List<Obstacle>();
        if (oldRightTreeList.Count > 0) {
            for (int i = 0; i < oldRightTreeList.Count; i++) {
                if (i < oldRightTreeList.Count - 4) {
                    oldRightTreeList[i].Recycle();
                } else {
                    rightTreeList.Insert(0, oldRightTreeList[i]);
                }
            }
        }    
        oldRightTreeList = new List<Obstacle>();
        if (oldObstacleList.Count > 0) {
            for (int i = 0; i < oldObstacleList.Count; i++) {
                if (i < oldObstacleList.Count - 4) {
                    oldObstacleList[i].Recycle();
                } else {
                    obstacleList.Insert(0, oldObstacleList[i]);
                }
            }
        }    
        oldObstacleList = new List<Obstacle>();

        if (oldCliffList.Count > 0) {
            for (int i = 0; i < oldCliffList.Count; i++) {
                oldCliffList[i].RecycleCliff();
            }
        }    
        oldCliffList = new List<CliffController>();

        if (oldDeerList.Count > 0) {
            for (int i = 0; i < oldDeerList.Count; i++) {
                oldDeerList[i].RecycleDeer();
            }
        }

        oldDeerList = new List<Deer>();
    }

    /// <summary>
    /// Two-stage clear: whatever is already in the old lists is recycled, then the current lists
    /// become the old lists and fresh empty lists take their place.
    /// </summary>
    void ClearOldLevel() {
        foreach (Pole pole in oldPoleList) {
            pole.Recycle();
        }
        // The old list and GM's list are the same object until GM.Instance.poleList is replaced
        // below. The last pole, which is the finish line in a non-endless level, is recycled at
        // once rather than kept.
        oldPoleList = GM.Instance.poleList;
        if (oldPoleList.Count > 0) {
            oldPoleList[oldPoleList.Count - 1].Recycle();
            oldPoleList.RemoveAt(oldPoleList.Count - 1);
        }
        GM.Instance.poleList = new List<Pole>();

        foreach (Obstacle t in oldLeftTreeList) {
            t.Recycle();
        }
        oldLeftTreeList = leftTreeList;
        leftTreeList = new List<Obstacle>();

        foreach (Obstacle t in oldRightTreeList) {
            t.Recycle();
        }
        oldRightTreeList = rightTreeList;
        rightTreeList = new List<Obstacle>();

        foreach (Obstacle t in oldObstacleList) {
            t.Recycle();
        }
        oldObstacleList = obstacleList;
        obstacleList = new List<Obstacle>();

        foreach (CliffController cliff in oldCliffList) {
            cliff.RecycleCliff();
        }
        oldCliffList = cliffList;
        cliffList = new List<CliffController>();

        foreach (Deer deer in oldDeerList) {
            deer.RecycleDeer();
        }

        oldDeerList = deerList;
        deerList = new List<Deer>();

        // Bird trees are only dropped from polling here; the trees themselves are recycled later
        // with the old tree lists.
        birdTreeList.Clear();
    }

    /// <summary>
    /// The first call moves the current course into the old lists, and the second recycles it, so
    /// nothing from either course remains.
    /// </summary>
    public void ClearAllLevels() {
        ClearOldLevel();
        ClearOldLevel();
    }

    public void ResetEndlessLevel() {
        ClearAllLevels();
        CreateEndlessLevel(currentEndlessModeIsCrazy);
    }

    /// <summary>
    /// Gate gaps and angles come from the int overload of Range, so they are whole numbers below
    /// their maxima. Gates closer than 15 get their angle cut to two thirds.
    /// </summary>
    void SpawnPoles(int numberOfPoles, int minAngle, int maxAngle, int minDist, int maxDist) {
        int closeCount = 0;
        int closeMaxRand = UnityEngine.Random.Range(3, 8);

        for (int i = 0; i < numberOfPoles; i++) {
            float nextYDist = UnityEngine.Random.Range(minDist, maxDist);
            float nextAngleDist = UnityEngine.Random.Range(minAngle, maxAngle);

            if (nextYDist < 15f) {
                nextAngleDist = nextAngleDist * 2f / 3f;
                closeCount += 1;
            } else {
                closeCount = 0;
            }

            // After more than closeMaxRand consecutive close gates, the gate is rerolled to a 10
            // to 24 gap and an angle of at least 15. For example, with a limit of 4, the fifth
            // close gate in a row is replaced.
            if (closeCount > closeMaxRand) {
                nextYDist = UnityEngine.Random.Range(10, 25);
                nextAngleDist = UnityEngine.Random.Range(15, maxAngle);
                closeCount = 0;
                closeMaxRand = UnityEngine.Random.Range(3, 7);
            }

            SpawnNextFlag(GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position, nextAngleDist, nextYDist);
        }

        if (GM.Instance.timeExtensionMode) {
            // When the record depth lies within 60 units above the new last gate or anywhere
            // higher, the player has not yet reached it, and the record is over 200, the marker is
            // placed on the course line at that depth. Normal and crazy runs keep separate
            // records.
            if (GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position.y - 60f < -ProgressManager.Instance.endlessBestDistance) {
                if (Player.Instance.transform.position.y > -ProgressManager.Instance.endlessBestDistance && !currentEndlessModeIsCrazy) {
                    if (ProgressManager.Instance.endlessBestDistance > 200) {
                        EndingManager.Instance.endlessBestRunLine.transform.position = new Vector2(GetXFromY(-ProgressManager.Instance.endlessBestDistance), -ProgressManager.Instance.endlessBestDistance);
                    }
                }
            }

            if (GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position.y - 60f < -ProgressManager.Instance.endlessHardBestDistance) {
                if (Player.Instance.transform.position.y > -ProgressManager.Instance.endlessHardBestDistance && currentEndlessModeIsCrazy) {
                    if (ProgressManager.Instance.endlessHardBestDistance > 200) {
                        EndingManager.Instance.endlessBestRunLine.transform.position = new Vector2(GetXFromY(-ProgressManager.Instance.endlessHardBestDistance), -ProgressManager.Instance.endlessHardBestDistance);
                    }
                }
            }   
        }
    }

    /// <summary>
    /// Red gates step down and to the left of the previous pole, and blue gates down and to the
    /// right. At a 30 degree angle and a distance of 10, the step is 5 across and 8.66 down.
    /// </summary>
    void SpawnNextFlag(Vector2 point, float angle, float distance) {
        Vector2 nextPolePos;

        // Pickup time rises with angle and distance. At an angle of 20 and a distance of 10 it is
        // 1.35 × 0.49 + 0.5 ≈ 1.16, assuming Map interpolates linearly.
        float pickup = Helper2D.Map(angle, 0, 40, 0.7f, 2f) * 0.49f + distance * 0.05f;

        if (nextFlagColour == FlagColour.red) {
            nextPolePos = new Vector2(point.x - (distance * Mathf.Sin(angle * Mathf.Deg2Rad)), point.y - (distance * Mathf.Cos(angle * Mathf.Deg2Rad)));
            Pole nextPole = redPolePrefab.Spawn(gameRoot, nextPolePos);
            nextPole.Init(pickup);

            GM.Instance.poleList.Add(nextPole);
            nextFlagColour = FlagColour.blue;
            nextPole.ResetLevel();
        } else {
            nextPolePos = new Vector2(point.x + (distance * Mathf.Sin(angle * Mathf.Deg2Rad)), point.y - (distance * Mathf.Cos(angle * Mathf.Deg2Rad)));
            Pole nextPole = bluePolePrefab.Spawn(gameRoot, nextPolePos);
            nextPole.Init(pickup);

            GM.Instance.poleList.Add(nextPole);
            nextFlagColour = FlagColour.red;
            nextPole.ResetLevel();
        }
        APlusTime += pickup;
    }

    /// <summary>
    /// The finish line sits straight below the point, and the angle only scales its time bonus. At
    /// an angle of 0 and a distance of 20 it adds 0.93 + 1 × 20 × 0.017 = 1.27.
    /// </summary>
    Pole SpawnFinishLine(Vector2 point, float angle, float distance) {
        float additionalTime = 0.93f + Helper2D.Map(angle, 0, 40, 1f, 2f) * distance * 0.017f;

        Pole nextPole = finishLinePrefab.Spawn(gameRoot, point + new Vector2(0, -distance));
        GM.Instance.poleList.Add(nextPole);
        APlusTime += additionalTime;

        return nextPole;
    }

    void SpawnObstacles(float minObstacleDist, float maxObstacleDist, int chanceOfIce, int chanceOfDeepSnow, int chanceOfTree, int chanceOfCliff) {
        // The first obstacle is always at least 20 units below the player.
        float nextYVal = Mathf.Min(lastObstacleHeight - UnityEngine.Random.Range(minObstacleDist, maxObstacleDist), Player.Instance.transform.position.y - 20f);

        // Obstacles are spaced down to the second-to-last pole, or to 20 units above the only pole
        // when there is just one.
        while ((GM.Instance.poleList.Count == 1 && nextYVal > GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position.y + 20f) || (GM.Instance.poleList.Count > 1 && nextYVal > GM.Instance.poleList[GM.Instance.poleList.Count - 2].transform.position.y)) {
            // Weighted pick. With weights ice 2, snow 1, tree 3, cliff 0, rolls 0 and 1 give ice,
            // 2 gives snow and 3 to 5 give a tree. If every weight is 0, Range(0, 0) gives 0, no
            // branch matches, and the loop only steps down.
            int randTerrain = UnityEngine.Random.Range(0, chanceOfIce + chanceOfDeepSnow + chanceOfTree + chanceOfCliff);

            if (randTerrain < chanceOfIce) {
                SpawnIceSafely(nextYVal);
            } else if (randTerrain < chanceOfIce + chanceOfDeepSnow) {
                SpawnDeepSnowSafely(nextYVal);
            } else if (randTerrain < chanceOfIce + chanceOfDeepSnow + chanceOfTree) {
                SpawnObstacleTree(nextYVal);
            } else if (randTerrain < chanceOfIce + chanceOfDeepSnow + chanceOfTree + chanceOfCliff) {
                SpawnCliffSafely(nextYVal);
            }
            nextYVal -= UnityEngine.Random.Range(minObstacleDist, maxObstacleDist);
        }
    }

    void SpawnSideTrees(float widthMin, float widthMax) {
        float distForTreeXSmall = 1.5f;
        List<Vector2> randomWidthYPos = new List<Vector2>();
        // Width control points are placed every 40 units, starting from the current gap between
        // the last left and last right tree. One extra point past the last pole guarantees the
        // index + 1 lookup below always has a point.
        float prevY = leftTreeList[leftTreeList.Count - 1].transform.position.y;

        randomWidthYPos.Add(new Vector2(Mathf.Abs(leftTreeList[leftTreeList.Count - 1].transform.position.x - rightTreeList[rightTreeList.Count - 1].transform.position.x), prevY));

        float nextRWY = prevY - 40f;
        while (nextRWY > GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position.y) {
            randomWidthYPos.Add(new Vector2(UnityEngine.Random.Range(widthMin, widthMax), nextRWY));
            nextRWY -= 40f;
        }
        randomWidthYPos.Add(new Vector2(UnityEngine.Random.Range(widthMin, widthMax), randomWidthYPos[randomWidthYPos.Count - 1].y - 40f));

        int randomWidthYPosCount = 0;

        float nextLTYVal = leftTreeList[leftTreeList.Count - 1].transform.position.y - 2f;
        while (nextLTYVal > GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position.y) {
            // The control-point index advances once the walk passes the next point. Tree spacing
            // is well under 40 units, so a single increment per step keeps up.
            if (nextLTYVal < randomWidthYPos[randomWidthYPosCount + 1].y) {
                randomWidthYPosCount++;
            }

            float currentYWidth = Helper2D.Map(nextLTYVal, randomWidthYPos[randomWidthYPosCount].y, randomWidthYPos[randomWidthYPosCount + 1].y, randomWidthYPos[randomWidthYPosCount].x, randomWidthYPos[randomWidthYPosCount + 1].x);
            // Left trees stand half the interpolated width left of the course line, with a jitter
            // of up to 1.5 units. GetXFromY also refreshes the pole boxes checked a few lines
            // down.
            Vector2 nextSpawnPos = new Vector2(GetXFromY(nextLTYVal) - currentYWidth / 2f - UnityEngine.Random.Range(-1.5f, 1.5f), nextLTYVal);
            Obstacle lastExistingTree = leftTreeList[leftTreeList.Count - 1];

            if (lastExistingTree != null) {
                if (nextSpawnPos.x > lastExistingTree.transform.position.x - 2f && nextSpawnPos.x < lastExistingTree.transform.position.x + 2f) {
                    // Move point away from previous one
                    nextSpawnPos -= (Vector2.right * 4f);
                }
            }

            Rect upperPoleQuadrant = new Rect(exactUpperPolePos.x - 2f, exactUpperPolePos.y - 9f, 4f, 9f);
            Rect upperUpperPoleQuadrant = new Rect(exactUpperUpperPolePos.x - 2f, exactUpperUpperPolePos.y - 9f, 4f, 9f);
            // Trees that would land in the box below either of the two poles above are pushed 3
            // units further out. The optional background trees have no collider, and because a
            // negative y is subtracted they sit 1.1 to 2.1 scaled units above the main tree.
            if (!upperPoleQuadrant.Contains(nextSpawnPos) && !upperUpperPoleQuadrant.Contains(nextSpawnPos)) {
                leftTreeList.Add(SpawnRandomTree(nextSpawnPos, true));

                if (UnityEngine.Random.Range(0, 2) == 1) {
                    leftTreeList.Add(SpawnRandomTree(nextSpawnPos - new Vector2(UnityEngine.Random.Range(1, 4), -UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
                if (UnityEngine.Random.Range(0, 4) == 1) {
                    leftTreeList.Add(SpawnRandomTree(nextSpawnPos - new Vector2(UnityEngine.Random.Range(6, 8), -UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
            } else {
                leftTreeList.Add(SpawnRandomTree(nextSpawnPos - new Vector2(3, 0f), true));
                if (UnityEngine.Random.Range(0, 2) == 1) {
                    leftTreeList.Add(SpawnRandomTree(nextSpawnPos - new Vector2(UnityEngine.Random.Range(4, 8), -UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
                if (UnityEngine.Random.Range(0, 4) == 1) {
                    leftTreeList.Add(SpawnRandomTree(nextSpawnPos - new Vector2(UnityEngine.Random.Range(9, 11), -UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
            }

            // Spacing factor random walk: it moves by 0.08 toward a random value between 1 and
            // 1.5, then gets overridden to 1.4 in corridors narrower than 8, or to 2.5 while only
            // one pole exists.
            float randDistXorY = UnityEngine.Random.Range(1f, 1.5f);
            if (randDistXorY < distForTreeXSmall) {
                distForTreeXSmall -= 0.08f;
            } else {
                distForTreeXSmall += 0.08f;
            } 
            if (currentYWidth < 8f) {
                distForTreeXSmall = 1.4f;
            } else if (GM.Instance.poleList.Count == 1) {
                distForTreeXSmall = 2.5f;
            } else if (UnityEngine.Random.Range(0, 1000) == 1 || (Singleton<MapSpawner>.Instance.challengeMountainActive && (GM.Instance.currentLevel == 5 || GM.Instance.currentLevel == 12 || GM.Instance.currentLevel == 18 || GM.Instance.currentLevel == 26 || GM.Instance.currentLevel == 35)) && UnityEngine.Random.Range(0, 10) == 1) {
                int randNumOfDeers = UnityEngine.Random.Range(0, 4);
                int numOfDeers = 1;
                // The roll is 0 to 3; a 2 or 3 is used directly and anything else gives one deer,
                // so half the time there is a single deer.
                if (randNumOfDeers == 2 || randNumOfDeers == 3) {
                    numOfDeers = randNumOfDeers;
                }
                // Deer start inside the corridor, at least 4 units from the left tree line, and
                // are stacked about 2 units apart in y. They run toward a point 3 units outside
                // that line with direction 1.
                Vector2 originalSpot = new Vector2(UnityEngine.Random.Range(nextSpawnPos.x + 4f, nextSpawnPos.x + currentYWidth - 4f), nextSpawnPos.y + 0.5f);
                Vector2 deerRunPoint = new Vector2(nextSpawnPos.x - 3f, nextSpawnPos.y + 0.5f);
                for (int j = 0; j < numOfDeers; j++) {
                    Deer currentDeer = DeerPrefab.Spawn(gameRoot);
                    currentDeer.RestartDeer(originalSpot + new Vector2(UnityEngine.Random.Range(-2f, 2f), j*2 + UnityEngine.Random.Range(0f, 1f)) , deerRunPoint, 1);
                    deerList.Add(currentDeer);
                }
            }

            nextLTYVal -= UnityEngine.Random.Range(2.01f, 4.3f)*distForTreeXSmall;
        }

        // The right wall mirrors the left, reusing the same width control points and restarting
        // the spacing factor and control-point index.
        distForTreeXSmall = 1.5f;
        randomWidthYPosCount = 0;
        float nextRTYVal = rightTreeList[rightTreeList.Count - 1].transform.position.y - 2f;
        while (nextRTYVal > GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position.y) {
            if (nextRTYVal < randomWidthYPos[randomWidthYPosCount + 1].y) {
                randomWidthYPosCount++;
            }

            float currentYWidth = Helper2D.Map(nextRTYVal, randomWidthYPos[randomWidthYPosCount].y, randomWidthYPos[randomWidthYPosCount + 1].y, randomWidthYPos[randomWidthYPosCount].x, randomWidthYPos[randomWidthYPosCount + 1].x);
            Vector2 nextSpawnPos = new Vector2(GetXFromY(nextRTYVal) + currentYWidth / 2f + UnityEngine.Random.Range(-1.5f, 1.5f), nextRTYVal);
            Obstacle lastExistingTree = rightTreeList[rightTreeList.Count - 1];

            if (lastExistingTree != null) {
                if (nextSpawnPos.x > lastExistingTree.transform.position.x - 2f && nextSpawnPos.x < lastExistingTree.transform.position.x + 2f) {
                    // Move point away from previous one
                    nextSpawnPos += (Vector2.right * 4f);
                }
            }

            Rect upperPoleQuadrant = new Rect(exactUpperPolePos.x - 2f, exactUpperPolePos.y - 9f, 4f, 9f);
            Rect upperUpperPoleQuadrant = new Rect(exactUpperUpperPolePos.x - 2f, exactUpperUpperPolePos.y - 9f, 4f, 9f);
            if (!upperPoleQuadrant.Contains(nextSpawnPos) && !upperUpperPoleQuadrant.Contains(nextSpawnPos)) {
                rightTreeList.Add(SpawnRandomTree(nextSpawnPos, true));

                if (UnityEngine.Random.Range(0, 2) == 1) {
                    rightTreeList.Add(SpawnRandomTree(nextSpawnPos + new Vector2(UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
                if (UnityEngine.Random.Range(0, 4) == 1) {
                    rightTreeList.Add(SpawnRandomTree(nextSpawnPos + new Vector2(UnityEngine.Random.Range(6, 8), UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
            } else {
                rightTreeList.Add(SpawnRandomTree(nextSpawnPos + new Vector2(3, 0f), true));
                if (UnityEngine.Random.Range(0, 2) == 1) {
                    rightTreeList.Add(SpawnRandomTree(nextSpawnPos + new Vector2(UnityEngine.Random.Range(4, 8), UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
                if (UnityEngine.Random.Range(0, 4) == 1) {
                    rightTreeList.Add(SpawnRandomTree(nextSpawnPos + new Vector2(UnityEngine.Random.Range(9, 11), UnityEngine.Random.Range(1.1f, 2.1f))*distForTreeXSmall, false));
                }
            }

            float randDistXorY = UnityEngine.Random.Range(1f, 1.5f);
            if (randDistXorY < distForTreeXSmall) {
                distForTreeXSmall -= 0.08f;
            } else {
                distForTreeXSmall += 0.08f;
            } 

            if (currentYWidth < 8f) {
                distForTreeXSmall = 1.4f;
            } else if (GM.Instance.poleList.Count == 1) {
                distForTreeXSmall = 2.5f;
            } else if (UnityEngine.Random.Range(0, 1000) == 1 || (Singleton<MapSpawner>.Instance.challengeMountainActive && (GM.Instance.currentLevel == 5 || GM.Instance.currentLevel == 12 || GM.Instance.currentLevel == 18 || GM.Instance.currentLevel == 26 || GM.Instance.currentLevel == 35)) && UnityEngine.Random.Range(0, 10) == 1) {
                int randNumOfDeers = UnityEngine.Random.Range(0, 4);
                int numOfDeers = 1;
                if (randNumOfDeers == 2 || randNumOfDeers == 3) {
                    numOfDeers = randNumOfDeers;
                }
                // Deer on the right start inside the corridor and run toward a point 3 units right
                // of the tree line, with direction -1.
                Vector2 originalSpot = new Vector2(UnityEngine.Random.Range(nextSpawnPos.x - 4f, nextSpawnPos.x - currentYWidth + 4f), nextSpawnPos.y + 0.5f);
                Vector2 deerRunPoint = new Vector2(nextSpawnPos.x + 3f, nextSpawnPos.y + 0.5f);
                for (int j = 0; j < numOfDeers; j++) {
                    Deer currentDeer = DeerPrefab.Spawn(gameRoot);
                    currentDeer.RestartDeer(originalSpot + new Vector2(UnityEngine.Random.Range(-2f, 2f), j*2 + UnityEngine.Random.Range(0f, 1f)) , deerRunPoint, -1);
                    deerList.Add(currentDeer);
                }
            }

            nextRTYVal -= UnityEngine.Random.Range(2.01f, 4.3f)*distForTreeXSmall;
        }
    }


    /// <summary>
    /// Returns the course-line x at a given y by interpolating between the two poles around it;
    /// with fewer than two poles it returns 0. As a side effect it updates the two pole positions
    /// SpawnSideTrees uses for its exclusion boxes.
    /// </summary>
    public float GetXFromY(float yVal) {
        if (GM.Instance.poleList.Count > 1) {
            int counter = 1;
            // Finds the first pole from index 1 onward whose y is not above yVal, or stops at the
            // last pole, so depths past the end extrapolate from the final pair.
            while ((GM.Instance.poleList.Count - 1) > counter && GM.Instance.poleList[counter].transform.position.y > yVal) {
                counter++;
            }

            Vector2 lastPolePos = GM.Instance.poleList[counter - 1].transform.position;
            Vector2 nextPolePos = GM.Instance.poleList[counter].transform.position;

            exactUpperPolePos = lastPolePos;

            if (counter >= 2) {
                exactUpperUpperPolePos = GM.Instance.poleList[counter - 2].transform.position;
            }

            // The poles are nudged 1 unit apart, in opposite directions that depend on the upper
            // pole's colour. With a red pole at (0, 0) and the next at (6, -10), y = -5 gives x =
            // 3, midway between -1 and 7.
            if (GM.Instance.poleList[counter - 1].colour == FlagColour.red) {
                lastPolePos.x -= 1;
                nextPolePos.x += 1;
            } else {
                lastPolePos.x += 1;
                nextPolePos.x -= 1;
            }

            float resultingX = Helper2D.Map(yVal, lastPolePos.y, nextPolePos.y, lastPolePos.x, nextPolePos.x);

            return resultingX;
        } else {
            return 0f;
        }
    }

    /// <summary>
    /// The int Range excludes its upper bound, so the last tree prefab is never picked here;
    /// SpawnObstacleTree uses it alone on certain levels.
    /// </summary>
    Obstacle SpawnRandomTree(Vector2 point, bool colliderOn) {
        Obstacle newTree;
        if (!Singleton<MapSpawner>.Instance.challengeMountainActive) {
            // Positions snap to a 0.125 grid: x = 3.3 gives 26.4, which rounds to 26, giving 3.25.
            newTree = treePrefabs[UnityEngine.Random.Range(0, treePrefabs.Length - 1)].Spawn(gameRoot, new Vector2(Mathf.RoundToInt(point.x / 0.125f) * 0.125f, Mathf.RoundToInt(point.y / 0.125f) * 0.125f));
        } else {
            newTree = gnarlyTreePrefabs[UnityEngine.Random.Range(0, treePrefabs.Length - 1)].Spawn(gameRoot, new Vector2(Mathf.RoundToInt(point.x / 0.125f) * 0.125f, Mathf.RoundToInt(point.y / 0.125f) * 0.125f));
        }

        newTree.zDepth.Refresh();

        newTree.GetComponent<BoxCollider2D>().enabled = colliderOn;

        return newTree;
    }

    /// <summary>
    /// Places a cluster of 3 or 4 trees (a single tree while only one pole exists). The first tree
    /// goes near the course line, and each next one is offset from the previous tree.
    /// </summary>
    void SpawnObstacleTree(float yVal) {
        Vector2 nextPoint = Vector2.zero;
        int difference = 0;
        bool first = true;
        int randIter = UnityEngine.Random.Range(2, 4);
        if (GM.Instance.poleList.Count == 1) {
            randIter = 0;
        }

        Vector2 prevPoint = Vector2.zero;

        for (int i = 0; i <= randIter; i++) {
            int isCloseToExistingTree = 1;
            // Rerolls until the tree is outside every pole's box (3 units either side, from 11
            // below to 2 above) and at least 3 units from the previous tree. Every tree rerolls at
            // least once, since the previous point starts equal to the current one.
            while (isCloseToExistingTree > 0 || Vector2.Distance(prevPoint, nextPoint) < 3f) {
                if (first) {
                    nextPoint = new Vector2(GetXFromY(yVal), yVal) + (UnityEngine.Random.insideUnitCircle * 8f);
                } else {
                    // Each reroll pushes later trees further down, because difference grows by 2
                    // per try and is reset for the next tree.
                    nextPoint = nextPoint + (UnityEngine.Random.insideUnitCircle * 6f) -  new Vector2(0, difference);
                }
                yVal -= 2;

                difference += 2;
                isCloseToExistingTree = 0;

                foreach (Pole pole in GM.Instance.poleList) {
                    if (nextPoint.x > pole.transform.position.x - 3f && nextPoint.x < pole.transform.position.x + 3f) {
                        if (nextPoint.y < pole.transform.position.y + 2f && nextPoint.y > pole.transform.position.y - 11f) {
                            isCloseToExistingTree += 1;
                        }
                    }
                }
            }

            // Trees below the last pole are dropped, but their point still becomes the reference
            // for the next tree and for lastObstacleHeight.
            if (GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position.y < nextPoint.y) {
                if (GM.Instance.currentLevel >= 473 && GM.Instance.currentLevel <= 484 && !Singleton<MapSpawner>.Instance.challengeMountainActive) {
                    Obstacle nextTree = treePrefabs[(treePrefabs.Length-1)].Spawn(gameRoot, new Vector3(Mathf.RoundToInt(nextPoint.x / 0.125f) * 0.125f, Mathf.RoundToInt(nextPoint.y / 0.125f) * 0.125f, 0.5f));
                    obstacleList.Add(nextTree);
                    // On levels 473 to 484 outside the challenge mountain, a single last-prefab
                    // tree at z 0.5 ends the cluster, because setting i past randIter exits the
                    // loop.
                    i = 10;
                } else {
                    obstacleList.Add(SpawnRandomTree(nextPoint, true));
                }
            }

            prevPoint = nextPoint;
            difference = 0;
            first = false;
        }

        lastObstacleHeight = nextPoint.y;
    }

    /// <summary>
    /// Each retry slides the candidate 2 units further down until a point within 8 units of the
    /// course line is at least 4 from every pole.
    /// </summary>
    void SpawnDeepSnowSafely(float yVal) {
        Vector2 nextPoint = Vector2.zero;
        int isCloseToExistingTree = 1;
        while (isCloseToExistingTree > 0) {
            nextPoint = new Vector2(GetXFromY(yVal), yVal) + (UnityEngine.Random.insideUnitCircle*8f);
            yVal -= 2;

            isCloseToExistingTree = 0;
            foreach (Pole pole in GM.Instance.poleList) {
                if (Vector2.Distance(pole.transform.position, nextPoint) < 4f) {
                    isCloseToExistingTree += 1;
                }
            }
        }

        obstacleList.Add(deepSnowPrefab.Spawn(gameRoot, new Vector3(nextPoint.x, nextPoint.y, .1f)));
        lastObstacleHeight = nextPoint.y;
    }

    void SpawnIceSafely(float yVal) {
        Vector2 nextPoint = Vector2.zero;
        int isCloseToExistingTree = 4;
        // Ice accepts a spot with at most one pole within 8 units. It is kept only above the
        // second-to-last pole; otherwise it is dropped and lastObstacleHeight stays unchanged.
        while (isCloseToExistingTree > 1) {
            nextPoint = new Vector2(GetXFromY(yVal), yVal) + (UnityEngine.Random.insideUnitCircle*5f);
            yVal -= 2;

            isCloseToExistingTree = 0;
            foreach (Pole pole in GM.Instance.poleList) {
                if (Vector2.Distance(pole.transform.position, nextPoint) < 8f) {
                    isCloseToExistingTree += 1;
                }
            }
        }

        if (nextPoint.y > GM.Instance.poleList[Mathf.Max(GM.Instance.poleList.Count - 2, 0)].transform.position.y) {
            obstacleList.Add(icySnowPrefab.Spawn(gameRoot, new Vector3(nextPoint.x, nextPoint.y, .1f)));
            lastObstacleHeight = nextPoint.y;
        }
    }

    void SpawnCliffSafely(float yVal) {
        CliffController nextCliff;
        int isCloseToExistingTree = 4;
        while (isCloseToExistingTree > 2) {
            // Moves down 4 units at a time until at most two poles lie within 10 units vertically
            // of the cliff row.
            yVal -= 4;

            isCloseToExistingTree = 0;
            foreach (Pole pole in GM.Instance.poleList) {
                if (Mathf.Abs(pole.transform.position.y - yVal) < 10f) {
                    isCloseToExistingTree += 1;
                }
            }
        }

        if (yVal > GM.Instance.poleList[Mathf.Max(GM.Instance.poleList.Count - 2, 0)].transform.position.y) {
            // Setup
            int dir = UnityEngine.Random.Range(-25, 25);
            // Offset from the course line by -25 to 24 units. Mathf.Sign returns 1 for 0, so a
            // zero offset still gets a facing.
            nextCliff = cliffControllerPrefab.Spawn(gameRoot, new Vector2(GetXFromY(yVal) - dir, yVal));
            nextCliff.Init((int)Mathf.Sign(dir));
            bool cliffBadPlacement = false;
            // The cliff always drops at least 1 unit, then keeps dropping until it overlaps no
            // pole.
            while (!cliffBadPlacement) {
                nextCliff.transform.position -= new Vector3(0, 1f, 0);
                cliffBadPlacement = true;
                foreach (Pole pole in GM.Instance.poleList) {
                    if (nextCliff.CheckCollide(pole.transform.position)) {
                        cliffBadPlacement = false;
                    }
                }
            }
            // Remove close trees
            foreach (Obstacle obstacle in leftTreeList.AsEnumerable().Reverse()) {
                if (obstacle.transform.position.y < (yVal + 20f) && obstacle.transform.position.y > (yVal - 15f)) {
                    if (nextCliff.CheckCollide(obstacle.transform.position)) {
                        leftTreeList.Remove(obstacle);
                        birdTreeList.Remove(obstacle);
                        obstacle.Recycle();
                    }
                }
            }
            foreach (Obstacle obstacle in rightTreeList.AsEnumerable().Reverse()) {
                if (obstacle.transform.position.y < (yVal + 20f) && obstacle.transform.position.y > (yVal - 15f)) {
                    if (nextCliff.CheckCollide(obstacle.transform.position)) {
                        rightTreeList.Remove(obstacle);
                        birdTreeList.Remove(obstacle);
                        obstacle.Recycle();
                    }
                }
            }
            cliffList.Add(nextCliff);
            // Measured from the cliff's final lowered position, so the next obstacle starts below
            // the cliff.
            lastObstacleHeight = nextCliff.transform.position.y - 4f;
        }
    }

    /// <summary>
    /// Calls the no-argument RestartDeer on every deer spawned for the current level.
    /// </summary>
    public void ResetDeers() {
        for (int i = 0; i < deerList.Count; i++) {
            deerList[i].RestartDeer();
        }
    }
}
