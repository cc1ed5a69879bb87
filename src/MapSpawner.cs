/*
 * Builds the level-select map for two mountain layouts, a default one and a challenge one chosen
 * by challengeMountainActive, from binary TextAssets that hold button positions, cliff tiles and
 * per-cell tree types. GenerateMap reads the button data first, because LoadButtons sets height
 * and hardHeight, which size the tree and cliff grids; it then reads cliffs and trees. Only fixed
 * windows of objects around targetButton are shown: 16 buttons, 15 lines, 540 cliffs and 600
 * trees. Switching mountain reloads these windows, reuses the existing objects and hands the
 * window bounds to the camera target. The Spawn and Write methods build a random layout in the
 * scene and write it to .bytes files in the formats the Load methods read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class MapSpawner : Singleton<MapSpawner>
{

	/// <summary>
	/// When true, every accessor below reads the challenge arrays; otherwise they read the default
	/// arrays, which infinite mode also uses.
	/// </summary>
	public bool challengeMountainActive;
	/// <summary>
	/// Has no data of its own; in the shown code it makes LoadButtons target button 0 and sets the
	/// camera's lower limit 50 units under its upper one.
	/// </summary>
	public bool infiniteMountainActive;
	public Transform worldParent;
	public GameObject levelButton;
	public RandomSprite[] treePrefabs;
	public CliffTile cliffTilePrefab;
	public GameObject pathPrefab;
	public Transform canvas;
	public GameObject linePathPrefab;

	/// <summary>
	/// Index of the button the loaded windows are centred on. LoadButtons sets it and LoadCliffs
	/// and LoadTrees read it, so LoadButtons must run first.
	/// </summary>
	int targetButton;

	/// <summary>
	/// Set at the end of LoadButtons from the last button's y plus 1000; GenerateMap sizes grid and
	/// cliffGrid from it.
	/// </summary>
	int height;
	int hardHeight;
	/// <summary>
	/// World units across the map, centred on x = 0, so columns start at -210 (integer division of
	/// width by 2).
	/// </summary>
	int width = 420;
	float gridSize = 18;
	float cliffGridSize = 3.3f;
	/// <summary>
	/// Tree cells used during generation. SpawnTreeInSquare skips any non-null entry, and
	/// SpawnCliffAtGrid fills the cells under cliffs with treePrefabs[1].
	/// </summary>
	RandomSprite[,] grid;
	[HideInInspector]
	public List<CliffTile> activeCliffs = new List<CliffTile>();
	[HideInInspector]
	public List<RandomSprite> activeTrees = new List<RandomSprite>();
	CliffTile[,] cliffGrid;
	int challengeTarget = -1;
	/// <summary>
	/// Default-mountain button recorded when switching to another mountain; -1 means none, and
	/// LoadButtons then falls back to the highest level reached.
	/// </summary>
	int zenTarget = -1;
	int levelCount = 842;
	List<GameObject> buttons = new List<GameObject>();

	public TextAsset treeData;
	public TextAsset treeDataHard;
	BinaryWriter treeWriter;
	GameObject tree;
	public TextAsset cliffData;
	public TextAsset cliffDataHard;
	Cliff[] zenCliffDataArray;
	Cliff[] hardCliffDataArray;
	/// <summary>
	/// The accessor pairs below pick the challenge or default array by challengeMountainActive, so
	/// flipping that flag changes what every Load method reads.
	/// </summary>
	public Cliff GetCliffDataAtIndex (int i) {
		if (challengeMountainActive) {
			return hardCliffDataArray [i];
		} else {
			return zenCliffDataArray [i];
		}
	}
	public int GetCliffDataLength () {
		if (challengeMountainActive) {
			return hardCliffDataArray.Length;
		} else {
			return zenCliffDataArray.Length;
		}
	}

	Vector2 [] zenTreePositions;
	Vector2 [] hardTreePosition;
	byte [] zenTreeTypes;
	byte [] hardTreeTypes;
	public Vector2 GetTreePositionAtIndex (int i) {
		if (challengeMountainActive) {
			return hardTreePosition [i];
		} else {
			return zenTreePositions [i];
		}
	}

	public int GetTreePositionsLength () {
		if (challengeMountainActive) {
			return hardTreePosition.Length;
		} else {
			return zenTreePositions.Length;
		}
	}
		
	public byte GetTreeTypeAtIndex (int i) {
		if (challengeMountainActive) {
			return hardTreeTypes [i];
		} else {
			return zenTreeTypes [i];
		};
	}

	public TextAsset buttonData;
	public TextAsset buttonDataHard;
	Vector2 [] zenButtonPositions;
	Vector2 [] hardButtonPositions;
	[HideInInspector]
	public List<GameObject> activeButtons;
	[HideInInspector]
	public List<GameObject> activeLines;
	public MapCameraTarget cameraTarget;
	public Vector2 GetButtonPositionAtIndex (int i) {
		// A negative index reads the first button; for example, -1 gives index 0.
		i = Mathf.Max(0, i);
		if (challengeMountainActive) {
			return hardButtonPositions [i];
		} else {
			return zenButtonPositions [i];
		};
	}

	public int GetButtonPositionsLength () {
		if (challengeMountainActive) {
			return hardButtonPositions.Length;
		} else {
			return zenButtonPositions.Length;
		}
	}
	/// <summary>
	/// Positions of the two buttons above and the two below the last y passed to GetXFromY;
	/// SpawnTreeInSquare reads them right after that call to keep trees away from buttons.
	/// </summary>
	Vector2 buttonAbove;
	Vector2 buttonAboveAbove;
	Vector2 buttonBelow;
	Vector2 buttonBelowBelow;

	// Use this for initialization
	void Start () {
		GenerateMap();
	}

	/// <summary>
	/// Order matters here: LoadButtonsData sets height through LoadButtons before the grids are
	/// sized from it, and also sets targetButton, which LoadCliffsData and LoadTreesData use to
	/// centre their windows.
	/// </summary>
	public void GenerateMap () {
		LoadButtonsData();
		// With width 420 and gridSize 18 the tree grid has 24 columns, and at 3.3 units the cliff
		// grid has 128. LoadTreesData reads one byte per tree cell, so these sizes must match the
		// data file.
		grid = new RandomSprite[Mathf.CeilToInt(width / gridSize),Mathf.CeilToInt(height / gridSize)];
		cliffGrid = new CliffTile[Mathf.CeilToInt(width / cliffGridSize),Mathf.CeilToInt(height / cliffGridSize)];
		LoadCliffsData();
		LoadTreesData();

	}

	/// <summary>
	/// Generates levelCount buttons zigzagging down the map and fills buttons for GetXFromY. It
	/// writes all but the last button to buttondata.bytes as an int count followed by x, y float
	/// pairs, the format LoadButtonsData reads.
	/// </summary>
	void SpawnLevels () {
		int levelNum = 0;
		int direction = 1;
		Vector2 startPos = new Vector2(14f,0f);
		float angle;
		float length;
		float edgeDistX = 130;
		GameObject lastObj = null;
		treeWriter = new BinaryWriter(new FileStream("buttondata.bytes", FileMode.Create));
		treeWriter.Write(levelCount - 1);
		for (int i = 0; i < levelCount; i++)
		{
			// Level 0 sits at the start point because angle and length are 0. Level 1 uses a
			// narrower turn of 30 to 39 degrees, and later levels use 30 to 79 degrees and 80 to
			// 139 units, since int Random.Range excludes its maximum.
			if (i > 1) {
				angle = Random.Range (30,80);
				length = Random.Range (80,140);
			} else if (i == 1) {
				angle = Random.Range (30,40);
				length = Random.Range (80,140);
			} else {
				angle = 0;
				length = 0;
			}

			// The angle is measured from straight down, so y falls by length times cos(angle) and
			// x moves sideways in the current direction.
			Vector2 newPos = new Vector2(startPos.x + direction * length * Mathf.Sin(angle * Mathf.Deg2Rad), startPos.y - length * Mathf.Cos(angle * Mathf.Deg2Rad));
			// Keeps x within 80 units of the centre (210 minus edgeDistX 130). The angle drops by
			// 10 degrees until the point is back inside, then the zigzag turns. Example: from x 60
			// heading right with length 100 and angle 50, x would be 136.6; angles 40, 30 and 20
			// still overshoot, and 10 gives about 77.4.
			if (newPos.x > width / 2 - edgeDistX || newPos.x < -width /2 + edgeDistX) {
				while (newPos.x > width / 2 - edgeDistX || newPos.x < -width /2 + edgeDistX) {
					angle -= 10;
					newPos = new Vector2(startPos.x + direction * length * Mathf.Sin(angle * Mathf.Deg2Rad), startPos.y - length * Mathf.Cos(angle * Mathf.Deg2Rad));
				}
				direction *= -1;
			}	
			// The header count is levelCount - 1, so the last generated button is left out of the
			// file.
			if (i < levelCount - 1) {
				treeWriter.Write(newPos.x);
				treeWriter.Write(newPos.y);
			}
			GameObject levelObj = Instantiate(levelButton);
			levelObj.transform.SetParent(canvas,false);
			levelObj.transform.position = newPos;
			startPos = newPos;
			levelObj.GetComponent<MapLevelButton>().levelNum = levelNum;
			levelNum++;
			buttons.Add(levelObj);
			// Each button after the first gets a line sprite at the midpoint, stretched in y to
			// the gap between the two buttons and rotated to join them.
			if (lastObj != null) {
				Vector3 midPoint = (levelObj.transform.position + lastObj.transform.position) / 2;
				GameObject line = Instantiate (linePathPrefab, midPoint, Quaternion.identity) as GameObject;
				line.transform.localScale = new Vector3(10, Vector2.Distance(levelObj.transform.position, lastObj.transform.position), 1);
				//get the angle between the points
				float angle2 = Mathf.Atan2(lastObj.transform.position.y - levelObj.transform.position.y, lastObj.transform.position.x - levelObj.transform.position.x) * Mathf.Rad2Deg - 90; //Subtract 90 degrees because the pivot of the line has to be set at the beginning
				//set the angle to the line
				line.transform.SetEulerZ(angle2);
			}
			lastObj = levelObj;
		}
		treeWriter.Close();
	}

	/// <summary>
	/// Writes treedata.bytes as an int count of cells with a non-zero sprite, then one byte per
	/// cell in row order (y outer, x inner). Empty cells and cells holding a CliffTile are written
	/// as 0; LoadTreesData reads this layout and skips zero bytes.
	/// </summary>
	void WriteTrees () {
		FileStream stream = new FileStream("treedata.bytes", FileMode.Create);
		treeWriter = new BinaryWriter(stream);
		int count = 0;
		for (int y = 0; y < grid.GetLength(1); y++) {
			for (int x = 0; x < grid.GetLength(0); x++) {
				if (grid[x,y] != null && grid[x,y].GetComponent<CliffTile>() == null && grid[x,y].SpriteNum > 0) {		
					count++;
				}	
			}
		}
		Debug.Log("trees: " + count);
		treeWriter.Write(count);
		for (int y = 0; y < grid.GetLength(1); y++) {
			for (int x = 0; x < grid.GetLength(0); x++) {
				// Unlike the counting pass, this writes non-cliff cells even when SpriteNum is 0,
				// which reads back as empty anyway.
				if (grid[x,y] != null && grid[x,y].GetComponent<CliffTile>() == null) {		
					treeWriter.Write((byte)grid[x,y].SpriteNum);
				} else {
					treeWriter.Write((byte)0);
				}	
			}
		}
		treeWriter.Close();
		stream.Close();
	}

	/// <summary>
	/// Writes cliffdata.bytes as an int count, then, for each filled cell in row order, its x, y
	/// and sprite number as ints: the three values LoadCliffsData reads per cliff.
	/// </summary>
	void WriteCliffs () {
		FileStream stream = new FileStream("cliffdata.bytes", FileMode.Create);
		treeWriter = new BinaryWriter(stream);
		int count = 0;
		for (int y = 0; y < cliffGrid.GetLength(1); y++) {
			for (int x = 0; x < cliffGrid.GetLength(0); x++) {
				if (cliffGrid[x,y] != null) {
					count++;
				}	
			}
		}
		treeWriter.Write(count);
		for (int y = 0; y < cliffGrid.GetLength(1); y++) {
			for (int x = 0; x < cliffGrid.GetLength(0); x++) {
				if (cliffGrid[x,y] != null) {
					treeWriter.Write(x);
					treeWriter.Write(y);
					// Dark tiles store their sprite number plus 88, so darkness travels inside
					// that single int, which LoadCliffs later passes to InitFromLoad.
					if (!cliffGrid[x,y].isDark) {
						treeWriter.Write(cliffGrid[x,y].spriteNum);
					} else {
						treeWriter.Write(cliffGrid[x,y].spriteNum + 88);
					}
				}	
			}
		}
		treeWriter.Close();
		stream.Close();
		Debug.Log("Write Cliffs");
	}
	/// <summary>
	/// Rows 10 to 39 get scattered single trees at one-in-nine odds. From row 40 down, each seed
	/// has one-in-eight odds and may spread into a forest. Rows above 10 stay bare.
	/// </summary>
	void SpawnTrees () {
		for (int y = 10; y < grid.GetLength(1); y++) {
			for (int x = 0; x < grid.GetLength(0); x++) {
				if (y < 40) {
					SpawnTreeInSquare (x,y,9,false);
				} else {
					SpawnTreeInSquare (x,y,8,true);
				}
			}
		}
	}

	/// <summary>
	/// Returns the entry just before the first one whose y is below target, clamped to 0, or the
	/// last index if no entry is below. Example: ys 0, -10, -20 with target -15 stop at index 2 and
	/// return 1.
	/// </summary>
	int FindClosest (Vector2 [] data, float target) {
		for (int i = 0; i < data.Length; i++) {
			if (data[i].y < target) {
				return Mathf.Max(0,i - 1);
			}
		}
		return data.Length - 1;
	}

	/// <summary>
	/// Unlike FindClosest, this returns the first entry below target itself, not the one before it.
	/// </summary>
	int FindClosestCliff (Cliff [] data, float target) {
		for (int i = 0; i < data.Length; i++) {
			if (data[i].yVal < target) {
				return i;
			}
		}
		return data.Length - 1;
	}

	/// <summary>
	/// Starting at cliff row 100 and stepping 55 to 149 rows, starts one cliff per step on the side
	/// away from the path. If the path x is right of centre the cliff starts at the left edge
	/// heading right; otherwise it starts at the right edge heading left. One time in six the start
	/// is pushed 30 to 59 columns inward.
	/// </summary>
	void SpawnCliffs () {
		for (int y = 100; y < cliffGrid.GetLength(1) - 1; y += Random.Range(55,150)) {
			int extraDist = 0;
			if (Random.Range(0,6) == 1) {
				extraDist = Random.Range(30,60);
			} 
			// (0.5 - y) * cliffGridSize is the world y of the row's centre, the same mapping
			// LoadCliffsData uses.
			if (GetXFromY((0.5f - y) * cliffGridSize) > 0) {
				SpawnCliffAtGrid(extraDist,y,true);
			} else {
				SpawnCliffAtGrid(cliffGrid.GetLength(0) - 1- extraDist,y,false);
			}

		}
	}

	/// <summary>
	/// Walks a line of cliff tiles from the start cell toward the path, then sets tile sizes and
	/// colours along it. Nothing spawns unless the start is more than 30 + 8 * 3.3 = 56.4 units
	/// from the path.
	/// </summary>
	void SpawnCliffAtGrid (int startX, int startY, bool goRight) {
		int xDir = -1;
		if (goRight) {
			xDir = 1;
		}
		int yDir = -1;
		if (Random.Range(0,2) == 1) {
			yDir = 1;
		}
		float edge = 30;
		float startXPos = GetXFromY((0.5f - startY) * cliffGridSize);
		if (Mathf.Abs(startXPos - (-width/2 + (0.5f + startX) * cliffGridSize)) > edge + 8 * cliffGridSize) {
			List<CliffTile> cliffs = new List<CliffTile>();
			Vector2 pos = new Vector2(startX,startY);
			int yDirCount = 0;
			// The loop stops once the walk comes within 30 units of the path or lands on a filled
			// cell. If neither move below is possible, pos stays on the tile just placed, which
			// ends the loop.
			while (Mathf.Abs(startXPos - (-width/2 + (0.5f + pos.x) * cliffGridSize)) > edge && cliffGrid[(int)pos.x,(int)pos.y] == null) {

				cliffs.Add((CliffTile) Instantiate(cliffTilePrefab, new Vector2(-width/2 + (0.5f + pos.x) * cliffGridSize, (0.5f - pos.y) * cliffGridSize), Quaternion.identity));
				cliffGrid[(int)pos.x,(int)pos.y] = cliffs[cliffs.Count - 1];
				// Each cliff tile marks its tree cell and the two below it with treePrefabs[1], so
				// SpawnTreeInSquare finds them filled. y - i for i = -2..0 gives rows gridY+2,
				// gridY+1 and gridY.
				Vector2 gridSquare = GetGridSquareCliffGridSquare(new Vector2(pos.x, pos.y));
				for (int i = -2; i < 1; i++) {
					if (gridSquare.y - i >= 0 && gridSquare.y - i < grid.GetLength(1) && grid[(int)gridSquare.x,(int)gridSquare.y - i] == null) {
						grid[(int)gridSquare.x,(int)gridSquare.y - i] = Instantiate(treePrefabs[1]);
					}
				} 
				// Two choices in three step sideways; a vertical step needs choice 2. After two
				// vertical steps in a row the walk must go sideways, so it never climbs more than
				// two cells straight.
				int choice = Random.Range(0,3);
				if ((choice <= 1 || yDirCount >= 2) && pos.x + xDir < cliffGrid.GetLongLength(0) && pos.x + xDir >= 0 && cliffGrid[(int)pos.x + xDir,(int)pos.y] == null) {
					pos = new Vector2(pos.x + xDir, pos.y);
					yDirCount = 0;
				} else if (choice == 2 && yDirCount < 2 && pos.y + yDir < cliffGrid.GetLongLength(1) && pos.y + yDir >= 0 && cliffGrid[(int)pos.x,(int)pos.y + yDir] == null) {
					pos = new Vector2(pos.x, pos.y + yDir);
					yDirCount ++;
				}
				// The path x is recomputed for the new row because the distance check in the loop
				// condition depends on it.
				startXPos = GetXFromY((0.5f - pos.y) * cliffGridSize);
				if (Random.Range(0,20) == 1) {
					yDir *= -1;
				}
			}
			// Sizes ramp up from 0 along the walk. A step up from size s happens with odds of 1 in
			// floor(s/2)+1, so sizes 0 and 1 always grow and the first three tiles get 0, 1 and 2;
			// growth stops at 10.
			int size = 0;
			for (int i = 0; i < cliffs.Count; i++) {
				cliffs[i].Init(size,false,false);
				if (Random.Range(0,Mathf.FloorToInt((float) size/2) + 1) == 0 && size != 10) {
					size++;
				}
			}
			// The backward pass tapers the far end the same way, shrinking tiles larger than the
			// running size until it meets one that is not; setting size to 11 then ends the loop.
			size = 0;
			for (int i = cliffs.Count - 1; i >= 0 && size < 10; i--) {
				if (cliffs[i].size > size) {
					cliffs[i].Init(size,false,false);
					if (Random.Range(0,Mathf.FloorToInt((float) size/2) + 1) == 0) {
						size ++;
					}
				} else {
					size = 11;
				}
			}
			// Colours follow walk order from the start tile. A tile lower than the previous one
			// gets false, a higher one gets true, and a level one copies its neighbour's isDark.
			if (xDir > 0) {
				cliffs[0].ChangeColour(true);
				for (int i = 1; i < cliffs.Count; i++) {
					if (cliffs[i - 1].transform.position.y > cliffs[i].transform.position.y) {
						cliffs[i].ChangeColour(false);
					} else if (cliffs[i - 1].transform.position.y == cliffs[i].transform.position.y) {
						cliffs[i].ChangeColour(cliffs[i-1].isDark);
					} else {
						cliffs[i].ChangeColour(true);
					}
				}
			} else {
				// For a leftward walk the same rule runs from the last tile back to the first.
				cliffs[cliffs.Count - 1].ChangeColour(true);
				for (int i = cliffs.Count - 2; i >= 0; i--) {
					if (cliffs[i + 1].transform.position.y > cliffs[i].transform.position.y) {
						cliffs[i].ChangeColour(false);
					} else if (cliffs[i + 1].transform.position.y == cliffs[i].transform.position.y) {
						cliffs[i].ChangeColour(cliffs[i + 1].isDark);
					} else {
						cliffs[i].ChangeColour(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Converts a cliff cell to the tree cell that contains it. For example, cliff column 10 lies
	/// at 33 units, which is tree column 1 (33 / 18, floored).
	/// </summary>
	Vector2 GetGridSquareCliffGridSquare (Vector2 cliffGridSquare) {
		int gridX = Mathf.FloorToInt(cliffGridSquare.x * cliffGridSize / gridSize);
		int gridY = Mathf.FloorToInt((cliffGridSquare.y * cliffGridSize  / gridSize));
		return new Vector2(gridX,gridY);
	}

	/// <summary>
	/// Places a tree at the cell centre, jittered by up to 7.2 units (gridSize / 2.5). It needs the
	/// cell in range and empty, more than 50 units from the path, more than sqrt(2000) (about 44.7
	/// units) from the four buttons around that row, and a successful 1-in-chance roll.
	/// </summary>
	void SpawnTreeInSquare (int x, int y, int chance, bool forest) {
		float edge = 50;
		if (x < grid.GetLength(0) && x >=0 && y >= 0 && y < grid.GetLength(1)) {
			// GetXFromY must run before the checks, because it also refreshes the four button
			// fields they compare against.
			float startXPos = GetXFromY((0.5f - y) * gridSize);
			Vector2 newPos = new Vector2(-width / 2 + (0.5f + x) * gridSize,(0.5f - y) * gridSize) + Random.insideUnitCircle * gridSize / 2.5f;
			if (Mathf.Abs(startXPos - (-width / 2 + (0.5f + x) * gridSize)) > edge && 
				Vector2.SqrMagnitude(buttonAboveAbove - newPos) > 2000 &&
				Vector2.SqrMagnitude(buttonAbove - newPos) > 2000 && 
				Vector2.SqrMagnitude(buttonBelow - newPos) > 2000 && 
				Vector2.SqrMagnitude(buttonBelowBelow - newPos) > 2000 &&
				grid[x,y] == null && Random.Range(0,chance) == 0) {
				grid[x,y] = (RandomSprite) Instantiate(treePrefabs[0], newPos, Quaternion.identity);
				// z is y times 0.001, so lower trees get a smaller z and the sprites sort by
				// height.
				grid[x,y].transform.SetPosZ(grid[x,y].transform.position.y * 0.001f);
				// Forest trees try to grow into all four neighbours: 1 in 2 for the left cell and
				// the row above, 1 in 3 for the right cell and the row below. Recursion ends at
				// filled cells, the map edge or a failed roll.
				if (forest) {
					SpawnTreeInSquare(x - 1,y,2,true);
					SpawnTreeInSquare(x + 1,y,3,true);
					SpawnTreeInSquare(x,y - 1,2,true);
					SpawnTreeInSquare(x,y + 1,3,true);
				}
			}
			}
	}

	/// <summary>
	/// Expands each non-zero byte of the tree files into a position and a type, in row order. The
	/// int header sizes the arrays and must match the number of non-zero bytes.
	/// </summary>
	void LoadTreesData () {
		Stream stream = new MemoryStream(treeData.bytes);
        BinaryReader reader = new BinaryReader(stream);
		int numTrees = reader.ReadInt32 ();
		zenTreePositions = new Vector2[numTrees];
		zenTreeTypes = new byte[numTrees];
		int index = 0;
		for (int y = 0; y < grid.GetLength(1); y++) {
			for (int x = 0; x < grid.GetLength(0); x++) {
				byte treeType = reader.ReadByte();
				if (treeType > 0) {
					// Each load applies a fresh random jitter, so tree spots shift slightly
					// between sessions; only the cell and the type come from the file.
					zenTreePositions[index] = new Vector2(-width / 2 + (0.5f + x) * gridSize,(0.5f - y) * gridSize) + Random.insideUnitCircle * gridSize / 2.5f;
					zenTreeTypes[index] = treeType;
					index ++;
				}
			}
		}
		stream = new MemoryStream(treeDataHard.bytes);
        reader = new BinaryReader(stream);
		numTrees = reader.ReadInt32 ();
		hardTreePosition = new Vector2[numTrees];
		hardTreeTypes = new byte[numTrees];
		index = 0;
		// The challenge file is walked with its row count taken from hardHeight rather than the
		// grid, so its byte count must match that height.
		for (int y = 0; y < Mathf.CeilToInt(hardHeight / gridSize); y++) {
			for (int x = 0; x < Mathf.CeilToInt(width / gridSize); x++) {
				byte treeType = reader.ReadByte();
				if (treeType > 0) {
					hardTreePosition[index] = new Vector2(-width / 2 + (0.5f + x) * gridSize,(0.5f - y) * gridSize) + Random.insideUnitCircle * gridSize / 2.5f;
					hardTreeTypes[index] = treeType;
					index ++;
				}
			}
		}
		LoadTrees ();
	}

	int currentLevelButton;

	/// <summary>
	/// Shows 600 consecutive trees centred on the tree nearest targetButton's y, clamped to the
	/// array. With refresh, the existing sprites are moved and reskinned in order, which relies on
	/// the previous call having made the same 600.
	/// </summary>
	void LoadTrees (bool refresh = false) {	
		int index = 0;	
		if (challengeMountainActive) {
			index = FindClosest (hardTreePosition, GetButtonPositionAtIndex(targetButton).y);
		} else {
			index = FindClosest (zenTreePositions, GetButtonPositionAtIndex(targetButton).y);
		}
		int trees = 600;
		int top = Mathf.Clamp (index - trees / 2,0, GetTreePositionsLength() - trees);
		cameraTarget.currTreeTop = top;
		cameraTarget.currTreeBot = top + trees - 1;
		List<RandomSprite> oldTrees = activeTrees;
		activeTrees = new List<RandomSprite> ();
		for (int y = 0; y < trees; y++) {
			Vector2 pos = GetTreePositionAtIndex(top + y);
			RandomSprite tree;
			if (refresh) {
				tree = oldTrees [0];
				oldTrees.RemoveAt (0);
			} else {
				tree = (RandomSprite)Instantiate (treePrefabs [0]);
			}
			tree.transform.parent = worldParent;
			tree.transform.localPosition = new Vector3 (pos.x, pos.y, pos.y * 0.001f);
			tree.SwitchSprite (GetTreeTypeAtIndex(top + y));
			activeTrees.Add (tree);
		}
	}

	/// <summary>
	/// Each button file is an int count followed by that many x, y float pairs, as SpawnLevels
	/// writes them.
	/// </summary>
	void LoadButtonsData () {
		Stream stream = new MemoryStream(buttonData.bytes);
        BinaryReader reader = new BinaryReader(stream);
		int numTrees = reader.ReadInt32 ();
		zenButtonPositions = new Vector2 [numTrees];
		for (int i = 0; i < numTrees; i++) {
			zenButtonPositions[i] = new Vector2 (reader.ReadSingle(), reader.ReadSingle());
		}
		stream = new MemoryStream(buttonDataHard.bytes);
        reader = new BinaryReader(stream);
		numTrees = reader.ReadInt32 ();
		hardButtonPositions = new Vector2 [numTrees];
		for (int i = 0; i < numTrees; i++) {
			hardButtonPositions[i] = new Vector2 (reader.ReadSingle(), reader.ReadSingle());
		}
		LoadButtons (false);
	}

	public void LoadButtons (bool refresh = false) {
		// Target choice: button 0 for challenge and infinite modes; otherwise the scene manager's
		// currLevel when setMenuPos is set; then the highest level reached if no zenTarget was
		// recorded; otherwise zenTarget.
		if (challengeMountainActive || infiniteMountainActive) {
			targetButton = 0;
		} else if (Singleton<SceneManager>.Instance.setMenuPos) {
			targetButton = Singleton<SceneManager>.Instance.currLevel;
		} else if (zenTarget < 0) {
			targetButton = Singleton<ProgressManager>.Instance.currentHighestLevel;
		} else {
			targetButton = zenTarget;
		}
		Singleton<ColorCorrectionManager>.Instance.SetMapColorValues(targetButton);
		List<GameObject> oldButtons = activeButtons;
		activeButtons = new List<GameObject> ();

		int allButtons = 16;
		// The 16-button window starts 8 before the target and is clamped to the array. Target 3
		// gives 3 - 8 = -5, so top is 0 and buttons 0 to 15 load.
		int top = Mathf.Clamp (targetButton - allButtons / 2,0, GetButtonPositionsLength() - allButtons);
		cameraTarget.currButtonTop = top;
		cameraTarget.currButtonBot = top + allButtons - 1;
		cameraTarget.transform.SetPosY(GetButtonPositionAtIndex(targetButton).y);
		// The camera may go 50 units above the first button and down to just below the highest
		// unlocked button; infinite mode keeps it in the 50 units under its upper limit.
		cameraTarget.cameraTopLimit = GetButtonPositionAtIndex(0).y + 50;
		if (challengeMountainActive) {
			cameraTarget.cameraBotLimit = GetButtonPositionAtIndex(Singleton<ProgressManager>.Instance.GetChallengeHighest()).y - 1;
		} else if (infiniteMountainActive) {
			cameraTarget.cameraBotLimit = cameraTarget.cameraTopLimit - 50;
		} else {
			cameraTarget.cameraBotLimit = GetButtonPositionAtIndex(Singleton<ProgressManager>.Instance.currentHighestLevel).y - 1;
		}
		cameraTarget.SetLimits();
		for (int y = 0; y < allButtons; y++) {
			Vector2 pos = GetButtonPositionAtIndex (top + y);
			GameObject but;
			// With refresh, old objects are taken from the front of the previous list in order, so
			// the previous call must have made at least 16.
			if (refresh) {
				but = oldButtons[0];
				oldButtons.RemoveAt(0);
			} else {
				but = Instantiate (levelButton);
				but.transform.SetParent(canvas);
			}
			but.transform.localPosition = pos;
			but.GetComponent<MapLevelButton>().levelNum = top + y;
			activeButtons.Add (but);
		}
		List<GameObject> oldLines = activeLines;
		activeLines = new List<GameObject> ();
		for (int y = 0; y < allButtons - 1; y++) {
			Vector3 midPoint = (activeButtons[y].transform.position + activeButtons[y + 1].transform.position) / 2;
			// Lines are placed at z 0.5; cliffs use z 1.
			midPoint.z = 0.5f;
			GameObject line;
			if (refresh) {
				line = oldLines[0];
				oldLines.RemoveAt(0);
				line.transform.position = midPoint;
			} else {
				line = Instantiate (linePathPrefab, midPoint, Quaternion.identity) as GameObject;
				line.transform.parent = worldParent;
			}
			line.transform.localScale = new Vector3(10, Vector2.Distance(activeButtons[y].transform.position, activeButtons[y + 1].transform.position), 1);
			//get the angle between the points
			float angle2 = Mathf.Atan2(activeButtons[y+1].transform.position.y - activeButtons[y].transform.position.y, activeButtons[y+1].transform.position.x - activeButtons[y].transform.position.x) * Mathf.Rad2Deg - 90; //Subtract 90 degrees because the pivot of the line has to be set at the beginning
			//set the angle to the line
			line.transform.SetEulerZ(angle2);
			// A line is drawn inactive when the button it leads to has a level number above the
			// highest reached on the current mountain.
			if (challengeMountainActive && activeButtons[y + 1].GetComponent<MapLevelButton>().levelNum > Singleton<ProgressManager>.Instance.GetChallengeHighest() || !challengeMountainActive && activeButtons[y + 1].GetComponent<MapLevelButton>().levelNum > Singleton<ProgressManager>.Instance.currentHighestLevel) {
				line.GetComponent<MapLine>().SetInactive();
			} else {
				line.GetComponent<MapLine>().SetActive();
			}
			activeLines.Add (line);
			
		}
	// These heights size the tree grids in GenerateMap and LoadTreesData. For example, a last
	// button at y -5000.4 floors to -5001, giving a height of 6001.
	height = Mathf.Abs(Mathf.FloorToInt(zenButtonPositions[zenButtonPositions.Length - 1].y)) + 1000;
	hardHeight = Mathf.Abs(Mathf.FloorToInt(hardButtonPositions[hardButtonPositions.Length - 1].y)) + 1000;
	
	}

	/// <summary>
	/// Re-applies progress to the loaded window without moving it: button states, line activity and
	/// camera limits, with the upper limit set 1 unit above the first button. The camera recentres
	/// on the scene's current level only when that level is more than 200 units away.
	/// </summary>
	public void RefreshMap (bool refreshCameraPos) {
		int currentHighest;
		if (Singleton<MapSpawner>.Instance.challengeMountainActive) {
			currentHighest = Singleton<ProgressManager>.Instance.GetChallengeHighest();
		} else {
			currentHighest = Singleton<ProgressManager>.Instance.currentHighestLevel;
		}

		Singleton<MountainController>.Instance.SetMountainImages();
		Singleton<MapUI>.Instance.RefreshMapUI();

		for (int i = 0; i < activeButtons.Count; i++) {
			activeButtons[i].GetComponent<MapLevelButton>().RefreshState();
		}
		for (int i = 0; i < activeLines.Count; i++) {
			// activeLines[i] joins activeButtons[i] and activeButtons[i+1], so it follows the
			// state of the button it leads to.
			if (activeButtons[i + 1].GetComponent<MapLevelButton>().levelNum > currentHighest) {
				activeLines[i].GetComponent<MapLine>().SetInactive();
			} else {
				activeLines[i].GetComponent<MapLine>().SetActive();
			}
		}
		cameraTarget.cameraTopLimit = GetButtonPositionAtIndex(0).y + 1;
		if (infiniteMountainActive) {
			cameraTarget.cameraBotLimit = cameraTarget.cameraTopLimit - 50;
		} else {
			cameraTarget.cameraBotLimit = GetButtonPositionAtIndex(currentHighest).y - 1;
		}
		cameraTarget.SetLimits();

		if (refreshCameraPos && !infiniteMountainActive) {
			if (Mathf.Abs(GetButtonPositionAtIndex(Singleton<SceneManager>.Instance.currLevel).y - cameraTarget.transform.position.y) > 200 ) {
				cameraTarget.SetTargetPos(GetButtonPositionAtIndex(Singleton<SceneManager>.Instance.currLevel).y);
			}
		}
	}

	/// <summary>
	/// Records the default-mountain button nearest the camera so LoadButtons can return there
	/// later. Clearing setMenuPos makes LoadButtons use that record instead of the scene's level.
	/// Both steps are skipped when coming from infinite mode.
	/// </summary>
	public void SetChallangeMountain () {
		if (! infiniteMountainActive) {
			zenTarget = FindClosest (zenButtonPositions, Singleton<MapCameraTarget>.Instance.transform.position.y);
			Singleton<SceneManager>.Instance.setMenuPos = false;
		} 
		challengeMountainActive = true;
		infiniteMountainActive = false;
		SwitchMountain ();
	}

	public void SetZenMountain () {
		challengeMountainActive = false;
		infiniteMountainActive = false;
		SwitchMountain ();
	}

	/// <summary>
	/// Same recording as SetChallangeMountain, skipped when coming from the challenge mountain,
	/// whose camera y belongs to the challenge layout.
	/// </summary>
	public void SetInfiniteMountain () {
		if (! challengeMountainActive) {
			zenTarget = FindClosest (zenButtonPositions, Singleton<MapCameraTarget>.Instance.transform.position.y);
			Singleton<SceneManager>.Instance.setMenuPos = false;
		} 
		challengeMountainActive = false;
		infiniteMountainActive = true;
		SwitchMountain ();
	}

	/// <summary>
	/// LoadButtons goes first because it sets targetButton, which LoadCliffs and LoadTrees centre
	/// their windows on.
	/// </summary>
	void SwitchMountain () {
		LoadButtons(true);
		LoadCliffs(true);
		LoadTrees(true);
		Singleton<MountainController>.Instance.SetMountainImages();
	}

	/// <summary>
	/// Each cliff record is three ints: x cell, y cell and sprite number. C# evaluates arguments
	/// left to right, so the reads line up with that order. Cells map to world units at their
	/// centres; x 0 gives -210 + 1.65 = -208.35.
	/// </summary>
	void LoadCliffsData () {
		Stream stream = new MemoryStream(cliffData.bytes);
        BinaryReader reader = new BinaryReader(stream);
		int numCliffs = reader.ReadInt32 ();
		zenCliffDataArray = new Cliff[numCliffs];
		for (int i = 0; i < numCliffs; i++) {
			zenCliffDataArray[i] = new Cliff (-width / 2 + (0.5f + reader.ReadInt32()) * cliffGridSize, (0.5f - reader.ReadInt32()) * cliffGridSize, reader.ReadInt32());
		}

		stream = new MemoryStream(cliffDataHard.bytes);
        reader = new BinaryReader(stream);
		numCliffs = reader.ReadInt32 ();
		hardCliffDataArray = new Cliff[numCliffs];
		for (int i = 0; i < numCliffs; i++) {
			hardCliffDataArray[i] = new Cliff (-width / 2 + (0.5f + reader.ReadInt32()) * cliffGridSize, (0.5f - reader.ReadInt32()) * cliffGridSize, reader.ReadInt32());
		}
		LoadCliffs (false);
	}

	/// <summary>
	/// Shows 540 consecutive cliffs around the one nearest targetButton's y, clamped like LoadTrees
	/// and placed at z 1. With refresh, the previous 540 tiles are reused in order.
	/// </summary>
	void LoadCliffs (bool refresh = false) {	
		int index = 0;	
		if (challengeMountainActive) {
			index = FindClosestCliff (hardCliffDataArray, GetButtonPositionAtIndex(targetButton).y);
		} else {
			index = FindClosestCliff (zenCliffDataArray, GetButtonPositionAtIndex(targetButton).y);
		}
		int cliffNum = 540;
		int top = Mathf.Clamp (index - cliffNum / 2, 0, GetCliffDataLength() - cliffNum);
		cameraTarget.currCliffTop = top;
		cameraTarget.currCliffBot = top + cliffNum - 1;
		List<CliffTile> oldCliffs = activeCliffs;
		activeCliffs = new List<CliffTile> ();
		for (int y = 0; y < cliffNum; y++) {
			Cliff cliffData = GetCliffDataAtIndex(top + y);
			CliffTile tree;
			if (refresh) {
				tree = oldCliffs [0];
				oldCliffs.RemoveAt (0);
			} else {
				tree = (CliffTile)Instantiate (cliffTilePrefab);
			}
			tree.transform.parent = worldParent;
			tree.transform.localPosition = new Vector3 (cliffData.xVal, cliffData.yVal, 1f);
			tree.InitFromLoad(cliffData.spriteNum,false);
			activeCliffs.Add (tree);
		}
	}

	/// <summary>
	/// Drops a path tile every 20 units down to -height at the floored path x, turned by a random
	/// multiple of 90 degrees.
	/// </summary>
	void SpawnPath () {
		for (int y = 0; y > -height; y-= 20) {
			GameObject path = (GameObject)Instantiate(pathPrefab,new Vector3(Mathf.Floor(GetXFromY(y)),y,1),Quaternion.identity);
			path.transform.Rotate (new Vector3 (0, 0, 1), Random.Range (0, 4) * 90); 
		}
	}

	/// <summary>
	/// Needs buttons filled by SpawnLevels with at least two entries. Starting at index 1, finds
	/// the first button at or below yVal and stores its neighbours in the button fields. It then
	/// passes yVal to Helper2D.Map with the two buttons' y values as one range and their x values
	/// as the other. When yVal lies below the second-to-last button, it returns -210 and leaves the
	/// fields unchanged.
	/// </summary>
	float GetXFromY (float yVal) {
		int num = 1;
		while (buttons[num].transform.position.y > yVal && num < buttons.Count - 1) {
			num ++;
		}
		if (num < buttons.Count - 1) {
			buttonAbove = buttons[num - 1].transform.position;
			buttonAboveAbove = buttons[Mathf.Max(num - 2, 0)].transform.position;
			buttonBelow = buttons[num].transform.position;
			if (num < buttons.Count - 2) {
				buttonBelowBelow = buttons[num + 1].transform.position;
			} else {
				buttonBelowBelow = buttons[num].transform.position;
			}
			float final = Helper2D.Map(yVal, buttonAbove.y, buttonBelow.y, buttonAbove.x, buttonBelow.x);
			return final;
		}
		return -width / 2;

	}
}
