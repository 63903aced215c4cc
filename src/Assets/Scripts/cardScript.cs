/*
 * Each frame, decides whether this hand card can be played and writes it to draggable.isPlayable,
 * which commands.look also prints. A battle card needs the "card" confirmation and an empty
 * ("null") battle slot; other cards need your turn, no attacker and no effect search. Both also
 * need enough morale.
 */
using UnityEngine;

public class cardScript : MonoBehaviour {
	public card thisCard;

	// Update is called once per frame
	void Update () {
		gameManagerScript gm = GameObject.Find("gameManager").GetComponent<gameManagerScript>();
		combatManager combat = gm.GetComponent<combatManager>();
		cardManager cards = GameObject.Find("cardManager").GetComponent<cardManager>();

		bool playable;
		if(thisCard.type == "battle"){
			card myBattleCard = cards.player2Card;
			if(gm.playerNo == 1){
				myBattleCard = cards.player1Card;
			}
			playable = combat.confirmation == "card" && myBattleCard.name == "null";
		}
		else{
			playable = gm.playerNo == gm.playerTurn && combat.attacker == null && !cards.effectSearch;
		}
		GetComponent<draggable>().isPlayable = playable && thisCard.level <= gm.myMorale && thisCard.moraleCost <= gm.myMoraleMeter;
	}

	public void activateCard(){
		GameObject.Find("cardManager").GetComponent<cardManager>().activateCard(thisCard);
	}
}
