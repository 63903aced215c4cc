/*
 * Checks the turn cycle from player 1's side: the countdown timer, ending a turn, timeouts,
 * per-turn resets of units, effect timers, and morale growth. The other client is simulated with
 * RPCs. `nextTurn` ends its turn. `boolUpdate` on the card manager sets a named effect flag on a
 * unit given by its view id. When effects are applied relative to the turn ends decides how many
 * turns each one lasts.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class turnTest
{
	/// <summary>
	/// The RPC reaches this client too; the two frames let the turn change run.
	/// </summary>
	static void theirTurnEnds(gameManagerScript game) { game.GetComponent<PhotonView>().RPC("nextTurn", PhotonTargets.All); play.frames(2); }
	// a field card's effect on a unit, as the card's owner sends it
	static void effect(string unit, string name) { GameObject.Find("cardManager").GetComponent<PhotonView>().RPC("boolUpdate", PhotonTargets.All, play.unit(unit).GetComponent<PhotonView>().viewID, name, true); }

	[Fact]
	public void timerCountsDownAndEndTurnPassesTheTurn()
	{
		gameManagerScript game = play.match();
		// 10 s is 500 fixed frames of 0.02 s, so the timer drops by 10, to one decimal place.
		float start = game.timerTime;
		play.seconds(10);
		Assert.Equal(start - 10, game.timerTime, 1);
		Assert.Equal(game.timer.ToString(), GameObject.Find("turnTime").GetComponent<Text>().text);
		play.shown();
		play.input("guiManager endTurn");
		// Ending a turn hands it to player 2, counts one turn and resets the timer to 120.
		Assert.Equal(2, game.playerTurn);
		Assert.Equal(1, game.turnCount);
		Assert.Equal(120, game.timerTime, 1);
		string screen = play.shown();
		Assert.Contains("endTurnButton out", screen);
		Assert.Contains("Turn time taken: ", screen);
		Assert.Contains("fairyTurnEnemy in", screen);
		// Ending the turn during the other side's turn changes nothing.
		play.input("guiManager endTurn");
		Assert.Equal(2, game.playerTurn);
		theirTurnEnds(game);
		Assert.Equal(1, game.playerTurn);
		Assert.Contains("endTurnButton in", play.shown());
	}

	[Fact]
	public void timeoutEndsTheTurnUnlessSomethingIsGoingOn()
	{
		gameManagerScript game = play.match();
		// While `dontTouch` is set, the timer runs down to 0 but the turn is not passed. It passes
		// within two frames of clearing the flag.
		game.dontTouch = true;
		game.timerTime = 1;
		play.seconds(2);
		Assert.Equal(1, game.playerTurn);
		Assert.Equal(0, game.timerTime, 1);
		game.dontTouch = false;
		play.frames(2);
		Assert.Equal(2, game.playerTurn);
	}

	[Fact]
	public void turnsResetUnitsAndRunTheEffectTimersDown()
	{
		gameManagerScript game = play.match();
		play.input("guiManager selectValkyrie");
		play.input("guiManager move");
		play.input("click (1,4)");
		play.seconds(1.5f);
		unitMovement valkyrie = play.unit("Valkyrie").GetComponent<unitMovement>();
		Assert.True(valkyrie.moved);
		effect("Valkyrie", "evacuate");
		effect("Anubis", "sharpen");
		effect("Valkyrie", "sharpen");           // twice: +4 for two of its turns
		effect("Valkyrie", "sharpen");
		effect("Troll", "gleipnir");
		// One sharpen raises Anubis from 15 to 17. The other side's next end of turn takes it back
		// to 15, while the Valkyrie's double sharpen gives 16 and then 14 a round later.
		Assert.Equal(17, play.unit("Anubis").GetComponent<unitDetails>().normalDamage);
		play.input("guiManager endTurn");
		Assert.False(valkyrie.moved);
		Assert.False(valkyrie.selected);
		// These effects arrive during the other side's turn. The glass slipper is cleared when
		// that turn ends. The apple lasts one more round, and the bargain lasts until our second
		// end of turn after it.
		effect("Puppet", "glassSlipper");
		effect("Puppet2", "bargain");
		effect("Merlin", "apple");
		theirTurnEnds(game);
		Assert.False(valkyrie.evacuate);
		Assert.False(play.unit("Anubis").GetComponent<unitDetails>().sharpen);
		Assert.Equal(15, play.unit("Anubis").GetComponent<unitDetails>().normalDamage);
		Assert.True(play.unit("Valkyrie").GetComponent<unitDetails>().sharpen);
		Assert.Equal(16, play.unit("Valkyrie").GetComponent<unitDetails>().normalDamage);
		Assert.False(play.unit("Puppet").GetComponent<unitMovement>().glassSlipper);
		Assert.True(play.unit("Merlin").GetComponent<unitDetails>().apple);
		play.input("guiManager endTurn");
		Assert.True(play.unit("Puppet2").GetComponent<unitDetails>().bargain);
		theirTurnEnds(game);
		Assert.False(play.unit("Merlin").GetComponent<unitDetails>().apple);
		Assert.False(play.unit("Valkyrie").GetComponent<unitDetails>().sharpen);
		Assert.Equal(14, play.unit("Valkyrie").GetComponent<unitDetails>().normalDamage);
		play.input("guiManager endTurn");
		Assert.False(play.unit("Puppet2").GetComponent<unitDetails>().bargain);
		Assert.True(play.unit("Troll").GetComponent<unitMovement>().gleipnir);
		theirTurnEnds(game);
		play.input("guiManager endTurn");
		// Gleipnir, set during our first turn, lasts through three of our ends of turn, and its
		// timer is then left at -1.
		Assert.False(play.unit("Troll").GetComponent<unitMovement>().gleipnir);
		Assert.Equal(-1, play.unit("Troll").GetComponent<unitDetails>().gleipnirTimer);
	}

	// morale level 3 (three points held): 1 + 3 x 3 = 10 a turn, so the meter fills and a card is drawn
	[Fact]
	public void moraleGrowsEachTurnAndEveryTenDrawACard()
	{
		gameManagerScript game = play.match();
		game.myMorale = 3;
		play.input("guiManager endTurn");
		// Their meter gains 1 at their level 0 (1 + 3 × 0).
		Assert.Equal(1, game.theirMoraleMeter);
		int hand = GameObject.Find("handPanel").transform.childCount;
		play.seconds(3);
		theirTurnEnds(game);
		Assert.Equal(10, GameObject.Find("moraleBlue").GetComponent<moraleGUI>().gained);
		// The morale animation needs time. When it ends, the full meter has been emptied back to 0
		// and one card has been added to the hand.
		play.seconds(6);
		Assert.Equal(0, game.myMoraleMeter);
		Assert.Equal(0, GameObject.Find("moraleBlue").GetComponent<moraleGUI>().morale);
		Assert.Equal(hand + 1, GameObject.Find("handPanel").transform.childCount);
	}
}
