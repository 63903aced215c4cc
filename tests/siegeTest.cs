using UnityEngine;
using Xunit;

public class siegeTest
{
	static siegeMoveScript siege() { return GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>(); }
	static string at(GameObject tile) { return tile ? tile.name : "none"; }

	// the other client (the Fairy Tales) ends its turn
	static void theirTurnEnds(gameManagerScript game) { game.GetComponent<PhotonView>().RPC("nextTurn", PhotonTargets.All); play.frames(2); }

	[Fact]
	public void legendsMoveTheSiegeEngineOnceATurnAlongThePathAndRamTheTown()
	{
		gameManagerScript game = play.match();
		play.input("click siegeEngine");
		play.seconds(2);
		Assert.Equal("(7,4)", at(siege().currentTile));
		Assert.Equal("(7,3)", at(siege().previousTile));
		Assert.Null(play.tile(7, 1).GetComponent<TileScript>().holding);
		Assert.Same(siege().gameObject, play.tile(7, 4).GetComponent<TileScript>().holding);
		Assert.Equal(4f, siege().transform.position.z, 2);

		play.input("click siegeEngine");
		play.seconds(1);
		Assert.Equal("(7,4)", at(siege().currentTile));

		for (int turn = 0; turn < 2; turn++)
		{
			play.input("guiManager endTurn");
			theirTurnEnds(game);
			play.input("click siegeEngine");
			play.seconds(2);
		}
		// (7,5) (8,5) (9,5), then (10,5) and the town on (11,5) stops it and takes the ram
		Assert.Equal("(10,5)", at(siege().currentTile));
		Assert.Equal(150 - 50, play.tile(11, 5).GetComponent<TileScript>().holding.GetComponent<townScript>().health);
	}

	// a card drawn into the hand as the game draws them (the deck's first card), then dragged onto the board
	internal static void playFromHand(card c)
	{
		cardManager cards = GameObject.Find("cardManager").GetComponent<cardManager>();
		cards.deck.Insert(0, c);
		cards.StartCoroutine(cards.drawCardv2());
		play.seconds(2.5f);
		play.input("drag " + (c.owner == 1 ? 0 : GameObject.Find("handPanel").transform.childCount - 1) + " gameBoard");
		play.frames(5);
	}

	// Road Block and Happily Ever After come from the Fairy Tales' client in their turn, Greased Wheels is played here
	[Theory]
	[InlineData("Road Block", "(7,3)")]
	[InlineData("Happily Ever After", "(7,1)")]
	[InlineData("Greased Wheels", "(9,5)")]
	public void fieldCardsChangeHowFarTheSiegeEngineGoes(string name, string endsOn)
	{
		gameManagerScript game = play.match();
		play.input("guiManager endTurn");
		if (name == "Greased Wheels")
		{
			theirTurnEnds(game);
			game.myMorale = 2;
			playFromHand(new card(name, "field", 1, 2, 6));
			Assert.True(siege().greased);
		}
		else
		{
			GameObject.Find("cardManager").GetComponent<PhotonView>().RPC("addActiveCard", PhotonTargets.All, name, "field", 2, 1, name == "Road Block" ? 33 : 37);
			play.frames(5);
			theirTurnEnds(game);
		}
		play.input("click siegeEngine");
		play.seconds(3);
		Assert.Equal(endsOn, at(siege().currentTile));
		Assert.Equal(3, siege().movementRange);
		Assert.False(siege().myBoostParticle.activeSelf);
	}

	// the Fairy Tales' client: the Legends' client moves the siege engine three times (ramming the first town), the
	// Monkey walks up beside it, attacks it, then again after Barbed Armour, then destroys it
	[Fact]
	public void fairyUnitAttacksTheSiegeEngineBarbedArmourHitsBackAndItsFallIsTheFairyVictory()
	{
		gameManagerScript game = play.match(2);
		PhotonView engine = GameObject.FindWithTag("SiegeEngine").GetComponent<PhotonView>();
		GameObject monkey = play.unit("Monkey");
		string[] steps = { "(13,15)", "(13,11)", "(13,7)", "(10,6)" };
		foreach (string step in steps)
		{
			engine.RPC("moveSiege", PhotonTargets.All);
			theirTurnEnds(game);
			play.input("guiManager selectMonkey");
			play.input("guiManager move");
			play.input("click " + step);
			play.seconds(1.5f);
			play.input("guiManager endTurn");
		}
		Assert.Equal("(10,5)", at(siege().currentTile));
		Assert.Equal("(10,6)", at(monkey.GetComponent<unitMovement>().currentTile));
		for (int attack = 0; attack < 3; attack++)
		{
			if (attack == 1) GameObject.Find("cardManager").GetComponent<PhotonView>().RPC("addActiveCard", PhotonTargets.All, "Barbed Armour", "field", 1, 2, 7);
			if (attack == 2) siege().health = 10;
			play.frames(5);
			theirTurnEnds(game);
			play.shown();
			play.input("guiManager selectMonkey");
			play.input("guiManager attack");
			play.input("click siegeEngine");
			play.seconds(1);
			if (attack == 0) { Assert.Equal(200 - 14, siege().health); Assert.Equal(90, monkey.GetComponent<unitDetails>().health); }
			if (attack == 1) { Assert.Equal(200 - 28, siege().health); Assert.Equal(80, monkey.GetComponent<unitDetails>().health); }
			play.input("guiManager endTurn");
		}
		Assert.Equal(2, game.winner);
		play.seconds(8);
		Assert.Contains("fairyVictory in", play.shown());
	}

	// the Legends' client: the other client's unit destroys the engine, the Legends see their defeat
	[Fact]
	public void siegeEngineDestroyedByTheirUnitShowsTheLegendsDefeat()
	{
		gameManagerScript game = play.match();
		siege().health = 10;
		GameObject.FindWithTag("SiegeEngine").GetComponent<PhotonView>().RPC("damageNonUnit", PhotonTargets.All, scenes.siegeView, play.unit("Troll").GetComponent<PhotonView>().viewID, 14);
		play.seconds(8);
		Assert.Equal(2, game.winner);
		Assert.Contains("legendDefeat in", play.shown());
	}
}
