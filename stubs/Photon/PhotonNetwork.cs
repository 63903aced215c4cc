// Stand-in for Photon PUN 1's client API (PhotonNetwork, Room, RoomOptions, TypedLobby). Instead of the Photon Cloud
// it talks over TCP to the relay of stubs/PhotonRelay, whose address is the environment variable PHOTON_RELAY
// ("host:port" or "host"; default 127.0.0.1:5055). A reader thread queues the relay's messages; they are handled on
// the main thread at each frame start (callbacks go to every active MonoBehaviour through Host.Broadcast, as PUN does).
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Photon;

/// <summary>
/// Empty in this stub. In PUN a TypedLobby carries a lobby name and type, and CreateRoom and
/// JoinOrCreateRoom ignore it here.
/// </summary>
public class TypedLobby {
}

public class RoomOptions {
	public int maxPlayers;
	public bool isVisible = true;
}

public class Room {
	public string name;
	public int playerCount, maxPlayers;
	bool isVisible, isOpen;

	internal Room(string name, int playerCount, int maxPlayers, bool visible, bool open){
		this.name = name; this.playerCount = playerCount; this.maxPlayers = maxPlayers; isVisible = visible; isOpen = open;
	}

	// setting these tells the relay (a hidden or closed room is not joined at random)
	public bool visible { get { return isVisible; } set { isVisible = value; send(); } }
	public bool open { get { return isOpen; } set { isOpen = value; send(); } }

	void send(){
		PhotonNetwork.Send(w => { w.Write((byte)'P'); w.Write(isVisible); w.Write(isOpen); });
	}
}

public static class PhotonNetwork {
	public static bool autoJoinLobby = true;
	public static bool connected, connecting;
	public static int countOfPlayers;
	public static Room room;
	public static int actorNumber = 1;   // given by the relay on connecting

	static readonly object sendLock = new object();
	static readonly ConcurrentQueue<(int gen, byte[] msg)> inbox = new ConcurrentQueue<(int, byte[])>();
	static TcpClient client;
	static int generation, lastViewNo, loadedBefore;
	static bool loading;

