/*
 * Drives the car shop with one-frame horizontal swipes and its Next and Prev buttons, checking the
 * selected index, which car stands on show and which world is in place.
 */
using UnityEngine;
using Xunit;
using static Play;

public class ShopTests
{
	static void Swipe(float dx)
	{
		// A Moved touch with a horizontal delta for one frame; the tests treat 30 as a full swipe
		// and 15 as too short to change car.
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0) } };
		Engine.Frame();
	}

	[Fact]
	public void SwipesStepThroughTheCarsAndStopAtTheEnds()
	{
		Load("Shop_Cars");
		Swipe(-30);
		// Swiping back on the first car leaves the index at 0.
		Assert.Equal(0, ShopChangeCars.index);
		Swipe(30);
		Assert.Equal("Player_Mustang", defines.currentCarName);
		Assert.Equal(new Vector3(0, 0, 5), Named("Player_Mustang").transform.position);
		// The chosen car stands at z 5 and the one no longer shown is parked at y -1000.
		Assert.Equal(-1000, Named("Player_Ferrari").transform.position.y);
		Swipe(15);
		Assert.Equal(1, ShopChangeCars.index);
		Swipe(-30);
		Assert.Equal("Player_Ferrari", defines.currentCarName);
		// Twelve more swipes stop at index 10, the last car.
		for (int i = 0; i < 12; i++)
			Swipe(30);
		Assert.Equal(10, ShopChangeCars.index);
		float yaw = Named("Player_Car11").transform.eulerAngles.y;
		Engine.Run(30);
		// The car on show turns 25 degrees in 30 frames, to one decimal.
		Assert.Equal(yaw + 25, Named("Player_Car11").transform.eulerAngles.y, 1);
	}

	[Fact]
	public void NextAndPrevFadeThePlaneAndSwapTheWorld()
	{
		Load("Shop_Cars");
		// Prev is not drawn on the first world, and Next is not on the last.
		Assert.Null(Shown("Prev"));
		Click("Next");
		Assert.True(Named("OcluzionPlane").activeSelf);
		Engine.Run(100);
		// The plane shows during the swap; after 100 frames the worlds have traded places, and
		// after 200 the plane is hidden.
		Assert.Equal(-1000, Named("World1").transform.position.y);
		Assert.Equal(0, Named("World2").transform.position.y);
		Engine.Run(100);
		Assert.False(Named("OcluzionPlane").activeSelf);
		Assert.Null(Shown("Next"));
		Click("Prev");
		Engine.Run(200);
		Assert.Equal(0, Named("World1").transform.position.y);
	}
}
