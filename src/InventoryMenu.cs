using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The gear menu: lists the unlocked hats, bodies and gear, previews them on the menu skier and
/// equips the chosen one. It sits on an always-active object; the menu itself is SceneManager's
/// inventoryRoot.
/// </summary>
public class InventoryMenu : Singleton<InventoryMenu> 
{
	public MenuPlayer menuPlayer;
	public Transform hatList;
	public Transform bodyList;
	public Transform gearList;
	public HatListElement hatElementPrefab;
	public BodyListElement bodyElementPrefab;
	public GearListElement gearElementPrefab;
	public float elementSpacing = 1.2f;

	List<HatListElement> hatElements = new List<HatListElement>();
	List<BodyListElement> bodyElements = new List<BodyListElement>();
	List<GearListElement> gearElements = new List<GearListElement>();
	bool setUp;

	public void SetupMenu()
	{
		InventoryManager inventory = Singleton<InventoryManager>.Instance;
		ProgressManager progress = Singleton<ProgressManager>.Instance;
		inventory.Check80sGearStatus();

		if(!setUp)
		{
			setUp = true;
			for(int i = 0; i < inventory.hats.Length; i++)
			{
				if(progress.hatsUnlockedArray[i])
				{
					AddItemToMenu(new Vector2(0, i));
				}
			}
			for(int i = 0; i < inventory.bodies.Length; i++)
			{
				if(progress.bodiesUnlockedArray[i])
				{
					AddItemToMenu(new Vector2(1, i));
				}
			}
			for(int i = 0; i < inventory.gear.Length; i++)
			{
				if(progress.gearUnlockedArray[i])
				{
					AddItemToMenu(new Vector2(2, i));
				}
			}
		}

		// The 80s pack may have been bought since the menu was first set up.
		if(Singleton<IapManager>.Instance.iapEightiesOwned)
		{
			AddItemToMenu(new Vector2(0, -1));
			AddItemToMenu(new Vector2(1, -1));
			AddItemToMenu(new Vector2(2, -1));
		}

		menuPlayer.SetHat(inventory.GetHatWithID(inventory.currHat));
		menuPlayer.SetBody(inventory.GetBodyWithID(inventory.currBody));
		menuPlayer.SetGear(inventory.GetGearWithID(inventory.currGear));
		Focus(0, inventory.currHat, true);
		Focus(1, inventory.currBody, true);
		Focus(2, inventory.currGear, true);
	}

	/// <summary>
	/// unlockID.x is the kind (0 hat, 1 body, 2 gear), y the item id. Does nothing before the menu
	/// is first set up, which lists every unlocked item anyway, or when the item is listed already.
	/// </summary>
	public void AddItemToMenu(Vector2 unlockID)
	{
		int kind = (int)unlockID.x;
		int id = (int)unlockID.y;
		if(!setUp || IsListed(kind, id))
		{
			return;
		}
		InventoryManager inventory = Singleton<InventoryManager>.Instance;
		switch(kind)
		{
		case 0:
			HatListElement h = Instantiate(hatElementPrefab);
			Place(h.transform, hatList, hatElements.Count);
			h.id = id;
			h.hat = inventory.GetHatWithID(id);
			h.RemoveFocus();
			hatElements.Add(h);
			break;
		case 1:
			BodyListElement b = Instantiate(bodyElementPrefab);
			Place(b.transform, bodyList, bodyElements.Count);
			b.id = id;
			b.body = inventory.GetBodyWithID(id);
			b.RemoveFocus();
			bodyElements.Add(b);
			break;
		case 2:
			GearListElement g = Instantiate(gearElementPrefab);
			Place(g.transform, gearList, gearElements.Count);
			g.id = id;
			g.gear = inventory.GetGearWithID(id);
			g.RemoveFocus();
			gearElements.Add(g);
			break;
		}
	}

	void Place(Transform element, Transform list, int index)
	{
		element.SetParent(list, false);
		element.localPosition = new Vector3(index * elementSpacing, 0, 0);
	}

	/// <summary>
	/// Equips a listed item: kind 0 hat, 1 body, 2 gear; id -1 is the 80s item. The button of each
	/// list element calls this.
	/// </summary>
	public void SelectItem(int kind, int id)
	{
		InventoryManager inventory = Singleton<InventoryManager>.Instance;
		if(!IsListed(kind, id))
		{
			return;
		}
		if(kind == 0)
		{
			inventory.currHat = id;
			menuPlayer.SetHat(inventory.GetHatWithID(id));
			inventory.Skier().SetHat(inventory.GetHatWithID(id));
		}
		else if(kind == 1)
		{
			inventory.currBody = id;
			menuPlayer.SetBody(inventory.GetBodyWithID(id));
			inventory.Skier().SetBody(inventory.GetBodyWithID(id));
		}
		else
		{
			inventory.currGear = id;
			menuPlayer.SetGear(inventory.GetGearWithID(id));
			inventory.Skier().SetGear(inventory.GetGearWithID(id));
		}
		inventory.SaveSelection();
		Focus(kind, id, false);
		Singleton<SoundManager>.Instance.ButtonSwitch();
		// Only a playing track follows the gear, so equipping on the map starts no music.
		if(Singleton<SoundManager>.Instance.music.isPlaying)
		{
			Singleton<SoundManager>.Instance.CheckGearForMusic();
		}
	}

	bool IsListed(int kind, int id)
	{
		if(kind == 0)
		{
			foreach(HatListElement e in hatElements)
			{
				if(e.id == id)
				{
					return true;
				}
			}
		}
		else if(kind == 1)
		{
			foreach(BodyListElement e in bodyElements)
			{
				if(e.id == id)
				{
					return true;
				}
			}
		}
		else if(kind == 2)
		{
			foreach(GearListElement e in gearElements)
			{
				if(e.id == id)
				{
					return true;
				}
			}
		}
		return false;
	}

	void Focus(int kind, int id, bool setup)
	{
		if(kind == 0)
		{
			foreach(HatListElement e in hatElements)
			{
				if(e.id == id)
				{
					e.SetFocus(setup);
				}
				else
				{
					e.RemoveFocus();
				}
			}
		}
		else if(kind == 1)
		{
			foreach(BodyListElement e in bodyElements)
			{
				if(e.id == id)
				{
					e.SetFocus(setup);
				}
				else
				{
					e.RemoveFocus();
				}
			}
		}
		else
		{
			foreach(GearListElement e in gearElements)
			{
				if(e.id == id)
				{
					e.SetFocus(setup);
				}
				else
				{
					e.RemoveFocus();
				}
			}
		}
	}

	public void CloseMenu()
	{
		Singleton<SceneManager>.Instance.inventoryRoot.SetActive(false);
		Singleton<SceneManager>.Instance.inventoryPlayerCamera.SetActive(false);
		Singleton<SceneManager>.Instance.HideGearMenu();
	}
}
