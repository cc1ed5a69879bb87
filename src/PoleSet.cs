using UnityEngine;

public class PoleSet : MonoBehaviour
{
	bool passed;
	public FlagColour colour;

	void Start () 
	{
	
	}

	void Update () 
	{
		if(passed == false)
		{
			if(Singleton<Player>.Instance.transform.position.y < transform.position.y)
			{
				PassFlag();
			}
		}
		else if(Singleton<Player>.Instance.transform.position.y + 10 < transform.position.y)
		{
			// Back to the pool, ready to be passed again when it is spawned anew.
			passed = false;
			gameObject.Recycle();
		}
	}

	void PassFlag()
	{
		passed = true;
		// Spawns the next set 26 units further down. Integer Random.Range excludes its max, so
		// blue x is 0..9 and red x is -10..-1.
		if(colour == FlagColour.blue)
			gameObject.Spawn(new Vector3(Random.Range(0,10), transform.position.y - 26));
		else
			gameObject.Spawn(new Vector3(Random.Range(-10,0), transform.position.y - 26));
	}

}
