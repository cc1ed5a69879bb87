/// <summary>
/// Plain value holding an x, y position and a sprite number.
/// </summary>
public struct Cliff {
	public float xVal;
	public float yVal;
	public int spriteNum;

	public Cliff(float xVal, float yVal, int spriteNum) {
		this.xVal = xVal;
		this.yVal = yVal;
		this.spriteNum = spriteNum;
	}
}
