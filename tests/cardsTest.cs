/*
 * Plays cards in a freshly started match and checks what they do to the hand, the units, morale
 * and the card manager. A test puts the chosen card at the front of the deck and draws it with the
 * game's own draw coroutine. It then plays the card with the drag and click inputs a player would
 * give. Cards from the other client are fed in as RPCs on the card manager's PhotonView. The
 * helpers look objects up by name on every call, so they see the objects of the match just
 * started.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class cardsTest
{
	static cardManager cards() { return GameObject.Find("cardManager").GetComponent<cardManager>(); }
	static int hand() { return GameObject.Find("handPanel").transform.childCount; }
	static int health(string unit) { return play.unit(unit).GetComponent<unitDetails>().health; }

	// the card comes first in the deck and is drawn as the game draws; a Legends card lands at the hand's left
	internal static void draw(string name)
	{
		// List.Find gives null for a name that matches no card, which would put null at the front
		// of the deck.
		cards().deck.Insert(0, cards().cards.Find(c => c.name == name));
		cards().StartCoroutine(cards().drawCardv2());
		play.seconds(2.5f);
	}

	// the Fairy client played a field card on a unit: its addActiveCard and boolUpdate RPCs arrive here
	static void theirCard(string name, int picture, string unit, string effect)
	{
		PhotonView view = GameObject.Find("cardManager").GetComponent<PhotonView>();
		view.RPC("addActiveCard", PhotonTargets.All, name, "field", 2, 1, picture);
		view.RPC("boolUpdate", PhotonTargets.All, play.unit(unit).GetComponent<PhotonView>().viewID, effect, true);
		play.frames(3);
	}

	[Fact]
	public void dragPlaysMedicWhichHealsTheClickedUnitToFull()
	{
		gameManagerScript game = play.match();
		game.myMorale = 1;
		game.myMoraleMeter = 5;
		play.unit("Anubis").GetComponent<unitDetails>().health = 40;
		draw("Medic");
		int held = hand();
		play.shown();
		play.input("drag 0 gameBoard");
		play.seconds(1);
		Assert.Equal(held - 1, hand());
		Assert.Contains("Card played: Medic", play.shown());
		Assert.True(cards().effectSearch);
		play.input("click (3,1)");
		play.frames(3);
		// Anubis was set to 40 above, so 100 shows the heal filled him; the meter falling from 5
		// to 2 means the play used 3.
		Assert.Equal(100, health("Anubis"));
		Assert.Equal(2, game.myMoraleMeter);
		Assert.False(cards().effectSearch);
		Assert.Empty(cards().activeCards);
	}

	// a card above the morale level, a field card in the other player's turn, a battle card outside a duel
	[Theory]
	[InlineData("Gleipnir", 1, false)]
	[InlineData("Sharpen", 0, true)]
	[InlineData("Aegis", 1, false)]
	public void anUnplayableCardStaysInTheHand(string name, int morale, bool theirTurn)
	{
		gameManagerScript game = play.match();
		game.myMorale = morale;
		// In the theirTurn case the turn is ended first, so the field card is drawn and dragged
		// while the other player is on turn.
		if (theirTurn) { play.input("guiManager endTurn"); play.frames(3); }
		draw(name);
		int held = hand();
		GameObject card = GameObject.Find("handPanel").transform.GetChild(0).gameObject;
		Assert.Equal(name, card.GetComponent<cardScript>().thisCard.name);
		play.input("drag 0 gameBoard");
		play.seconds(1);
		Assert.Equal(held, hand());
		Assert.Equal(GameObject.Find("handPanel").transform, card.transform.parent);
		Assert.False(card.GetComponent<draggable>().isPlayable);
		Assert.Empty(cards().activeCards);
	}

	[Fact]
	public void cancelPutsTheCardBackInTheHand()
	{
		gameManagerScript game = play.match();
		draw("Sharpen");
		int held = hand();
		play.input("drag 0 gameBoard");
		play.seconds(1);
		Assert.True(game.dontTouch);
		play.input("guiManager cancelCard");
		play.frames(3);
		Assert.Equal(held, hand());
		Assert.Contains(GameObject.Find("handPanel").GetComponentsInChildren<cardScript>(), c => c.thisCard.name == "Sharpen");
		Assert.False(cards().effectSearch);
		Assert.False(game.dontTouch);
	}

	[Fact]
	public void aCardDrawnOverTheHandLimitBurns()
	{
		play.match();
		for (int i = 0; i < 3; i++) draw("Rally");
		play.seconds(3);
		// The match opens with 5 cards in hand, as matchTest checks, so three draws would make 8;
		// a hand of 7 means the third card burnt.
		Assert.Equal(7, hand());
	}

	[Fact]
	public void porridgeHealsTooHotMakesDamageOneAndAHalfTooColdClearsIt()
	{
		gameManagerScript game = play.match();
		play.unit("Puppet").GetComponent<unitDetails>().health = 50;
		theirCard("Porridge Just Right", 19, "Puppet", "porridge");
		// Porridge Just Right gives 10: 50 becomes 60 here, and 95 below becomes 100 rather than
		// 105, since health stops at full.
		Assert.Equal(60, health("Puppet"));
		play.unit("Puppet2").GetComponent<unitDetails>().health = 95;
		theirCard("Porridge Just Right", 19, "Puppet2", "porridge");
		Assert.Equal(100, health("Puppet2"));

		theirCard("Porridge Too Hot", 24, "Anubis", "hot_porridge");
		game.GetComponent<PhotonView>().RPC("dealDamage", PhotonTargets.All, play.unit("Anubis").GetComponent<PhotonView>().viewID, 20);
		// Anubis starts at 100, so 70 means the 20 damage landed as 30 while Too Hot was on him.
		Assert.Equal(70, health("Anubis"));
		theirCard("Porridge Too Cold", 25, "Anubis", "cold_porridge");
		Assert.False(play.unit("Anubis").GetComponent<combatScript>().hot);
	}

	[Fact]
	public void gleipnirKeepsItsTargetStillForItsTurns()
	{
		gameManagerScript game = play.match();
		game.myMorale = 2;
		draw("Gleipnir");
		play.input("drag 0 gameBoard");
		play.seconds(1);
		play.input("click (3,1)");
		int turns = 0;
		// Each pass tries a move to (3,2), beside Anubis; while that is refused, it plays a full
		// round: the local endTurn, then the other client's nextTurn.
		while (true)
		{
			play.input("guiManager selectAnubis");
			play.input("guiManager move");
			if (play.tile(3, 2).GetComponent<TileScript>().validMove) break;
			play.input("guiManager endTurn");
			play.frames(3);
			game.SendMessage("nextTurn");
			play.frames(3);
			// Fails after five rounds rather than looping forever if the target never gets free.
			Assert.True(++turns < 5);
		}
		Assert.Equal(3, turns);
	}
}
