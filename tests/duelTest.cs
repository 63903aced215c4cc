using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class duelTest
{
	static int id(GameObject g) { return g.GetComponent<PhotonView>().viewID; }
	static void rpc(string method, params object[] args) { play.manager().GetComponent<PhotonView>().RPC(method, PhotonTargets.All, args); }
	static int health(GameObject g) { return g.GetComponent<unitDetails>().health; }

	// the Fairy client moved its Puppet next to Anubis (3,1) on its turn: its setDestination RPC arrives here
	static GameObject puppetBesideAnubis()
	{
		GameObject puppet = play.unit("Puppet");
		play.tile(3, 2).GetComponent<PhotonView>().RPC("setDestination", PhotonTargets.All, id(puppet), new Vector3(3, 0.01f, 2));
		play.seconds(1);
		return puppet;
	}

	// Anubis attacks the Puppet and the Legends say yes to the duel
	static void attackPuppet()
	{
		play.input("guiManager selectAnubis");
		play.input("guiManager attack");
		play.input("click (3,2)");
		play.input("guiManager yesBattle");
	}

	// one round: the Legends choose here; the Fairy client's choice and confirmation arrive as its RPCs
	static void round(string mine, string theirs)
	{
		play.input("guiManager " + mine + "AttackSelected");
		play.input("guiManager confirmation");
		rpc("setChoice", id(play.unit("Puppet")), theirs);
		rpc("setConfirm", id(play.unit("Puppet")), true);
		play.seconds(1.5f);
	}

	[Fact]
	public void attackTargetYesSkipChoiceAndDamage()
	{
		play.match();
		GameObject anubis = play.unit("Anubis"), puppet = puppetBesideAnubis();
		play.shown();
		attackPuppet();
		string screen = play.shown();
		Assert.Contains("yesButton in", screen);
		Assert.Contains("skipButton in", screen);
		CameraScript camera = GameObject.Find("Main Camera").GetComponent<CameraScript>();
		Assert.True(camera.movingToAction);   // the duel shot
		play.input("guiManager skipCards");
		rpc("setBlankCard", 2);
		play.seconds(0.5f);
		Assert.Contains("normalAttack in", play.shown());
		round("normal", "heavy");
		Assert.Equal(100 - 15, health(puppet));
		rpc("dealDamage", id(anubis), 25);   // the Fairy client's side of the exchange
		play.seconds(1);
		Assert.Equal(100 - 25, health(anubis));
		Assert.Null(play.manager().GetComponent<combatManager>().attacker);
		Assert.True(anubis.GetComponent<unitDetails>().hasAttacked);
		Assert.False(play.manager().dontTouch);
		play.seconds(2);
		Assert.False(camera.movingToAction);   // back from the duel shot, and the turn goes on
		play.input("guiManager endTurn");
		Assert.Equal(2, play.manager().playerTurn);
	}

	// Anubis (normal 15, heavy 25, punch 5) against the Puppet; the Fairy client's blow lands as 20 raw damage.
	// Legends battle cards are dragged from the hand, Fairy ones arrive as the other client's setBattleCard.
	[Theory]
	[InlineData("normal", "heavy", "", "", 100, 15, 20)]
	[InlineData("normal", "punch", "", "", 100, 5, 20)]
	[InlineData("heavy", "normal", "", "", 100, 25, 20)]
	[InlineData("heavy", "counter", "", "", 100, 6, 20)]
	[InlineData("counter", "heavy", "", "", 100, 25, 20)]
	[InlineData("counter", "normal", "", "", 100, 0, 20)]
	[InlineData("punch", "counter", "", "", 100, 5, 20)]
	[InlineData("counter", "normal", "Nemean Lion", "", 100, 15, 20)]
	[InlineData("normal", "heavy", "Gae Bolg", "", 100, 15, 25)]
	[InlineData("punch", "heavy", "Helpful Elves", "", 100, 8, 20)]
	[InlineData("normal", "heavy", "Mjolnir", "", 100, 30, 20)]
	[InlineData("normal", "heavy", "Odin's Trial", "", 100, 65, 70)]
	[InlineData("normal", "heavy", "Aegis", "", 100, 25, 20)]
	[InlineData("normal", "heavy", "", "Fairy's Protective Charm", 10, 9, 20)]
	public void damageTableAndBattleCards(string mine, string theirs, string myCard, string theirCard, int puppetHealth, int puppetLoss, int anubisLoss)
	{
		gameManagerScript game = play.match();
		game.myMorale = 3;
		GameObject anubis = play.unit("Anubis"), puppet = puppetBesideAnubis();
		puppet.GetComponent<unitDetails>().health = puppetHealth;
		if (myCard != "") cardsTest.draw(myCard);
		attackPuppet();
		if (myCard != "") play.input("drag 0 gameBoard");
		else play.input("guiManager skipCards");
		if (theirCard != "") GameObject.Find("cardManager").GetComponent<PhotonView>().RPC("setBattleCard", PhotonTargets.All, theirCard, "battle", 2, 1, 12);
		else rpc("setBlankCard", 2);
		play.seconds(1.5f);
		round(mine, theirs);
		rpc("dealDamage", id(anubis), 20);
		play.seconds(4);
		Assert.Equal(puppetHealth - puppetLoss, health(puppet));
		Assert.Equal(100 - anubisLoss, health(anubis));
		Assert.Null(game.GetComponent<combatManager>().attacker);
	}

	// the stand goes on while both live: a Puppet on 20 takes two blows, the second one kills it and ends the duel
	[Fact]
	public void heroicStandFightsASecondRound()
	{
		gameManagerScript game = play.match();
		GameObject anubis = play.unit("Anubis"), puppet = puppetBesideAnubis();
		puppet.GetComponent<unitDetails>().health = 20;
		attackPuppet();
		play.input("guiManager skipCards");
		GameObject.Find("cardManager").GetComponent<PhotonView>().RPC("setBattleCard", PhotonTargets.All, "Heroic Stand", "battle", 2, 3, 11);
		play.seconds(1.5f);
		round("normal", "normal");
		rpc("dealDamage", id(anubis), 15);
		play.seconds(1);
		Assert.Equal(5, health(puppet));
		Assert.Equal(puppet, game.GetComponent<combatManager>().defender);
		Assert.Contains("normalAttack in", play.shown());
		round("normal", "normal");
		rpc("dealDamage", id(anubis), 15);
		play.seconds(1);
		Assert.Equal(70, health(anubis));
		Assert.Null(game.GetComponent<combatManager>().attacker);
	}

	[Fact]
	public void aUnitKilledInADuelLeavesTheBoardAndRespawnsAfterItsTurns()
	{
		gameManagerScript game = play.match();
		GameObject anubis = play.unit("Anubis"), puppet = puppetBesideAnubis();
		puppet.GetComponent<unitDetails>().health = 10;
		attackPuppet();
		CameraScript camera = GameObject.Find("Main Camera").GetComponent<CameraScript>();
		Assert.True(camera.movingToAction);   // the duel shot
		play.input("guiManager skipCards");
		rpc("setBlankCard", 2);
		play.seconds(1.5f);
		round("normal", "normal");
		rpc("dealDamage", id(anubis), 15);
		play.seconds(2);
		Assert.Equal(new Vector3(100, 0.5f, 100), puppet.transform.position);
		Assert.Null(play.tile(3, 2).GetComponent<TileScript>().holding);
		Assert.Equal(2, puppet.GetComponent<unitDetails>().deathTimer);
		Image counter = GameObject.Find("puppetPortrait").transform.Find("respawnCounter").GetComponent<Image>();
		Assert.True(counter.enabled);

		play.input("guiManager endTurn");        // the Fairy turn: 1 turn left
		play.frames(3);
		Assert.Equal(1, puppet.GetComponent<unitDetails>().deathTimer);
		game.SendMessage("nextTurn");            // the Fairy client ends its turn
		play.frames(3);
		play.input("guiManager endTurn");        // the Fairy turn again: back on the board
		play.frames(3);
		Assert.Equal(new Vector3(11, 0.5f, 18), puppet.transform.position);
		Assert.Equal(puppet, play.tile(11, 18).GetComponent<TileScript>().holding);
		Assert.Equal(100, health(puppet));
		Assert.Equal(-1, puppet.GetComponent<unitDetails>().deathTimer);
		Assert.False(counter.enabled);
	}

	// every other respawn spot taken: the unit comes back on the list's first one
	[Fact]
	public void aUnitRespawnsOnTheFirstSpotWhenTheOthersAreTaken()
	{
		gameManagerScript game = play.match();
		GameObject puppet = play.unit("Puppet"), block = new GameObject("block");
		List<Vector3> spots = puppet.GetComponent<respawnScript>().respawnList;
		foreach (Vector3 s in spots.Skip(1)) play.tile((int)s.x, (int)s.z).GetComponent<TileScript>().holding = block;
		puppet.GetComponent<unitDetails>().health = 0;
		play.frames(2);
		for (int turn = 0; turn < 2; turn++)
		{
			play.input("guiManager endTurn");
			play.frames(3);
			game.SendMessage("nextTurn");
			play.frames(3);
		}
		Assert.Equal(-1, puppet.GetComponent<unitDetails>().deathTimer);
		Assert.Equal(new Vector3(spots[0].x, 0.5f, spots[0].z), puppet.transform.position);
		Assert.Equal(puppet, play.tile((int)spots[0].x, (int)spots[0].z).GetComponent<TileScript>().holding);
	}
}
