// Stand-in for Stan's Assets Android Native AndroidNativeUtility: the rating page opens as a URL.
using UnityEngine;

public static class AndroidNativeUtility
{
	public static void OpenAppRatingPage(string url)
	{
		Application.OpenURL(url);
	}
}
