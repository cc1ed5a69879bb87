/*
 * Nine anchors in row order: upper row 0 to 2, middle row 3 to 5, lower row 6 to 8.
 */
using UnityEngine;

public enum ScreenPosition {
	UpperLeft, UpperMiddle, UpperRight, Left, Middle, Right, LowerLeft, LowerMiddle, LowerRight
}
