using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The map camera follows this transform. A touch drag scrolls it between the limits MapSpawner
/// writes, SetTargetPos glides it to a height, and the button, line, tree and cliff windows
/// MapSpawner loaded are recycled from one edge to the other as it moves.
/// </summary>
public class MapCameraTarget : Singleton<MapCameraTarget>
{
	public float cameraTopLimit;
	public float cameraBotLimit;

	// Index windows of the objects MapSpawner has on screen; written by MapSpawner when it loads.
	[HideInInspector]
	public int currButtonTop, currButtonBot;
	[HideInInspector]
	public int currTreeTop, currTreeBot;
	[HideInInspector]
	public int currCliffTop, currCliffBot;

	// The map camera.
	public Camera mapCamera;
	// A touch that travels further than this many pixels is a drag, not a tap.
	public float dragThreshold = 20f;
	// A tap loads the nearest open level button within this many world units.
	public float tapRadius = 30f;
	public float glideSpeed = 6f;

	bool gliding;
	float glideY;
	bool touching;
	bool dragged;
	Vector2 touchStart;
	Vector2 lastTouch;

	void Update()
	{
		if (Input.touchCount > 0 && !Covered())
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				TouchBegan(touch.position);
			}
			else if (!touching)
			{
				// A touch still held after its end is ignored; one whose start was missed starts here.
				if (touch.phase != TouchPhase.Ended)
					TouchBegan(touch.position);
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				DragBy(touch.position);
				touching = false;
				if (!dragged)
					Tap(touch.position);
			}
			else
			{
				DragBy(touch.position);
			}
		}
		else
		{
			touching = false;
		}

		if (gliding)
		{
			float y = transform.position.y;
			// Slows down as it nears the target, but covers at least 5 units a second so the glide ends.
			float step = Mathf.Max(Mathf.Abs(glideY - y) * Mathf.Min(1f, glideSpeed * Time.deltaTime), 5f * Time.deltaTime);
			if (Mathf.Abs(glideY - y) <= step)
			{
				y = glideY;
				gliding = false;
			}
			else
			{
				y += Mathf.Sign(glideY - y) * step;
			}
			transform.SetPosY(y);
		}

		UpdateWindows();
	}

	/// <summary>
	/// A screen shown over the map takes the touches, as its panel would block the map's buttons.
	/// </summary>
	bool Covered()
	{
		SceneManager s = Singleton<SceneManager>.Instance;
		GameObject[] panels = { s.controlSelection, s.inventoryRoot, s.settingsRoot, s.splashRoot, s.progressRoot, s.nepalRoot, s.larryRoot, s.starterOfferRoot, s.leaderboardRoot,
			Singleton<Prompt>.Instance.promptRoot, Singleton<IapManager>.Instance.purchaseInfoRoot };
		for (int i = 0; i < panels.Length; i++)
		{
			if (panels[i].activeInHierarchy)
				return true;
		}
		return s.changingScenes;
	}

	void TouchBegan(Vector2 pos)
	{
		touching = true;
		dragged = false;
		gliding = false;
		touchStart = pos;
		lastTouch = pos;
		List<GameObject> buttons = Singleton<MapSpawner>.Instance.activeButtons;
		for (int i = 0; i < buttons.Count; i++)
		{
			MapButton b = buttons[i].GetComponent<MapButton>();
			b.moved = false;
			b.yPos = transform.position.y;
		}
	}

	void DragBy(Vector2 pos)
	{
		// Content follows the finger, so moving the finger up moves the view down the mountain.
		float dy = (pos.y - lastTouch.y) * UnitsPerPixel();
		lastTouch = pos;
		transform.SetPosY(ClampY(transform.position.y - dy));
		if (!dragged && Vector2.Distance(pos, touchStart) > dragThreshold)
		{
			dragged = true;
			List<GameObject> buttons = Singleton<MapSpawner>.Instance.activeButtons;
			for (int i = 0; i < buttons.Count; i++)
			{
				buttons[i].GetComponent<MapButton>().moved = true;
			}
		}
	}

	/// <summary>
	/// Does what the Button click of the level button under the finger would do: only an enabled,
	/// interactable button on an active canvas responds.
	/// </summary>
	void Tap(Vector2 screenPos)
	{
		List<GameObject> buttons = Singleton<MapSpawner>.Instance.activeButtons;
		Vector2 world = ScreenToWorld(screenPos);
		MapLevelButton best = null;
		float bestDist = tapRadius;
		for (int i = 0; i < buttons.Count; i++)
		{
			MapButton b = buttons[i].GetComponent<MapButton>();
			if (!buttons[i].activeInHierarchy || !b.enabled || !b.interactable)
				continue;
			float d = Vector2.Distance(world, buttons[i].transform.position);
			if (d <= bestDist)
			{
				bestDist = d;
				best = buttons[i].GetComponent<MapLevelButton>();
			}
		}
		if (best != null)
			best.LoadLevel();
	}

	float UnitsPerPixel()
	{
		return 2f * mapCamera.orthographicSize / Screen.height;
	}

	Vector2 ScreenToWorld(Vector2 screenPos)
	{
		Vector3 c = mapCamera.transform.position;
		float u = UnitsPerPixel();
		return new Vector2(c.x + (screenPos.x - Screen.width / 2f) * u, c.y + (screenPos.y - Screen.height / 2f) * u);
	}

	float ClampY(float y)
	{
		// The top limit is the higher one, since the mountain runs down to negative y.
		return Mathf.Clamp(y, Mathf.Min(cameraBotLimit, cameraTopLimit), cameraTopLimit);
	}

	public void SetLimits()
	{
		transform.SetPosY(ClampY(transform.position.y));
		if (gliding)
			glideY = ClampY(glideY);
	}

	public void SetTargetPos(float y)
	{
		glideY = ClampY(y);
		gliding = true;
	}

	/// <summary>
	/// Centres each window on the current height with MapSpawner's own index math, and recycles
	/// the objects that fall out of it.
	/// </summary>
	void UpdateWindows()
	{
		MapSpawner spawner = Singleton<MapSpawner>.Instance;
		float y = transform.position.y;

		int count = currButtonBot - currButtonTop + 1;
		if (spawner.activeButtons.Count == count && spawner.activeLines.Count == count - 1)
		{
			int len = spawner.GetButtonPositionsLength();
			int index = len - 1;
			for (int i = 0; i < len; i++)
			{
				if (spawner.GetButtonPositionAtIndex(i).y < y)
				{
					index = Mathf.Max(0, i - 1);
					break;
				}
			}
			int top = Mathf.Clamp(index - count / 2, 0, len - count);
			ShiftButtons(spawner, top);
		}

		count = currTreeBot - currTreeTop + 1;
		if (spawner.activeTrees.Count == count && count > 0)
		{
			int len = spawner.GetTreePositionsLength();
			int index = len - 1;
			for (int i = 0; i < len; i++)
			{
				if (spawner.GetTreePositionAtIndex(i).y < y)
				{
					index = Mathf.Max(0, i - 1);
					break;
				}
			}
			// Same clamp as LoadTrees.
			int top = Mathf.Clamp(index - count / 2, 0, len - count);
			while (currTreeTop != top)
			{
				int i = Step(spawner.activeTrees, ref currTreeTop, ref currTreeBot, top);
				PlaceTree(spawner, spawner.activeTrees[i - currTreeTop], i);
			}
		}

		count = currCliffBot - currCliffTop + 1;
		if (spawner.activeCliffs.Count == count && count > 0)
		{
			int len = spawner.GetCliffDataLength();
			int index = len - 1;
			for (int i = 0; i < len; i++)
			{
				if (spawner.GetCliffDataAtIndex(i).yVal < y)
				{
					index = i;
					break;
				}
			}
			int top = Mathf.Clamp(index - count / 2, 0, len - count);
			while (currCliffTop != top)
			{
				int i = Step(spawner.activeCliffs, ref currCliffTop, ref currCliffBot, top);
				PlaceCliff(spawner, spawner.activeCliffs[i - currCliffTop], i);
			}
		}
	}

	/// <summary>
	/// A button moved to one end of the window takes the line from the other end with it.
	/// </summary>
	void ShiftButtons(MapSpawner spawner, int top)
	{
		List<GameObject> buttons = spawner.activeButtons;
		List<GameObject> lines = spawner.activeLines;
		while (currButtonTop != top)
		{
			int i = Step(buttons, ref currButtonTop, ref currButtonBot, top);
			GameObject but = buttons[i - currButtonTop];
			PlaceButton(spawner, but, i);
			if (i == currButtonBot)
			{
				GameObject line = lines[0];
				lines.RemoveAt(0);
				lines.Add(line);
				PlaceLine(spawner, line, buttons[buttons.Count - 2], but);
			}
			else
			{
				GameObject line = lines[lines.Count - 1];
				lines.RemoveAt(lines.Count - 1);
				lines.Insert(0, line);
				PlaceLine(spawner, line, but, buttons[1]);
			}
		}
	}

	void PlaceButton(MapSpawner spawner, GameObject but, int index)
	{
		but.transform.localPosition = spawner.GetButtonPositionAtIndex(index);
		but.GetComponent<MapLevelButton>().levelNum = index;
		but.GetComponent<MapButton>().moved = dragged;
	}

	/// <summary>
	/// Places a line from button a to button b as LoadButtons does.
	/// </summary>
	void PlaceLine(MapSpawner spawner, GameObject line, GameObject a, GameObject b)
	{
		Vector3 pa = a.transform.position;
		Vector3 pb = b.transform.position;
		Vector3 midPoint = (pa + pb) / 2;
		midPoint.z = 0.5f;
		line.transform.position = midPoint;
		line.transform.localScale = new Vector3(10, Vector2.Distance(pa, pb), 1);
		line.transform.SetEulerZ(Mathf.Atan2(pb.y - pa.y, pb.x - pa.x) * Mathf.Rad2Deg - 90);
		int highest = spawner.challengeMountainActive ? Singleton<ProgressManager>.Instance.GetChallengeHighest() : Singleton<ProgressManager>.Instance.currentHighestLevel;
		if (b.GetComponent<MapLevelButton>().levelNum > highest)
		{
			line.GetComponent<MapLine>().SetInactive();
		}
		else
		{
			line.GetComponent<MapLine>().SetActive();
		}
	}

	/// <summary>
	/// Moves the window [currTop, currBot] one step towards top: the object that falls out of one
	/// end goes to the other. Returns the data index it is to show, which is its place in items
	/// plus currTop.
	/// </summary>
	int Step<T>(List<T> items, ref int currTop, ref int currBot, int top)
	{
		int count = items.Count;
		if (Mathf.Abs(top - currTop) > count)
		{
			currTop = top > currTop ? top - count : top + count;
			currBot = currTop + count - 1;
		}
		if (currTop < top)
		{
			currTop++;
			currBot++;
			T first = items[0];
			items.RemoveAt(0);
			items.Add(first);
			return currBot;
		}
		currTop--;
		currBot--;
		T last = items[count - 1];
		items.RemoveAt(count - 1);
		items.Insert(0, last);
		return currTop;
	}

	void PlaceTree(MapSpawner spawner, RandomSprite tree, int index)
	{
		Vector2 pos = spawner.GetTreePositionAtIndex(index);
		tree.transform.localPosition = new Vector3(pos.x, pos.y, pos.y * 0.001f);
		tree.SwitchSprite(spawner.GetTreeTypeAtIndex(index));
	}

	void PlaceCliff(MapSpawner spawner, CliffTile cliff, int index)
	{
		Cliff data = spawner.GetCliffDataAtIndex(index);
		cliff.transform.localPosition = new Vector3(data.xVal, data.yVal, 1f);
		cliff.InitFromLoad(data.spriteNum, false);
	}
}
