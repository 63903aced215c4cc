// Stand-in for Photon PUN 1's PhotonView, PhotonTargets and the [PunRPC] attribute. A view is found by its viewID
// (scene views get theirs from the scene, PhotonNetwork.Instantiate gives actor * 1000 + n); a view with viewID 0 (a
// locally instantiated board tile) is addressed on the other client by its GameObject's name.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum PhotonTargets { All, Others, AllViaServer }

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPCAttribute : System.Attribute {
}

public class PhotonView : MonoBehaviour {
	public int viewID;

	static readonly List<PhotonView> views = new List<PhotonView>();

	public PhotonView(){
		views.Add(this);
	}

	public static PhotonView Find(int viewID){
		views.RemoveAll(v => v == null);   // destroyed
		for (int i = views.Count - 1; i >= 0; i--)
			if (views[i].viewID == viewID) return views[i];
		return null;
	}

	// All: here at once and relayed; Others: relayed only; AllViaServer: everyone, this client too, in the relay's order.
	// Not connected: All and AllViaServer run here, Others goes nowhere.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters){
		if (parameters == null) parameters = new object[] { null };
		if (PhotonNetwork.connected) PhotonNetwork.SendRpc(this, methodName, target == PhotonTargets.AllViaServer, parameters);
		if (target == PhotonTargets.All || (target == PhotonTargets.AllViaServer && !PhotonNetwork.connected)) {
			try {
				Execute(methodName, parameters);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	// runs every [PunRPC] method of that name on this GameObject's MonoBehaviours
	internal void Execute(string methodName, object[] args){
		bool found = false;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) {
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPCAttribute), true)) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				object[] a = (object[])args.Clone();
				for (int i = 0; i < a.Length; i++)
					if (a[i] != null && a[i].GetType() != ps[i].ParameterType && ps[i].ParameterType.IsPrimitive)
						a[i] = System.Convert.ChangeType(a[i], ps[i].ParameterType);
				found = true;
				m.Invoke(mb, a);
			}
		}
		if (!found) Debug.Log("PhotonView " + viewID + " (" + name + ") has no [PunRPC] method " + methodName + " taking " + args.Length + " arguments");
	}
}
