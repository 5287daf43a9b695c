/*
 * Runs a persistent Heyzap ad controller. On Start it survives scene loads, renames itself, starts
 * the SDK, prefetches video and rewarded ads and shows a bottom banner. Whenever scene 0 loads
 * again, the renamed copy destroys the object still named adScript and shows a video ad, or an
 * interstitial if no video is ready.
 */
using Heyzap;
using UnityEngine;

public class SIREN_adScript_V1 : MonoBehaviour
{
	public string buttonText;
	public Texture buttonTexture;

	private void OnLevelWasLoaded(int level)
	{
		if (level == 0 && this.name == "adScriptDDOL")
		{
			Destroy(GameObject.Find("adScript"));
			if (HZVideoAd.IsAvailable())
			{
				HZVideoAd.Show();
			}
			else
			{
				HZInterstitialAd.Show();
			}
		}
	}
    
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
		name = "adScriptDDOL";
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		HZVideoAd.Fetch();
		HZIncentivizedAd.Fetch();
		HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = "bottom" });
	}

	public void ShowIncentivizedAd()
	{
		if (HZIncentivizedAd.IsAvailable())
		{
			HZIncentivizedAd.Show();
		}
		else
		{
			print("Incentivized ad is unavailable.");
		}
	}
	
	private void OnGUI()
	{
		// The three buttons are 256 by 128, centred horizontally, with tops at 40%, 50% plus 64 px
		// and 67% of screen height.
		if (GUI.Button(new Rect(Screen.width / 2 - 128, Screen.height / 2.5f, 256, 128), "INTERSTITIAL AD"))
		{
			HZInterstitialAd.Show();
		}
		if (GUI.Button(new Rect(Screen.width / 2 - 128, Screen.height / 2f + 64, 256, 128), "VIDEO AD"))
		{
			if (HZVideoAd.IsAvailable())
			{
				HZVideoAd.Show();
			}
		}
		if (GUI.Button(new Rect(Screen.width / 2 - 128, Screen.height / 1.5f, 256, 128), "REWARDED AD"))
		{
			if (HZIncentivizedAd.IsAvailable())
			{
				HZIncentivizedAd.Show();
			}
		}
	}
}
