using UnityEngine;
using Xunit;

/// <summary>
/// The engine stand-in's runtime where the game's scripts rely on Unity's behaviour.
/// </summary>
public class EngineTests
{
	[Fact]
	public void IcyPatchTriggersOnlyAgainstTheRigidbodySkier()
	{
		Engine.Reset();
		Player player = null;
		Obstacle ice = null, otherIce = null;
		CircleCollider2D ski = null;
		Engine.Build(() => {
			new GameObject("TimeManager").AddComponent<TimeManager>();
			GameObject trail = new GameObject("Trail");
			trail.AddComponent<TrailRenderer>();
			Engine.MakePrefab(trail);
			player = new GameObject("Player").AddComponent<Player>();
			player.trailPrefab = trail.GetComponent<TrailRenderer>();
			player.enabled = false;
			ski = new GameObject("Ski").AddComponent<CircleCollider2D>();
			ski.transform.SetParent(player.transform);
			ski.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			ski.gameObject.layer = LayerMask.NameToLayer("Player");
			ice = Patch("Ice", new Vector3(5f, 0f, 0f));
			// overlaps the first patch but not the skier; neither patch has a rigidbody
			otherIce = Patch("OtherIce", new Vector3(7f, 0f, 0f));
		});
		Engine.Run(0.1f);
		Assert.False(player.onIcyGround);

		player.transform.position = new Vector3(5f, 0f, 0f);
		Engine.Run(0.1f);
		Assert.True(player.onIcyGround);

		otherIce.gameObject.SetActive(false);
		Engine.Run(0.1f);
		Assert.True(player.onIcyGround);

		player.transform.position = new Vector3(-5f, 0f, 0f);
		Engine.Run(0.1f);
		Assert.False(player.onIcyGround);
	}

	static Obstacle Patch(string name, Vector3 at)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(3f, 3f);
		box.isTrigger = true;
		Obstacle o = go.AddComponent<Obstacle>();
		o.isIcy = true;
		return o;
	}

	[Fact]
	public void ExplosionShrinksInScaledTimeAndHoldsWhilePaused()
	{
		Engine.Reset();
		Explosion boom = null;
		Engine.Build(() => {
			new GameObject("TimeManager").AddComponent<TimeManager>();
			boom = new GameObject("Explosion").AddComponent<Explosion>();
			boom.duration = 1f;
			boom.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		});
		Engine.Run(0.5f);
		float half = boom.transform.localScale.x;
		Assert.InRange(half, 0.45f, 0.55f);

		// the pause takes effect at TimeManager's LateUpdate
		TimeManager.Instance.Pause();
		Engine.Run(0.1f);
		float held = boom.transform.localScale.x;
		Engine.Run(2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(held, boom.transform.localScale.x);

		TimeManager.Instance.Resume();
		Engine.Run(0.6f);
		// not spawned from a pool, so Recycle destroys it; destroyed objects equal null
		Assert.True(boom == null);
	}

	[Fact]
	public void InstantiatedPrefabPointsAtItsOwnParts()
	{
		Engine.Reset();
		Helicopter prefab = null;
		Engine.Build(() => {
			prefab = new GameObject("Helicopter").AddComponent<Helicopter>();
			prefab.heli = new GameObject("Body");
			prefab.heli.transform.SetParent(prefab.transform);
			prefab.speed = 40f;
			Engine.MakePrefab(prefab.gameObject);
		});
		Assert.Null(Object.FindObjectOfType<Helicopter>());

		Helicopter heli = (Helicopter)Object.Instantiate(prefab, new Vector3(3f, 4f, 0f), Quaternion.identity);
		Assert.Same(heli, Object.FindObjectOfType<Helicopter>());
		Assert.Equal("Helicopter(Clone)", heli.name);
		Assert.Equal(40f, heli.speed);
		Assert.NotSame(prefab.heli, heli.heli);
		Assert.Same(heli.transform, heli.heli.transform.parent);
		// the clone is live (its Awake parks it, body and all); the prefab is never awakened
		Assert.NotEqual(new Vector3(3f, 4f, 0f), heli.transform.position);
		Assert.Equal(heli.transform.position, heli.heli.transform.position);
		Assert.Equal(Vector3.zero, prefab.transform.position);
	}
}
