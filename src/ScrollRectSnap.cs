using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Snaps the horizontal ScrollRect on the same object to whole pages: SetPos jumps to a page, and
/// once a drag is released the pages glide to the nearest one.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
	public int pages = 4;
	public float snapSpeed = 10f;

	ScrollRect scrollRect;
	int currentPage;
	float lastPos;

	void Awake()
	{
		scrollRect = GetComponent<ScrollRect>();
	}

	public void SetPos(int page)
	{
		currentPage = Mathf.Clamp(page, 0, pages - 1);
		lastPos = PagePos(currentPage);
		scrollRect.horizontalNormalizedPosition = lastPos;
	}

	float PagePos(int page)
	{
		return (float)page / (pages - 1);
	}

	void Update()
	{
		// The pages follow the finger while it is down.
		if (Input.touchCount > 0)
			return;

		float pos = scrollRect.horizontalNormalizedPosition;
		// Moved by a drag since the last snap step: settle on the page nearest to where it was let go.
		if (pos != lastPos)
			currentPage = Mathf.Clamp(Mathf.RoundToInt(pos * (pages - 1)), 0, pages - 1);

		float target = PagePos(currentPage);
		if (pos != target)
		{
			pos = Mathf.Lerp(pos, target, Mathf.Min(1f, snapSpeed * Time.deltaTime));
			if (Mathf.Abs(pos - target) < 0.001f)
				pos = target;
			scrollRect.horizontalNormalizedPosition = pos;
		}
		lastPos = pos;
	}
}
