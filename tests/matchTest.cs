/*
 * Starts a match and checks the board it builds: counts of tagged objects, a siege tile, the first
 * turn and the opening hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class matchTest
{
	[Fact]
	public void boardSetUpPlacesEverythingAndStartsTheLegendsTurn()
	{
		gameManagerScript game = play.match();
		string screen = play.shown();
		// A 15 by 21 grid, one Tile object per square.
		Assert.Equal(15 * 21, GameObject.FindGameObjectsWithTag("Tile").Length);
		Assert.Equal(10, GameObject.FindGameObjectsWithTag("Unit").Length);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Town").Length);
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("capturePoint").Length);
		Assert.True(play.tile(7, 1).GetComponent<TileScript>().siegeTile);
		Assert.Equal(1, game.playerTurn);
		Assert.Contains("legendTurn in", screen);
		Assert.Equal(5, GameObject.Find("handPanel").transform.childCount);
	}
}
