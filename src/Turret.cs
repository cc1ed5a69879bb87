/*
 * Turns the turret toward the mouse on its own horizontal plane and fires bullets from the gun on
 * click.
 */
using UnityEngine;

public class Turret : MonoBehaviour {

	public Bullet	bulletPrefab;
	public Transform gun;
	
	private void Update () {
		// Ray hits a plane through the turret; it misses when parallel, which skips turning and
		// firing.
		Plane plane = new Plane (Vector3.up, transform.position);
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		float hitDist = 0f;
		if (plane.Raycast (ray, out hitDist)) {
			Vector3 target = ray.GetPoint (hitDist) - this.transform.position;
			target = Vector3.Normalize(target);
			Quaternion q = Quaternion.LookRotation(target);
			// Turns at most 360 degrees per second.
			transform.rotation = Quaternion.RotateTowards (transform.rotation, q, 360f * Time.deltaTime);
			if (Input.GetMouseButtonDown (0)) {
				bulletPrefab.Spawn (gun.position, gun.rotation);
			}
		}
	}
}
