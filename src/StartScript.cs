using UnityEngine;

/// <summary>
/// Start of scene "Main": keeps the language and the ad flags that the other scenes read, then
/// opens the menu. Ads are not part of this code; the flags stay plain fields.
/// </summary>
public class StartScript : MonoBehaviour {
	public static string Language;
	public static bool BannerViewReloadFlag;
	public static bool InterstitialReloadFlag;
	public static bool InterstitialShowFlag;
	public static bool BannerViewCloseFlag;

	void Start () {
		Language=Application.systemLanguage.ToString();
		Application.LoadLevel("Menu");
	}
}
