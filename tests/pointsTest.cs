using UnityEngine;
using Xunit;

public class pointsTest
{
	static void theirTurnEnds(gameManagerScript game) { game.GetComponent<PhotonView>().RPC("nextTurn", PhotonTargets.All); play.frames(2); }
	static townScript town(int x, int z) { return play.tile(x, z).GetComponent<TileScript>().town.GetComponent<townScript>(); }

	// this side's unit walks a step a turn (select, Move, click the tile), the other side's turns end between
	// (theirs: what the other side does in its turn before this one's i-th step)
	static void walk(gameManagerScript game, string unit, string[] steps, System.Action<int> theirs = null)
	{
		for (int i = 0; i < steps.Length; i++)
		{
			if (game.playerTurn != game.playerNo)
			{
				if (theirs != null) theirs(i);
				play.seconds(1.5f);
				theirTurnEnds(game);
			}
			play.input("guiManager select" + unit);
			play.input("guiManager move");
			play.input("click " + steps[i]);
			play.seconds(1.5f);
			if (i < steps.Length - 1) play.input("guiManager endTurn");
		}
	}

	// the Legends' client moves its Valkyrie (1,1) -> (5,1) -> (5,5) and the siege engine once, while the Monkey walks
	static void fairyMonkeyWalks(gameManagerScript game, string last)
	{
		cardManager cards = GameObject.Find("cardManager").GetComponent<cardManager>();
		cards.player = 2;
		cards.otherPlayer = 1;
		int valkyrie = play.unit("Valkyrie").GetComponent<PhotonView>().viewID;
		walk(game, "Monkey", new[] { "(13,15)", "(13,11)", "(9,11)", "(6,10)", last }, i =>
		{
			if (i == 0) GameObject.FindWithTag("SiegeEngine").GetComponent<PhotonView>().RPC("moveSiege", PhotonTargets.All);
			if (i < 2) play.tile(5, 1 + 4 * i).GetComponent<PhotonView>().RPC("setDestination", PhotonTargets.All, valkyrie, play.tile(5, 1 + 4 * i).transform.position);
		});
	}

	static capturePoint pointAt(int x, int z)
	{
		foreach (GameObject p in GameObject.FindGameObjectsWithTag("capturePoint")) if (p.GetComponent<capturePoint>().tileLocation == play.tile(x, z)) return p.GetComponent<capturePoint>();
		return null;
	}

	static void attack(string unit, string target)
	{
		play.input("guiManager select" + unit);
		play.input("guiManager attack");
		play.input("click " + target);
		play.seconds(1);
	}

	[Fact]
	public void legendsUnitAttackingATownLowersItsHealth()
	{
		gameManagerScript game = play.match();
		walk(game, "Valkyrie", new[] { "(1,5)", "(2,8)" });
		play.input("guiManager endTurn");
		theirTurnEnds(game);
		attack("Valkyrie", "(2,9)");
		Assert.Equal(150 - 14, town(2, 9).health);
		Assert.True(play.unit("Valkyrie").GetComponent<unitDetails>().hasAttacked);
		Assert.Equal(0, game.winner);
	}

	// the last town falls to the Legends' unit: both clients see the game end in the Legends' favour
	[Theory]
	[InlineData(1, "legendVictory in")]
	[InlineData(2, "fairyDefeat in")]
	public void lastTownsFallIsTheLegendsVictory(int playerNo, string shown)
	{
		gameManagerScript game = play.match(playerNo);
		town(7, 19).health = 10;
		town(7, 19).GetComponent<PhotonView>().RPC("damageNonUnit", PhotonTargets.All, town(7, 19).GetComponent<PhotonView>().viewID, play.unit("Anubis").GetComponent<PhotonView>().viewID, 15);
		play.seconds(8);
		Assert.Equal(1, game.winner);
		Assert.Contains(shown, play.shown());
	}

