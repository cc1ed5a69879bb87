/*
 * Restyles a menu character from three kinds of definition: body, gear and hat. Each setter
 * touches only its own renderers, so they can be applied in any order.
 */
using UnityEngine;

public class MenuPlayer : MonoBehaviour {

	public Renderer bodyRenderer;
	public Renderer hatRenderer;
	public SpriteRenderer leftFoot;
	public SpriteRenderer rightFoot;
	public SpriteRenderer leftSkiSprite;
	public SpriteRenderer rightSkiSprite;
	public SpriteRenderer rightArmHand;
	public SpriteRenderer rightArmPole;
	public SpriteRenderer leftArmHand;
	public SpriteRenderer leftArmPole;

	public void SetBody(BodyDefinition b) {
		// Reading material rather than sharedMaterial gives this renderer its own material
		// instance in Unity, so other objects using the asset keep their texture.
		bodyRenderer.material.SetTexture("_MainTex", b.tex);
		leftFoot.color = b.bootColour;
		rightFoot.color = b.bootColour;
		leftArmHand.color = b.gloveColour;
		rightArmHand.color = b.gloveColour;
	}

	public void SetGear(GearDefinition g) {
		leftArmPole.color = g.poleColour;
		rightArmPole.color = g.poleColour;
		leftSkiSprite.sprite = g.leftSki;
		leftSkiSprite.color = g.leftSkiColour;
		rightSkiSprite.sprite = g.rightSki;
		rightSkiSprite.color = g.rightSkiColour;
	}

	public void SetHat(HatDefinition h) {
		// All five hat slots go on one material instance: a main texture, two detail layers and a
		// mask for each.
		hatRenderer.material.SetTexture("_MainTex", h.hatMain);
		hatRenderer.material.SetTexture("_DetailTex", h.hatDetail);
		hatRenderer.material.SetTexture("_DetailBackTex", h.hatDetailBack);
		hatRenderer.material.SetTexture("_Mask", h.detailMask);
		hatRenderer.material.SetTexture("_MaskBack", h.detailBackMask);
	}
}
