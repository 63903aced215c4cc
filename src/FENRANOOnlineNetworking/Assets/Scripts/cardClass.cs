/*
 * Plain value type describing one card by name, type, owner, level, picture index and morale cost.
 */
using UnityEngine;

public struct card{
	public string name;
	public int owner;
	public int level;
	public bool playable;
	public string type;
	public int picture;
	public int moraleCost;

	/// <summary>
	/// Leaves moraleCost at 0; both constructors start the card as unplayable.
	/// </summary>
	public card(string n, string t, int o, int l,int p){
		name = n;
		type = t;
		owner = o;
		level = l;
		picture = p;
		moraleCost = 0;
		playable =false;
	}

	public card(string n, string t, int o, int l,int p, int m){
		name = n;
		type = t;
		owner = o;
		level = l;
		picture = p;
		moraleCost = m;
		playable =false;
	}
}
