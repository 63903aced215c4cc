/*
 * Drives a match through the play helper with GUI commands, board clicks and short waits, then
 * checks unit positions, tile occupants and the validMove marks on tiles. The first test covers an
 * ordinary move and its once-per-turn limit; the second uses the Order card to move a unit that
 * has already moved.
 */
using UnityEngine;
using Xunit;

public class unitsTest
{
	static bool marked(int x, int z) { return play.tile(x, z).GetComponent<TileScript>().validMove; }

	[Fact]
	public void portraitSelectsMoveMarksReachableTilesAndAClickMovesOncePerTurn()
	{
		play.match();
		GameObject anubis = play.unit("Anubis");
		play.shown();
		play.input("guiManager selectAnubis");
		string screen = play.shown();
		Assert.Contains("attackButton in", screen);
		Assert.Contains("moveButton in", screen);
		Assert.True(anubis.GetComponent<unitMovement>().selected);

		play.input("guiManager move");
		// Anubis starts on (3,1), so (3,4) and (6,1) are exactly three steps away and (3,0) is
		// one.
		Assert.True(marked(3, 4) && marked(6, 1) && marked(3, 0));
		Assert.False(marked(3, 5));   // four steps away (range 3)
		Assert.False(marked(2, 1));   // Minotaur stands there
		Assert.False(marked(1, 3));   // only reachable round the blocked column, too far

		play.input("click (3,4)");
		// Lets a second of play pass before positions and occupants are read.
		play.seconds(1);
		Assert.Equal(new Vector3(3, 0.5f, 4), anubis.transform.position);
		Assert.Null(play.tile(3, 1).GetComponent<TileScript>().holding);
		Assert.Equal(anubis, play.tile(3, 4).GetComponent<TileScript>().holding);
		Assert.True(anubis.GetComponent<unitMovement>().moved);
		Assert.False(marked(3, 5));

		// a second move that turn: the Move button stays away and a marked-looking click does nothing
		play.shown();
		play.input("guiManager selectAnubis");
		Assert.DoesNotContain("moveButton in", play.shown());
		play.input("guiManager move");
		Assert.False(marked(3, 5));
		play.input("click (3,5)");
		play.seconds(1);
		Assert.Equal(anubis, play.tile(3, 4).GetComponent<TileScript>().holding);
	}

	[Fact]
	public void orderMovesAUnitThatHasAlreadyMoved()
	{
		gameManagerScript game = play.match();
		GameObject anubis = play.unit("Anubis");
		play.input("guiManager selectAnubis");
		play.input("guiManager move");
		play.input("click (3,4)");
		play.seconds(1);
		game.myMorale = 1;
		game.myMoraleMeter = 5;
		cardsTest.draw("Order");
		play.input("drag 0 gameBoard");
		play.seconds(1);
		// With the Order card on the board, clicking Anubis's tile selects it for an ordered move
		// despite its moved flag.
		play.input("click (3,4)");
		Assert.True(anubis.GetComponent<unitMovement>().order);
		Assert.True(marked(3, 6));
		play.input("click (3,6)");
		play.seconds(1);
		Assert.Equal(anubis, play.tile(3, 6).GetComponent<TileScript>().holding);
		Assert.Null(play.tile(3, 4).GetComponent<TileScript>().holding);
		Assert.False(anubis.GetComponent<unitMovement>().order);
		Assert.False(game.order);
		// Once the ordered move is done, the order flags clear and nothing stays marked.
		Assert.False(marked(3, 7));
	}
}
