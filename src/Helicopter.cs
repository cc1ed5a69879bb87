using UnityEngine;
using System.Collections;

/// <summary>
/// The story helicopter. It waits parked off the course and is only flown by the event
/// coroutines, which run these as finite coroutines.
/// </summary>
public class Helicopter : Singleton<Helicopter>
{
	// The helicopter body; PlayerAI drops the skier from its position.
	public GameObject heli;
	public float speed = 25f;
	// Where the dropped skier starts, relative to the player, before its 7-unit fall.
	public Vector2 dropOffset = new Vector2(1.6f, 10f);

	void Awake()
	{
		Park();
	}

	public IEnumerator FlyOver(bool startOnLeft)
	{
		Bounds view = Helper2D.OrthographicBounds(Camera.main);
		float y = view.center.y + view.size.y * 0.25f;
		float margin = 10f;
		float startX = startOnLeft ? view.min.x - margin : view.max.x + margin;
		float endX = startOnLeft ? view.max.x + margin : view.min.x - margin;

		Singleton<SoundManager>.Instance.StartHelicopter(1f);
		yield return StartCoroutine(FlyTo(new Vector3(startX, y, 0f), new Vector3(endX, y, 0f)));
		Singleton<SoundManager>.Instance.StopHelicopter(1f);
		Park();
	}

	/// <summary>
	/// Flies in from the right, hovers above the player, drops the event's alternate character and
	/// flies off to the left, ending once the dropped skier has pulled up beside the player.
	/// </summary>
	public IEnumerator FlyInAndDrop()
	{
		Bounds view = Helper2D.OrthographicBounds(Camera.main);
		Vector3 player = Singleton<Player>.Instance.transform.position;
		// The body may sit off the root, so the root is placed to put the body over the drop point.
		Vector3 bodyOffset = heli.transform.position - transform.position;
		Vector3 hover = player + (Vector3)dropOffset - new Vector3(2f, 0f, 0f) - bodyOffset;
		hover.z = 0f;
		Vector3 start = new Vector3(view.max.x + 10f, hover.y + 5f, 0f);
		Vector3 end = new Vector3(view.min.x - 10f, hover.y + 10f, 0f);

		Singleton<SoundManager>.Instance.StartHelicopter(1f);
		yield return StartCoroutine(FlyTo(start, hover));
		yield return new WaitForSeconds(0.5f);

		CharacterEventManager events = Singleton<CharacterEventManager>.Instance;
		Singleton<PlayerAI>.Instance.SkiToPlayer(events.characterDefs[(int)events.currentEvent.altEnum], true);
		yield return new WaitForSeconds(0.5f);

		yield return StartCoroutine(FlyTo(hover, end));
		Singleton<SoundManager>.Instance.StopHelicopter(1f);
		Park();

		float wait = 0f;
		while (!Singleton<PlayerAI>.Instance.stopSkiing && wait < 3f)
		{
			wait += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator FlyTo(Vector3 from, Vector3 to)
	{
		float duration = Mathf.Max(0.1f, Vector3.Distance(from, to) / speed);
		float t = 0f;
		transform.position = from;
		while (t < duration)
		{
			t += Time.deltaTime;
			transform.position = Vector3.Lerp(from, to, Mathf.Min(1f, t / duration));
			yield return null;
		}
	}

	void Park()
	{
		transform.position = new Vector3(100f, 100f, 0f);
	}
}
