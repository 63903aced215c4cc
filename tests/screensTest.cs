/*
 * Plays a match in-process as player 1 through the `play` helpers and checks the in-game
 * interface. Covered are health bars and portrait icons, hover tooltips, the pause, options, help
 * and chat panels, the surrender and disconnect endings, and the camera. Panels and screens are
 * checked through the "name in" and "name out" lines printed to stdout and collected by
 * `play.shown`. The other client's end of turn is simulated by `theirTurnEnds`. Each test starts
 * from `play.match`, which reloads the menu and the match scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class screensTest
{
	/// <summary>
	/// Sends the other client's `nextTurn` RPC to everyone, then runs two frames so the turn change
	/// is handled before the next assertion.
	/// </summary>
	static void theirTurnEnds(gameManagerScript game) { game.GetComponent<PhotonView>().RPC("nextTurn", PhotonTargets.All); play.frames(2); }

	[Fact]
	public void healthBarsAndStatusIconsFollowTheUnits()
	{
		gameManagerScript game = play.match();
		GameObject valkyrie = play.unit("Valkyrie");
		// Child 1 of the bar object holds its text, in "current/max" form.
		Text bar = valkyrie.GetComponent<healthBar>().healthBarObject.transform.GetChild(1).GetComponent<Text>();
		Assert.Equal("90/90", bar.text);
		valkyrie.GetComponent<unitDetails>().health = 70;
		// The text follows the health only after frames run.
		play.frames(2);
		Assert.Equal("70/90", bar.text);
		Assert.Equal("150/150", play.tile(11, 5).GetComponent<TileScript>().town.GetComponent<healthBar>().healthBarObject.transform.GetChild(1).GetComponent<Text>().text);
		healthScript portrait = GameObject.Find("valkyriePortrait").GetComponent<healthScript>();
		Assert.True(portrait.attackIcon.enabled);
		Assert.True(portrait.moveIcon.enabled);
		play.input("guiManager selectValkyrie");
		play.input("guiManager move");
		play.input("click (1,4)");
		play.seconds(1.5f);
		// Moving spends only the move, so the attack icon stays lit. Ending the turn then clears
		// the attack icon as well.
		Assert.True(portrait.attackIcon.enabled);
		Assert.False(portrait.moveIcon.enabled);
		play.input("guiManager endTurn");
		Assert.False(portrait.attackIcon.enabled);
	}

	[Fact]
	public void hoverTooltipsShowTheDeckAndMoraleAndTheTutorialCountsTheTurns()
	{
		gameManagerScript game = play.match();
		// After one full round (our end of turn plus theirs) the tutorial's count is one higher.
		int turnNo = game.GetComponent<tooltipManager>().turnNo;
		play.input("legendDeck mouseEnter");
		Assert.Equal(GameObject.Find("cardManager").GetComponent<cardManager>().deck.Count.ToString(), GameObject.Find("deckTooltip(Clone)").transform.GetChild(0).GetComponent<Text>().text);
		play.input("legendDeck mouseExit");
		play.seconds(1);                          // it moves out, then goes
		Assert.Null(GameObject.Find("deckTooltip(Clone)"));
		play.input("moraleBlue mouseEnterBlue");
		// At the start of a match the blue morale tooltip reads 0 of 10.
		Assert.Equal("0/10 Morale", GameObject.Find("moraleTooltip(Clone)").transform.GetChild(2).GetComponent<Text>().text);
		play.input("moraleBlue mouseExitBlue");
		play.input("siegeButton mouseEnter");
		Assert.Contains("hoverTooltip(Clone) in", play.shown());
		play.input("siegeButton mouseExit");
		play.input("guiManager endTurn");
		theirTurnEnds(game);
		Assert.Equal(turnNo + 1, game.GetComponent<tooltipManager>().turnNo);
	}

	// pause, in-game options, the help pages and the chat open and close, and the turn goes on as before
	[Fact]
	public void pauseOptionsHelpAndChatLeaveTheTurnRunning()
	{
		gameManagerScript game = play.match();
		// Each input is paired by index with the line it must print. `showOptions` and `pamphlet`
		// toggle, so the second press closes. `cancelSurrender` closes the escape menu, and
		// `turnPage` shows the previous-page button.
		string[] lines = { "key Escape", "guiManager showOptions", "guiManager showOptions", "guiManager cancelSurrender", "guiManager pamphlet", "guiManager turnPage", "guiManager pamphlet", "guiManager displayChat", "guiManager displayChat" };
		string[] shows = { "escMenu in", "optionsMenu in", "optionsMenu out", "escMenu out", "pamphletImage in", "prevPage in", "pamphletImage out", "chatPanel in", "chatPanel out" };
		for (int i = 0; i < lines.Length; i++)
		{
			play.input(lines[i]);
			Assert.Contains(shows[i], play.shown());
		}
		// The timer kept counting while the panels were open.
		float time = game.timerTime;
		play.seconds(1);
		Assert.True(game.timerTime < time);
		Assert.False(game.dontTouch);
		play.input("guiManager endTurn");
		Assert.Equal(2, game.playerTurn);
	}

	[Fact]
	public void surrenderEndsTheGameAndLeadsBackToTheMenu()
	{
		gameManagerScript game = play.match();
		play.input("key Escape");
		play.input("guiManager surrender");
		// The winner is set on the same input; the end screen lines need the 8 seconds after it.
		Assert.Equal(2, game.winner);
		play.seconds(8);
		string screen = play.shown();
		Assert.Contains("Legends Surrender", screen);
		Assert.Contains("legendDefeat in", screen);
		Assert.Contains("continueToMenu in", screen);
		play.input("guiManager backToMenu");
		// `backToMenu` reloads scene 0 and its `mainMenu` object.
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("mainMenu"));
	}

	[Fact]
	public void opponentLeavingIsAWin()
	{
		gameManagerScript game = play.match();
		// Sends the disconnect message to the scene as the networking library would, and the
		// winner is set at once.
		Host.Broadcast("OnPhotonPlayerDisconnected");
		Assert.Equal(1, game.winner);
		play.seconds(8);
		string screen = play.shown();
		Assert.Contains("Fairy Tales Disconnect", screen);
		Assert.Contains("legendVictory in", screen);
	}

	// the camera pans with the arrow keys, glides over a selected unit, shakes when a town is rammed and comes back
	[Fact]
	public void cameraPansFocusesAndShakes()
	{
		gameManagerScript game = play.match();
		Transform cam = GameObject.Find("Main Camera").transform;
		float x = cam.position.x;
		// Input is held for 0.5 s (25 frames), which pans 4 units. The axis is reset so later
		// frames stop panning.
		Input.axes["Horizontal"] = 1;
		play.seconds(0.5f);
		Input.axes["Horizontal"] = 0;
		Assert.Equal(x + 4, cam.position.x, 1);

		play.input("guiManager selectValkyrie");
		Assert.True(cam.GetComponent<CameraScript>().movingToSelected);
		play.seconds(1);
		Assert.False(cam.GetComponent<CameraScript>().movingToSelected);
		// The glide ends with the camera's x at the Valkyrie's column.
		Assert.Equal(1, cam.position.x, 1);

		Vector3 before = cam.position;
		// `before` is reset each turn, so it holds the camera position before the third move,
		// which rams the town and shakes the camera. One second later the camera is back within
		// 0.001.
		for (int turn = 0; turn < 3; turn++)
		{
			if (turn > 0) { play.input("guiManager endTurn"); theirTurnEnds(game); }
			before = cam.position;
			play.input("click siegeEngine");
		}
		Assert.True(Vector3.Distance(before, cam.position) > 0.001f);
		play.seconds(1);
		Assert.True(Vector3.Distance(before, cam.position) < 0.001f);
	}
}