	// the Fairy Tales' Monkey captures (6,7), builds a cannon tower there and shoots the siege engine (a projectile
	// flies) and the Valkyrie three tiles away (a one-way shot)
	[Fact]
	public void unitCapturesAPointBuildsACannonTowerAndShootsFromIt()
	{
		gameManagerScript game = play.match(2);
		fairyMonkeyWalks(game, "(6,10)");
		int hand = GameObject.Find("handPanel").transform.childCount;
		play.shown();
		play.input("guiManager selectMonkey");
		play.input("guiManager move");
		play.input("click (6,7)");
		play.seconds(3);
		capturePoint point = pointAt(6, 7);
		Assert.Equal(2, point.ownedBy);
		Assert.Equal(1, game.myMorale);
		Assert.Equal(hand + 1, GameObject.Find("handPanel").transform.childCount);
		string screen = play.shown();
		Assert.Contains("siegeButton in", screen);
		Assert.Contains("healingButton in", screen);
		Assert.True(game.dontTouch);

		play.input("guiManager siegeUpgrade");
		Assert.True(point.siege);
		Assert.False(game.dontTouch);
		Assert.NotNull(GameObject.Find("cannonTower(Clone)"));

		play.input("guiManager selectMonkey");
		play.input("guiManager attack");
		play.input("click siegeEngine");
		Assert.Equal(200 - 21, GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().health);
		Assert.NotNull(GameObject.Find("cannonBall(Clone)"));
		play.seconds(2);
		Assert.Null(GameObject.Find("cannonBall(Clone)"));

		play.input("guiManager endTurn");
		theirTurnEnds(game);
		attack("Monkey", "(5,5)");
		play.input("guiManager oneWayConfirm");
		play.seconds(6);
		Assert.Equal(90 - 8, play.unit("Valkyrie").GetComponent<unitDetails>().health);
		Assert.Equal(90, play.unit("Monkey").GetComponent<unitDetails>().health);
	}

	[Fact]
	public void swordOfTruthGivesAOneWayShotTwoTilesAway()
	{
		gameManagerScript game = play.match(2);
		fairyMonkeyWalks(game, "(5,7)");
		game.myMorale = 2;
		siegeTest.playFromHand(new card("Sword of Truth", "field", 2, 2, 14));
		play.input("click (5,7)");
		Assert.True(play.unit("Monkey").GetComponent<combatScript>().truth);
		attack("Monkey", "(5,5)");
		play.input("guiManager oneWayConfirm");
		play.seconds(6);
		Assert.Equal(90 - 14, play.unit("Valkyrie").GetComponent<unitDetails>().health);
		Assert.Equal(90, play.unit("Monkey").GetComponent<unitDetails>().health);
	}

	// the Legends capture (1,8): morale level, a card, the Legends' tower buttons; the boost tower adds a step
	[Fact]
	public void legendsCaptureAPointAndTheBoostTowerTakesTheSiegeEngineFurther()
	{
		gameManagerScript game = play.match();
		walk(game, "Valkyrie", new[] { "(1,5)", "(1,8)" });
		play.seconds(3);
		Assert.Equal(1, pointAt(1, 8).ownedBy);
		Assert.Equal(1, game.myMorale);
		Assert.Contains("boostButton in", play.shown());
		play.input("guiManager boostUpgrade");
		Assert.True(pointAt(1, 8).boost);
		Assert.Equal(4, GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().movementRange);
		play.input("click siegeEngine");
		play.seconds(3);
		Assert.Equal("(7,5)", GameObject.FindWithTag("SiegeEngine").GetComponent<siegeMoveScript>().currentTile.name);
	}

	// the Fairy Tales' healing tower on (6,7) heals the Monkey standing on it when the turn passes; the Monkey leaves,
	// the Legends' Valkyrie steps on: the point and a morale level change hands
	[Fact]
	public void healingTowerHealsItsUnitEachTurnAndAnEnemySteals()
	{
		gameManagerScript game = play.match(2);
		fairyMonkeyWalks(game, "(6,7)");
		play.seconds(3);
		play.input("guiManager healingUpgrade");
		Assert.True(pointAt(6, 7).healing);
		play.unit("Monkey").GetComponent<unitDetails>().health = 60;
		play.input("guiManager endTurn");
		play.frames(2);
		Assert.Equal(70, play.unit("Monkey").GetComponent<unitDetails>().health);
		theirTurnEnds(game);
		play.input("guiManager selectMonkey");
		play.input("guiManager move");
		play.input("click (6,9)");
		play.seconds(1.5f);
		play.input("guiManager endTurn");
		play.shown();
		play.tile(6, 7).GetComponent<PhotonView>().RPC("setDestination", PhotonTargets.All, play.unit("Valkyrie").GetComponent<PhotonView>().viewID, play.tile(6, 7).transform.position);
		play.seconds(3);
		Assert.Equal(1, pointAt(6, 7).ownedBy);
		Assert.False(pointAt(6, 7).healing);
		Assert.Equal(0, game.myMorale);
		Assert.Equal(1, game.theirMorale);
	}
}