	/// <summary>
	/// gameVersion is ignored here. PUN uses it to keep clients with different versions apart. The
	/// connection is made on a background thread, and connected becomes true only when the relay's
	/// welcome is handled.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion){
		Disconnect();
		Host.frameStart -= pump;
		Host.frameStart += pump;
		connecting = true;
		string address = System.Environment.GetEnvironmentVariable("PHOTON_RELAY");
		if (string.IsNullOrEmpty(address)) address = "127.0.0.1";
		string[] hp = address.Split(':');
		int port = hp.Length > 1 ? int.Parse(hp[1]) : 5055, gen;
		lock (sendLock) gen = generation;
		new Thread(() => read(gen, hp[0], port)) { IsBackground = true }.Start();
		return true;
	}

	static void read(int gen, string host, int port){
		try {
			TcpClient c = new TcpClient();
			c.NoDelay = true;
			c.Connect(host, port);
			lock (sendLock) {
				if (gen != generation) { c.Close(); return; }
				client = c;
			}
			BinaryReader r = new BinaryReader(c.GetStream());
			while (true) {
				int n = r.ReadInt32();
				inbox.Enqueue((gen, r.ReadBytes(n)));
			}
		} catch (System.Exception) {
		}
		inbox.Enqueue((gen, null));   // could not connect, or the connection is gone
	}

	public static void Disconnect(){
		lock (sendLock) {
			generation++;
			if (client != null) client.Close();
			client = null;
		}
		connected = false;
		connecting = false;
		room = null;
	}

	internal static void Send(System.Action<BinaryWriter> write){
		MemoryStream m = new MemoryStream();
		write(new BinaryWriter(m));
		lock (sendLock) {
			if (client == null) return;
			try {
				BinaryWriter w = new BinaryWriter(client.GetStream());
				w.Write((int)m.Length);
				w.Write(m.ToArray());
				w.Flush();
			} catch (System.Exception) {
				client.Close();   // the reader thread notices and reports the loss
			}
		}
	}

	public static bool JoinRandomRoom(){
		Send(w => w.Write((byte)'J'));
		return connected;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby){
		return roomRequest('C', roomName, roomOptions);
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby){
		return roomRequest('O', roomName, roomOptions);
	}

	static bool roomRequest(char op, string roomName, RoomOptions o){
		if (o == null) o = new RoomOptions();
		Send(w => { w.Write((byte)op); w.Write(roomName ?? ""); w.Write(o.maxPlayers); w.Write(o.isVisible); });
		return connected;
	}

	// loads the level; messages wait until the new scene's objects have started
	public static void LoadLevel(string levelName){
		loading = true;
		loadedBefore = Host.levelLoadedFrame;
		Application.LoadLevel(levelName);
	}

	/// <summary>
	/// The group argument is ignored here. In PUN it is the interest group the instantiation is
	/// sent to.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group){
		int id = (connected ? actorNumber : 1) * 1000 + ++lastViewNo;
		if (connected) Send(w => { w.Write((byte)'I'); w.Write(prefabName); Protocol.WriteArg(w, position); Protocol.WriteArg(w, rotation); w.Write(id); });
		return spawn(prefabName, position, rotation, id);
	}

	static GameObject spawn(string prefabName, Vector3 position, Quaternion rotation, int id){
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) {
			Debug.Log("PhotonNetwork.Instantiate: no prefab \"" + prefabName + "\" in Resources");
			return null;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		go.GetComponent<PhotonView>().viewID = id;
		return go;
	}

	internal static void SendRpc(PhotonView view, string method, bool viaServer, object[] args){
		Send(w => {
			w.Write((byte)'X'); w.Write(viaServer); w.Write(view.viewID); w.Write(view.viewID == 0 ? view.gameObject.name : "");
			w.Write(method); w.Write(args.Length);
			foreach (object a in args) Protocol.WriteArg(w, a);
		});
	}

	static void pump(){
		if (loading) {
			if (Host.levelLoadedFrame == loadedBefore || Host.frameCount <= Host.levelLoadedFrame + 1) return;
			loading = false;
		}
		while (!loading && inbox.TryDequeue(out var m)) {
			if (m.gen != generation) continue;
			try {
				handle(m.msg);
				if (m.msg != null && m.msg[0] == 'R') break;   // joining takes the frame, as the round trip to the cloud would
			} catch (System.Exception e) {
				if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Debug.Log(e.ToString());
			}
		}
	}

	static void handle(byte[] msg){
		if (msg == null) {
			connected = false;
			connecting = false;
			room = null;
			return;
		}
		BinaryReader r = new BinaryReader(new MemoryStream(msg));
		switch ((char)r.ReadByte()) {
		case 'W':   // welcome: our actor number
			actorNumber = r.ReadInt32();
			connected = true;
			connecting = false;
			Host.Broadcast(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
			break;
		case 'N':
			countOfPlayers = r.ReadInt32();
			break;
		case 'F':
			Host.Broadcast("OnPhotonRandomJoinFailed");
			break;
		case 'R': {   // joined a room: name, created, playerCount, maxPlayers, visible, open
			string name = r.ReadString();
			bool created = r.ReadBoolean();
			room = new Room(name, r.ReadInt32(), r.ReadInt32(), r.ReadBoolean(), r.ReadBoolean());
			if (created) Host.Broadcast("OnCreatedRoom");
			Host.Broadcast("OnJoinedRoom");
			break;
		}
		case 'S':   // room state: playerCount, maxPlayers
			if (room != null) { room.playerCount = r.ReadInt32(); room.maxPlayers = r.ReadInt32(); }
			break;
		case 'D':   // a player left the room: actor, playerCount
			r.ReadInt32();
			if (room != null) room.playerCount = r.ReadInt32();
			Host.Broadcast("OnPhotonPlayerDisconnected");
			break;
		case 'I': {
			string name = r.ReadString();
			Vector3 pos = (Vector3)Protocol.ReadArg(r);
			Quaternion rot = (Quaternion)Protocol.ReadArg(r);
			spawn(name, pos, rot, r.ReadInt32());
			break;
		}
		case 'X': {
			r.ReadBoolean();
			int viewID = r.ReadInt32();
			string objName = r.ReadString(), method = r.ReadString();
			object[] args = new object[r.ReadInt32()];
			for (int i = 0; i < args.Length; i++) args[i] = Protocol.ReadArg(r);
			PhotonView view = null;
			if (viewID != 0) view = PhotonView.Find(viewID);
			else {
				GameObject go = GameObject.Find(objName);
				if (go != null) view = go.GetComponent<PhotonView>();
			}
			if (view == null) Debug.Log("Received RPC \"" + method + "\" for view " + (viewID != 0 ? viewID.ToString() : objName) + ", which does not exist");
			else view.Execute(method, args);
			break;
		}
		}
	}
}

namespace Photon {
	// the stand-in's wire format for RPC arguments: a type letter, then the value
	static class Protocol {
		public static void WriteArg(BinaryWriter w, object a){
			if (a is int) { w.Write('i'); w.Write((int)a); }
			else if (a is float) { w.Write('f'); w.Write((float)a); }
			else if (a is bool) { w.Write('b'); w.Write((bool)a); }
			else if (a is string) { w.Write('s'); w.Write((string)a); }
			else if (a == null) w.Write('n');
			else if (a is Vector3) { Vector3 v = (Vector3)a; w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); }
			else if (a is Quaternion) { Quaternion q = (Quaternion)a; w.Write('q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
			else throw new System.ArgumentException("PUN cannot send an argument of type " + a.GetType());
		}

		public static object ReadArg(BinaryReader r){
			switch (r.ReadChar()) {
			case 'i': return r.ReadInt32();
			case 'f': return r.ReadSingle();
			case 'b': return r.ReadBoolean();
			case 's': return r.ReadString();
			case 'v': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case 'q': return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			default: return null;
			}
		}
	}
}
