using UnityEngine;
using UnityEngine.UI;

public class MountainController : Singleton<MountainController> {
	public Image logoTextImage;
	public Sprite nameText;
	public Sprite challengeText;
	public Sprite endlessText;

	public SpriteRenderer mountainLayer1Image;
	public Sprite zenLayer1;
	public Sprite challengeLayer1;
	public Sprite endlessLayer1;

	public SpriteRenderer mountainLayer2Image;
	public Sprite zenLayer2;
	public Sprite challengeLayer2;
	public Sprite endlessLayer2;

	public SpriteRenderer mountainLayer3Image;
	public Sprite zenLayer3;
	public Sprite challengeLayer3;
	public Sprite endlessLayer3;

	public SpriteRenderer skyImage;
	public Sprite zenSky;
	public Sprite challengeSky;
	public Sprite endlessSky;

	public GameObject volcanoBackLip;
	public ParticleSystem volcanoEmitter;

	public Transform mountainLayer1 = null;
	public Transform mountainLayer2 = null;
	public Transform mountainLayer3 = null;
	public Transform mountainLayer4 = null;
	public Transform sky = null;
	public Transform cameraTarget;
	public SpriteRenderer[] clouds;

	// Use this for initialization
	void Start() {
		// Delayed half a second, likely so the screen size has settled before scaling.
		Invoke("SetupMountainTop", 0.5f);
	}

	//After a wait, the top mountain is made to be
	//a differnet size so that it can cover the gap
	//between the top of the mountain and the camera when
	//the camera peaks.
	void SetupMountainTop() {
		Vector2 aspectRatio = GetAspectRatio(Screen.height, Screen.width);
		// Factor is 1 on a 16:9 screen; on 1920x1080 the ratio comes out as 16:9, giving 1.
		float scale = (16f / 9f) * (aspectRatio.y / aspectRatio.x);
		// Multiplies the current scale, so a second call would scale the layers again.
		mountainLayer1.transform.localScale *= scale; //scaled by 16:9
		mountainLayer2.transform.localScale *= scale;
		mountainLayer3.transform.localScale *= scale;
		mountainLayer4.transform.localScale *= scale;
	}

	//At a fixed rate per frame, the layers will move
	//up slightly, giving the illusion of 3d-ness
	void FixedUpdate() {
		// Each deeper layer follows the camera more, 5%, 10%, 15% and the sky 30%, which gives the
		// parallax.
		Helper2D.SetLocalPosY(mountainLayer2, cameraTarget.position.y * 0.05f);
		Helper2D.SetLocalPosY(mountainLayer3, cameraTarget.position.y * 0.1f);
		Helper2D.SetLocalPosY(mountainLayer4, (cameraTarget.position.y * 0.15f) + 38f);
		Helper2D.SetLocalPosY(sky, (cameraTarget.position.y * 0.3f) - 200f);
		//as we near the top, the sky should overlap clouds, 
		//just so that we don't see the end of the clouds
		if (cameraTarget.position.y < -300f) {
			Helper2D.SetPosZ(sky, 20f); //sky is above everything
		} else {
			Helper2D.SetPosZ(sky, 6f); //sky is behind cheatLines, should overlap clouds
		}
	}
	//aspectRatio
	Vector2 GetAspectRatio(int x, int y) {
		float _mod = (float)x / (float)y;
		int _temp = 0;
		while (true) {
			_temp++;
			if (System.Math.Round(_mod * (float)_temp, 2) == Mathf.RoundToInt(_mod * (float)_temp)) {
				break;
			}
		}
		return new Vector2((float)System.Math.Round(_mod * (float)_temp, 2), (float)_temp);
	}

	/// <summary>
	/// Only the challenge mountain shows the volcano; the other modes stop and clear its particles
	/// and only story mode shows clouds.
	/// </summary>
	public void SetMountainImages() {
		if (Singleton<MapSpawner>.Instance.challengeMountainActive) {//challenge textures
			logoTextImage.sprite = challengeText;
			mountainLayer1Image.sprite = challengeLayer1;
			mountainLayer2Image.sprite = challengeLayer2;
			mountainLayer3Image.sprite = challengeLayer3;
			skyImage.sprite = challengeSky;
			volcanoBackLip.SetActive(true);
			volcanoEmitter.Play();
			for(int i = 0; i < clouds.Length; i++) {
				clouds[i].enabled = (false);
			}
		} else if(Singleton<MapSpawner>.Instance.infiniteMountainActive) {//endless textures
			logoTextImage.sprite = endlessText;
			mountainLayer1Image.sprite = endlessLayer1;
			mountainLayer2Image.sprite = endlessLayer2;
			mountainLayer3Image.sprite = endlessLayer3;
			skyImage.sprite = endlessSky;
			volcanoBackLip.SetActive(false);
			volcanoEmitter.Stop();
			volcanoEmitter.Clear();
			for (int i = 0; i < clouds.Length; i++) {
				clouds[i].enabled = (false);
			}
		} else {//Zen textures
			logoTextImage.sprite = nameText;
			mountainLayer1Image.sprite = zenLayer1;
			mountainLayer2Image.sprite = zenLayer2;
			mountainLayer3Image.sprite = zenLayer3;
			skyImage.sprite = zenSky;
			volcanoBackLip.SetActive(false);
			volcanoEmitter.Stop();
			volcanoEmitter.Clear();
			for (int i = 0; i < clouds.Length; i++) {
				clouds[i].enabled = (true);
			}
		}
	}

}
