/*
 * Drives the main menu by clicking its drawn buttons and checks the results in PlayerPrefs, the
 * log, the current scene and the menu's audio sources. Each test starts from Load, which resets
 * the game state. The settings test points PlayerPrefs.file at a temporary file to check that a
 * setting is read back when the menu loads again.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
	[Fact]
	public void MenuShowsItsScreenAndPlaysMusicUnlessMuted()
	{
		Load("MainMenu");
		foreach (string shown in new[] { "newBackgroundTex", "newLogoTex", "playStyle", "getAllcarsStyle", "facebookStyle", "moreGamesStyle", "settingsStyle", "gamecenterStyle" })
			Assert.NotNull(Shown(shown));
		Assert.True(Named("menuBackgroundSource").GetComponent<AudioSource>().isPlaying);
		Assert.False(Named("menuBackgroundSource").GetComponent<AudioSource>().mute);

		PlayerPrefs.SetInt("musicStatus", 0);
		// The test expects an interstitial cached here to be shown when the menu loads again.
		ChartboostAndroid.cacheInterstitial(null);
		Engine.Load("MainMenu");
		// One Frame after Engine.Load, as Load does, so the reloaded menu has run its first frame
		// before mute is read.
		Engine.Frame();
		Assert.True(Named("menuBackgroundSource").GetComponent<AudioSource>().mute);
		Assert.True(Logged("[ads] interstitial shown"));
	}

	[Fact]
	public void PlayAndGetAllCarsOpenTheShop()
	{
		Load("MainMenu");
		Click("playStyle");
		Assert.Equal("Shop_Cars", Engine.scene);
		Engine.Frame();
		Assert.Equal("Player_Ferrari", defines.currentCarName);

		Load("MainMenu");
		Click("getAllcarsStyle");
		Engine.Frame();
		// Get all cars is expected to open the shop on index 10, the car named Player_Car11.
		Assert.Equal(10, ShopChangeCars.index);
		Assert.Equal("Player_Car11", defines.currentCarName);
	}

	[Fact]
	public void EveryButtonClicksAndFacebookAndMoreGamesOpen()
	{
		Load("MainMenu");
		Click("facebookStyle");
		Click("moreGamesStyle");
		Click("settingsStyle");
		Click("restoreStyle");
		Click("backStyle");
		Engine.Frame();
		Assert.True(Logged("[open url] https://www.facebook.com/pages/"));
		Assert.True(Logged("[ads] more apps shown"));
		// Each of the five clicks, back included, is expected to log one click sound.
		Assert.Equal(5, Count("on clickSource"));
		Assert.NotNull(Shown("playStyle"));
	}

	[Fact]
	public void LeaderboardsShowAfterSignInWhichStartsBilling()
	{
		Load("MainMenu");
		Click("gamecenterStyle");
		Engine.Run(3);
		Assert.True(PlayGameServices.isSignedIn());
		Assert.True(Logged("[sign-in] leaderboards shown"));
		Assert.True(Logged("[billing] inventory"));
	}

	[Fact]
	public void SettingsToggleMusicAndSoundAndRemoveAdsIsRefused()
	{
		Load("MainMenu");
		Click("settingsStyle");
		Click("musicStatusStyle");
		Click("soundStatusStyle");
		// The default of 1 makes these asserts fail if the keys were never written, not only if
		// they hold 1.
		Assert.Equal(0, PlayerPrefs.GetInt("musicStatus", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("soundStatus", 1));
		Assert.NotNull(Shown("musicOffTex"));
		Assert.True(Named("menuBackgroundSource").GetComponent<AudioSource>().mute);
		Assert.True(Named("clickSource").GetComponent<AudioSource>().mute);

		Click("removeAdsStyle");
		// Several frames pass so that the refused purchase can be logged.
		Engine.Run(6);
		Assert.True(Logged("FAILED TO PURCHASE"));
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));

		Click("musicStatusStyle");
		Assert.Equal(1, PlayerPrefs.GetInt("musicStatus"));
		Assert.False(Named("menuBackgroundSource").GetComponent<AudioSource>().mute);
		Click("getANewCarStyle");
		Assert.Equal("Shop_Cars", Engine.scene);
	}

	[Fact]
	public void SettingsLastToTheNextRun()
	{
		string file = Path.GetTempFileName();
		Load("MainMenu");
		// Set after Load, because Load puts PlayerPrefs.file back to null.
		PlayerPrefs.file = file;
		Click("settingsStyle");
		Click("musicStatusStyle");
		// Set again before the reload; the test relies on the reloaded menu reading musicStatus
		// from this file.
		PlayerPrefs.file = file;
		Engine.Load("MainMenu");
		Engine.Frame();
		Assert.True(Named("menuBackgroundSource").GetComponent<AudioSource>().mute);
		PlayerPrefs.file = null;
		File.Delete(file);
	}

	[Fact]
	public void MenuStopsListeningOnceGone()
	{
		Load("MainMenu");
		Engine.Load("Shop_Cars");
		// Once the menu is gone, a successful inventory query must log nothing the menu would have
		// printed.
		GoogleIAB.init("key");
		Engine.Run(3);
		Assert.False(Logged("Query inventory success"));
	}
}
