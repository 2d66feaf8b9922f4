/*
 * Checks the in-game shop's three purchase flags: unpaid products are refused and change no
 * PlayerPrefs, while product IDs added to GoogleIAB.paidForTest grant every car, append a
 * checkpoint and set NoAds.
 */
using UnityEngine;
using Xunit;
using static Play;

public class InGameShopTests
{
	static readonly string[] cars = { "Player_Big_Foot", "Player_Bus", "Player_Ferrari", "Player_Hummer", "Player_Kamaz", "Player_Mustang", "Player_Tank" };

	[Fact]
	public void RefusedPurchasesGrantNothing()
	{
		Load("Game");
		defines.buyAllCars = defines.buyCheckPoint = defines.buyNoAds = true;
		Engine.Run(5);
		// Each of the three flags is expected to log one refusal.
		Assert.Equal(3, Count("refused: not paid"));
		Assert.Equal("", PlayerPrefs.GetString("produsBought"));
		Assert.All(cars, c => Assert.Equal(0, PlayerPrefs.GetInt(c)));
		Assert.Equal("", PlayerPrefs.GetString("checkPoints"));
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
	}

	[Fact]
	public void PaidPurchasesAreGranted()
	{
		Load("Game");
		// paidForTest is static and outlives the test, so the finally block clears it before later
		// tests run.
		GoogleIAB.paidForTest.UnionWith(new[] { "StreetTempleRun_Cars", "StreetTempleRun_CheckPoint", "StreetTempleRun_NoAds" });
		try
		{
			defines.buyAllCars = true;
			Engine.Run(3);
			Assert.All(cars, c => Assert.Equal(1, PlayerPrefs.GetInt(c)));
			Assert.True(Logged("purchaseClip on menuClickSource"));

			PlayerPrefs.SetString("checkPoints", "0.2#");
			defines.createCheckPointAtDistance = 500;
			defines.buyCheckPoint = true;
			Engine.Run(3);
			// With 0.2# already stored, a checkpoint bought at distance 500 is expected to be
			// appended as 0.5#.
			Assert.Equal("0.2#0.5#", PlayerPrefs.GetString("checkPoints"));

			defines.buyNoAds = true;
			Engine.Run(3);
			Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		}
		finally { GoogleIAB.paidForTest.Clear(); }
	}
}
