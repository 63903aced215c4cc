// Stand-in for the GUI Animator plugin (GEAnim): a move never hides the object (scripts still Find it by name);
// it records whether the element is shown and prints "<name> in" / "<name> out".
using UnityEngine;

public enum eGUIMove { Self, SelfAndChildren }

public class GEAnim : MonoBehaviour
{
	public bool shown;

	public void MoveIn() { MoveIn(eGUIMove.SelfAndChildren); }
	public void MoveIn(eGUIMove move) { shown = true; Debug.Log(name + " in"); }
	public void MoveOut() { MoveOut(eGUIMove.SelfAndChildren); }
	public void MoveOut(eGUIMove move) { shown = false; Debug.Log(name + " out"); }
}

public class GEAnimSystem
{
	public static GEAnimSystem Instance = new GEAnimSystem();
	public bool m_AutoAnimation = true;
}
