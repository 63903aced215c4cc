// Stands in for the Photon Cloud: a small TCP relay for the PUN client stand-in (stubs/Photon/PhotonNetwork.cs).
// It gives actor numbers, keeps rooms (name, max players, visible, open, members), joins a random free room or says
// none is free, creates / joins-or-creates rooms, tells every client how many players are online, relays RPCs and
// instantiations in order to a room's members and tells them when one leaves. One line per event on stdout.
// Usage: PhotonRelay [host:port | port]   (else the PHOTON_RELAY environment variable, else 127.0.0.1:5055)
// Frames both ways: an int32 length, then a payload whose first byte says what it is (see PhotonNetwork.handle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class RelayServer {
	class Client { public int actor; public TcpClient tcp; public Room room; }
	class Room { public string name; public int maxPlayers; public bool visible, open = true; public List<Client> members = new List<Client>(); }

	static readonly object gate = new object();   // one message at a time: relayed messages keep one order
	static readonly List<Client> clients = new List<Client>();
	static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	static int nextActor, nextRoom;

	public static void Main(string[] args){
		string address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHOTON_RELAY");
		if (string.IsNullOrEmpty(address)) address = "127.0.0.1";
		string[] hp = address.Split(':');
		if (hp.Length == 1 && int.TryParse(hp[0], out int p)) hp = new[] { "127.0.0.1", hp[0] };
		Start(hp.Length > 1 ? int.Parse(hp[1]) : 5055, hp[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	// listens in the background; returns the port (pass 0 for a free one)
	public static int Start(int port, string host = "127.0.0.1"){
		IPAddress ip = IPAddress.TryParse(host, out IPAddress a) ? a : Dns.GetHostAddresses(host)[0];
		TcpListener listener = new TcpListener(ip, port);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		log("relay listening on " + ip + ":" + port);
		new Thread(() => {
			while (true) {
				TcpClient t = listener.AcceptTcpClient();
				new Thread(() => serve(t)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
		return port;
	}

	static void serve(TcpClient t){
		t.NoDelay = true;
		Client c = new Client { tcp = t };
		lock (gate) {
			c.actor = ++nextActor;
			clients.Add(c);
			log("actor " + c.actor + " connected (" + clients.Count + " online)");
			countChanged();
			send(c, msg(w => { w.Write((byte)'W'); w.Write(c.actor); }));
		}
		try {
			BinaryReader r = new BinaryReader(t.GetStream());
			while (true) {
				int n = r.ReadInt32();
				byte[] f = r.ReadBytes(n);
				if (f.Length < n) break;
				lock (gate) handle(c, f);
			}
		} catch (Exception) {
		}
		lock (gate) {
			leave(c);
			clients.Remove(c);
			log("actor " + c.actor + " disconnected (" + clients.Count + " online)");
			countChanged();
		}
		t.Close();
	}

	static void handle(Client c, byte[] f){
		BinaryReader r = new BinaryReader(new MemoryStream(f));
		char op = (char)r.ReadByte();
		Room room;
		switch (op) {
		case 'J':   // join a random open, visible, not full room
			room = null;
			foreach (Room x in rooms.Values)
				if (x.open && x.visible && !full(x) && x != c.room) { room = x; break; }
			if (room != null) join(c, room, false);
			else {
				log("actor " + c.actor + ": no free room to join at random");
				send(c, msg(w => w.Write((byte)'F')));
			}
			break;
		case 'C':   // create: name ("" = make one up), maxPlayers, visible
		case 'O': { // join or create by name
			string name = r.ReadString();
			int maxPlayers = r.ReadInt32();
			bool visible = r.ReadBoolean();
			if (name == "") do name = "room" + ++nextRoom; while (rooms.ContainsKey(name));
			if (rooms.TryGetValue(name, out room)) {
				if (op == 'O' && room.open && !full(room)) join(c, room, false);
				else log("actor " + c.actor + ": cannot " + (op == 'C' ? "create" : "join") + " room " + name);
			} else {
				room = new Room { name = name, maxPlayers = maxPlayers, visible = visible };
				rooms[name] = room;
				join(c, room, true);
			}
			break;
		}
		case 'P':   // room properties: visible, open
			if (c.room == null) break;
			c.room.visible = r.ReadBoolean();
			c.room.open = r.ReadBoolean();
			log("room " + c.room.name + " visible=" + c.room.visible + " open=" + c.room.open);
			break;
		case 'X': { // RPC: viaServer, viewID, object name, method, arguments
			bool viaServer = r.ReadBoolean();
			int viewID = r.ReadInt32();
			string objName = r.ReadString(), method = r.ReadString();
			log("actor " + c.actor + " RPC " + method + " on view " + (viewID != 0 ? viewID.ToString() : objName) + (viaServer ? " to all" : " to others"));
			relay(c, f, viaServer);
			break;
		}
		case 'I':   // instantiate: prefab name, position, rotation, viewID
			log("actor " + c.actor + " instantiates " + r.ReadString());
			relay(c, f, false);
			break;
		}
	}

	static bool full(Room room){
		return room.maxPlayers > 0 && room.members.Count >= room.maxPlayers;
	}

	static void relay(Client from, byte[] f, bool toSender){
		if (from.room == null) {
			if (toSender) send(from, f);
			return;
		}
		foreach (Client m in from.room.members)
			if (m != from || toSender) send(m, f);
	}

	static void join(Client c, Room room, bool created){
		leave(c);
		room.members.Add(c);
		c.room = room;
		log("actor " + c.actor + (created ? " created and joined room " : " joined room ") + room.name + " (" + room.members.Count + "/" + room.maxPlayers + ")");
		send(c, msg(w => { w.Write((byte)'R'); w.Write(room.name); w.Write(created); w.Write(room.members.Count); w.Write(room.maxPlayers); w.Write(room.visible); w.Write(room.open); }));
		byte[] state = msg(w => { w.Write((byte)'S'); w.Write(room.members.Count); w.Write(room.maxPlayers); });
		foreach (Client m in room.members)
			if (m != c) send(m, state);
	}

	static void leave(Client c){
		Room room = c.room;
		if (room == null) return;
		room.members.Remove(c);
		c.room = null;
		log("actor " + c.actor + " left room " + room.name);
		if (room.members.Count == 0) {
			rooms.Remove(room.name);
			log("room " + room.name + " closed");
		}
		byte[] left = msg(w => { w.Write((byte)'D'); w.Write(c.actor); w.Write(room.members.Count); });
		foreach (Client m in room.members) send(m, left);
	}

	static void countChanged(){
		byte[] count = msg(w => { w.Write((byte)'N'); w.Write(clients.Count); });
		foreach (Client m in clients) send(m, count);
	}

	static byte[] msg(Action<BinaryWriter> write){
		MemoryStream m = new MemoryStream();
		write(new BinaryWriter(m));
		return m.ToArray();
	}

	static void send(Client c, byte[] payload){
		try {
			byte[] frame = new byte[payload.Length + 4];
			BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
			payload.CopyTo(frame, 4);
			c.tcp.GetStream().Write(frame, 0, frame.Length);
		} catch (Exception) {
			c.tcp.Close();   // its reader ends and the client leaves
		}
	}

	static void log(string line){
		Console.WriteLine(line);
	}
}
