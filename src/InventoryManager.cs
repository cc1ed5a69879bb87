using UnityEngine;

/// <summary>
/// The hat, body and gear catalogues and the equipped selection. Id -1 is the 80s pack's item of
/// each kind.
/// </summary>
public class InventoryManager : Singleton<InventoryManager> 
{
	public HatDefinition[] hats;
	public BodyDefinition[] bodies;
	public GearDefinition[] gear;
	public HatDefinition eightiesHat;
	public BodyDefinition eightiesBody;
	public GearDefinition eightiesGear;
	// Starting sets: x hat, y body, z gear index.
	public Vector3[] gearSetArray;

	public int currHat;
	public int currBody;
	public int currGear;

	void Awake()
	{
		// Loaded here so Player.Start finds the selection.
		currHat = PlayerPrefs.GetInt("currHat", 0);
		currBody = PlayerPrefs.GetInt("currBody", 0);
		currGear = PlayerPrefs.GetInt("currGear", 0);
	}

	void Start()
	{
		// IapManager has read the store in its Awake by now.
		Check80sGearStatus();
	}

	public void SaveSelection()
	{
		PlayerPrefs.SetInt("currHat", currHat);
		PlayerPrefs.SetInt("currBody", currBody);
		PlayerPrefs.SetInt("currGear", currGear);
	}

	public HatDefinition GetHatWithID(int id)
	{
		return id == -1 ? eightiesHat : hats[id];
	}

	public BodyDefinition GetBodyWithID(int id)
	{
		return id == -1 ? eightiesBody : bodies[id];
	}

	public GearDefinition GetGearWithID(int id)
	{
		return id == -1 ? eightiesGear : gear[id];
	}

	/// <summary>
	/// The skier sits under the game root, which is inactive on the map where Singleton<Player>
	/// cannot find it.
	/// </summary>
	public Player Skier()
	{
		return Singleton<SceneManager>.Instance.gameRoot.GetComponentInChildren<Player>(true);
	}

	/// <summary>
	/// Without the 80s pack, any 80s item selected falls back to the first item, the skier is
	/// re-dressed and the selection saved.
	/// </summary>
	public void Check80sGearStatus()
	{
		if(Singleton<IapManager>.Instance.iapEightiesOwned || (currHat != -1 && currBody != -1 && currGear != -1))
		{
			return;
		}
		Player player = Skier();
		if(currHat == -1)
		{
			currHat = 0;
			player.SetHat(GetHatWithID(0));
		}
		if(currBody == -1)
		{
			currBody = 0;
			player.SetBody(GetBodyWithID(0));
		}
		if(currGear == -1)
		{
			currGear = 0;
			player.SetGear(GetGearWithID(0));
		}
		SaveSelection();
	}
}
