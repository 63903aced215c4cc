// What Unity's editor would hold for the game (the engine's scenes are not written as files): the two scenes, the
// Resources prefabs and the other prefabs the scripts instantiate. Only what the scripts reach: the objects they Find by
// name or tag, the components they get, the Inspector's values, the children they index; every other unassigned
// sprite, sound, texture, style and particle gets a blank placeholder asset (blanks).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class scenes
{
	// scene viewIDs (the same on both clients)
	public const int gameManagerView = 1, mainMenuView = 2, boardView = 3, cardManagerView = 4, guiManagerView = 5, siegeView = 6;

	/// <summary>
	/// Templates built once by prefabs and read by the scene builders. puppet, mouse, troll and
	/// monkey are the player-2 unit prefabs the board creator receives.
	/// </summary>
	static GameObject tile, card, node, bar, spawnText, tip, moraleTip, deckTip, hoverTip, moraleBump;
	static GameObject town, point, puppet, mouse, troll, monkey;
	/// <summary>
	/// One texture shared by every blank sprite and by every empty Texture field that comp fills.
	/// </summary>
	static Texture blankTexture;
	/// <summary>
	/// A cache, so a name always yields the same blank object. Sprites are keyed with a "sprite "
	/// prefix, so a sprite and a sound of the same name get separate entries.
	/// </summary>
	static readonly Dictionary<string, Object> blankAssets = new Dictionary<string, Object>();
	/// <summary>
	/// Makes a second register call do nothing, so prefabs are not rebuilt and the scenes are not
	/// registered twice.
	/// </summary>
	static bool registered;

	public static void register()
	{
		if (registered) return;
		registered = true;
		// Must come before the scene registrations, because both builders hand out the templates
		// it fills.
		prefabs();
		// Index 0 is the scene program.Main loads first with Application.LoadLevel(0); InGame is
		// index 1.
		Host.RegisterScene(0, "menu", menu);
		Host.RegisterScene(1, "InGame", inGame);
	}

	// ---------------------------------------------------------------- menu
	static void menu()
	{
		GameObject gm = make("gameManager");
		comp<gameManagerScript>(gm);
		comp<combatManager>(gm);
		// The comp call only fills GameObject fields ending in Particle or Effect, so tooltip
		// stays empty until the tip prefab is assigned here.
		comp<tooltipManager>(gm).tooltip = tip;
		comp<gameOptions>(gm);
		view(gm, gameManagerView);
		gm.AddComponent<AudioSource>();

		GameObject canvas = make("Canvas");
		mainMenuScript m = comp<mainMenuScript>(make("mainMenu"));
		view(m.gameObject, mainMenuView);
		m.gameObject.AddComponent<AudioSource>();
		m.optionsPanel = options("optionsPanel", canvas);
		m.privatePanel = ui("privatePanel", canvas);
		// A Text under privatePanel. The type command sets its text to the private room's name by
		// finding this object by name.
		m.privateSearchText = make("privateSearchText", m.privatePanel.gameObject);
		m.privateSearchText.AddComponent<Text>();
		// Runs after optionsPanel and privatePanel are set, so those keep their built children,
		// and only the remaining empty GEAnim fields get bare panels.
		uiFields(m, canvas);
	}

	// options panel of the menu and of the game: sliders, toggles, and the resolution list beside its label (child 0)
	static GEAnim options(string name, GameObject parent)
	{
		GEAnim panel = ui(name, parent);
		optionsObjects o = comp<optionsObjects>(panel.gameObject);
		(o.qualitySlider = make("qualitySlider", panel.gameObject)).AddComponent<Slider>();
		(o.audioSlider = make("audioSlider", panel.gameObject)).AddComponent<Slider>();
		(o.windowToggle = make("windowToggle", panel.gameObject)).AddComponent<Toggle>();
		(o.tipToggle = make("tipToggle", panel.gameObject)).AddComponent<Toggle>();
		// The resolution object holds the label as child 0 and resPanel as child 1, by order of
		// creation.
		GameObject res = make("resolution", panel.gameObject);
		make("resolutionLabel", res).AddComponent<Text>();
		o.resPanel = make("resPanel", res);
		o.resPanel.SetActive(false);
		return panel;
	}

	// ---------------------------------------------------------------- InGame
	static void inGame()
	{
		// first, so that its Start makes the board before the others look for tiles
		TileCreatorScript board = comp<TileCreatorScript>(make("boardCreator"));
		view(board.gameObject, boardView);
		// A 15 by 21 grid, x 0 to 14 and z 0 to 20, which holds every respawn spot below, the
		// siege engine at (7,1) and the castle at z 20.
		board.gridX = 15;
		board.gridY = 21;
		// The board creator is handed the tile, capture point and town prefabs, and the four
		// player-2 unit prefabs.
		board.tilePrefab = tile;
		board.capturePoint = point;
		board.town = town;
		board.player2Standard = puppet;
		board.player2Ranged = mouse;
		board.player2Tank = troll;
		board.player2Scout = monkey;

		// the siege engine stands on (7,1), facing the path, with (7,0) behind it
		GameObject siege = make("siegeEngine", null, "SiegeEngine");
		// y 0.5 is the same height spots gives every respawn place.
		siege.transform.position = new Vector3(7, 0.5f, 1);
		make("trojanmk2", siege);
		GameObject boost = make("boostParticle", siege);
		boost.AddComponent<ParticleSystem>();
		boost.SetActive(false);
		GameObject wreck = make("siegeDestructor", siege);
		// The wreck has four parts; only part2 and part3 start active (i > 1).
		for (int i = 0; i < 4; i++) make("part" + i, wreck).SetActive(i > 1);
		siegeMoveScript s = comp<siegeMoveScript>(siege);
		// siegeMoveScript.Start copies health into maxHealth and movementRange into originalRange,
		// so 200 and 3 become the full health and the base range.
		s.health = 200;
		s.movementRange = 3;
		s.damage = 50;
		// comp has already put a blank particle here, because the field name ends in "Particle";
		// this replaces it with the engine's own child. moveSiege turns it off after each move.
		s.myBoostParticle = boost;
		fighter(siege);
		view(siege, siegeView);
		siege.AddComponent<Animation>();
		siege.AddComponent<AudioSource>();

		cardManager cards = comp<cardManager>(make("cardManager"));
		cards.cardObject = card;
		cards.nodeObject = node;
		cards.handLimit = 7;
		view(cards.gameObject, cardManagerView);
		cards.gameObject.AddComponent<AudioSource>();

		// Created here so that siegeMoveScript.Start, which adds the engine's healthBar, has a
		// list to add to.
		comp<healthBarManager>(make("healthBarManager")).healthBars = new List<healthBar>();

		// The MainCamera tag is what Camera.main looks up; commands.look and the game read the
		// camera through it.
		GameObject cam = make("Main Camera", null, "MainCamera");
		cam.transform.position = new Vector3(7, 22, 10);
		// Pitched 90 degrees, it looks straight down from height 22 onto x 7, z 10, the middle of
		// the 15 by 21 grid.
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.AddComponent<Camera>();
		comp<CameraScript>(cam);

		// the ending: the castle's and the siege engine's destruction
		GameObject castleCam = make("castleCam");
		castleCam.transform.position = new Vector3(7, 6, 13);
		// Depth -1, so any camera with a greater depth draws after it.
		castleCam.AddComponent<Camera>().depth = -1;
		castleCam.AddComponent<Animation>();
		// A child of the siege engine, 4 up and 5 back in the engine's own frame, so it follows
		// the engine as it moves.
		GameObject siegeCam = make("siegeCam", siege);
		siegeCam.transform.localPosition = new Vector3(0, 4, -5);
		siegeCam.AddComponent<Camera>().depth = -1;
		GameObject castle = make("castleDestructor");
		castle.transform.position = new Vector3(7, 1, 20);
		// The castle wreck has five parts; parts 0 to 2 start active (i < 3).
		for (int i = 0; i < 5; i++) make("part" + i, castle).SetActive(i < 3);
		GameObject finalGen = make("finalGen", null, "finalGen");
		finalGen.transform.position = new Vector3(7, 1, 20);
		make("generator", finalGen).AddComponent<MeshRenderer>();

		// the coin flip
		GameObject coinLegend = make("coinLegend"), coinFairy = make("coinFairy");
		foreach (GameObject coin in new[] { coinLegend, coinFairy })
		{
			// Each coin gets a "coin" child whose Animator and renderer start disabled. Only the
			// fairy coin also gets a light.
			GameObject face = make("coin", coin);
			face.AddComponent<Animator>().enabled = false;
			face.AddComponent<MeshRenderer>().enabled = false;
		}
		make("light", coinFairy).AddComponent<Light>();

		make("healthCanvas", null, "healthCanvas");
		make("tooltipCanvas");
		// commands.look searches this Canvas and tooltipCanvas for shown GEAnims.
		GameObject canvas = make("Canvas");

		// the hand, the board to drop cards on, the decks
		make("handPanel", canvas).AddComponent<fanHand>();
		// The drop target for cards; the drag command aims at it by the name gameBoard.
		GameObject gameBoard = make("gameBoard", canvas);
		gameBoard.AddComponent<dropZone>();
		gameBoard.AddComponent<CanvasGroup>().blocksRaycasts = false;
		// p 1 makes legendDeck and p 2 makes fairyDeck, each with its playerNo and the shared deck
		// tooltip.
		for (int p = 1; p <= 2; p++)
		{
			deckHover deck = comp<deckHover>(make(p == 1 ? "legendDeck" : "fairyDeck", canvas));
			deck.playerNo = p;
			deck.tooltip = deckTip;
		}

		guiManager gui = comp<guiManager>(make("guiManager", null, "guiManager"));
		view(gui.gameObject, guiManagerView);
		gui.gameObject.AddComponent<AudioSource>();
		gui.spawnText = spawnText;
		(gui.chatButton = make("chatButton", canvas)).AddComponent<Image>();
		gui.turnCard = ui("timeCard", canvas);
		gui.turnCard.gameObject.AddComponent<Animator>();
		gui.turnTime = ui("turnTime", canvas);
		gui.turnTime.gameObject.AddComponent<Text>();
		gui.toMenu = ui("continueToMenu", canvas);
		gui.attackConfirmButton = ui("confirmButton", canvas);
		// The array sets normalAttack, heavyAttack, counterAttack and punchAttack as a side
		// effect; each of the five gets a Button, and uiFields later skips them as already set.
		foreach (GEAnim b in new[] { gui.attackConfirmButton, gui.normalAttack = ui("normalAttack", canvas), gui.heavyAttack = ui("heavyAttack", canvas), gui.counterAttack = ui("counterAttack", canvas), gui.punchAttack = ui("punchAttack", canvas) })
			b.gameObject.AddComponent<Button>();
		gui.player1Character = statCard("player1Character", canvas);
		gui.player2Character = statCard("player2Character", canvas);
		gui.player1BattleStats = statCard("player1BattleStats", canvas);
		gui.player2BattleStats = statCard("player2BattleStats", canvas);
		foreach (string n in new[] { "legendBattleCard", "fairyBattleCard", "legendCombatChoice", "fairyCombatChoice" })
			typeof(guiManager).GetField(n).SetValue(gui, image(ui(n, canvas)));
		gui.helpButton = ui("helpButton", canvas);
		gui.helpButton.gameObject.AddComponent<Animator>();
		make("sparkle", gui.helpButton.gameObject).AddComponent<ParticleSystem>();
		gui.pamphletImage = ui("pamphletImage", canvas);
		make("page", gui.pamphletImage.gameObject).AddComponent<Image>();
		gui.drawCardText = followText("drawCardText", canvas);
		make("sparkle", gui.drawCardText.gameObject).AddComponent<ParticleSystem>();
		gui.optionsMenu = options("optionsMenu", canvas);

		// the units' portraits (buttons that select them), with health, respawn counter, damage and action icons
		List<Sprite> numbers = new List<Sprite>();
		// Twelve blank sprites, number0 to number11, in one list shared by every portrait's
		// healthScript.
		for (int i = 0; i < 12; i++) numbers.Add(sprite("number" + i));
		string[] names = { "Anubis", "Anubis2", "Merlin", "Minotaur", "Valkyrie", "Puppet", "Puppet2", "Mouse", "Troll", "Monkey" };
		foreach (string n in names)
		{
			// Builds the guiManager field name: "Anubis2" gives 'a' + "nubis" + "Portrait" + "2",
			// that is anubisPortrait2, while "Merlin" gives merlinPortrait.
			string field = char.ToLower(n[0]) + n.Substring(1).Replace("2", "") + "Portrait" + (n.EndsWith("2") ? "2" : "");
			GEAnim p = ui(field, canvas);
			typeof(guiManager).GetField(field).SetValue(gui, p);
			// The same names as unitDetails.name in unit(), including "Anubis2" and "Puppet2" for
			// the second copies.
			p.gameObject.AddComponent<findPortrait>().unit = n;
			p.gameObject.AddComponent<Button>();
			p.gameObject.AddComponent<Image>();
			healthScript h = comp<healthScript>(p.gameObject);
			h.unitName = n;
			h.numbers = numbers;
			h.healthBar = make("health", p.gameObject).AddComponent<Scrollbar>();
			h.attackIcon = make("attackIcon", p.gameObject).AddComponent<Image>();
			h.moveIcon = make("moveIcon", p.gameObject).AddComponent<Image>();
			make("respawnCounter", p.gameObject, "respawnCounter").AddComponent<Image>();
			make("damage", p.gameObject).AddComponent<Text>();
		}
		// Must run before the tooltip loop at the end, which reads siegeButton, healingButton and
		// boostButton, fields that nothing above sets.
		uiFields(gui, canvas);

		// turn banners, morale meters (0: bar with its slider, 1: anchor, 2: frame, 3: level text)
		foreach (string n in new[] { "legendTurn", "legendTurnEnemy", "fairyTurn", "fairyTurnEnemy" }) ui(n, canvas);
		// Both morale meters share these level texts and arrows.
		GEAnim levelUp = followText("levelUpText", canvas), levelDown = followText("levelDownText", canvas);
		GEAnim arrowUp = ui("levelArrow", canvas), arrowDown = ui("levelDownArrow", canvas);
		arrowUp.gameObject.AddComponent<Animation>();
		arrowDown.gameObject.AddComponent<Animation>();
		for (int p = 1; p <= 2; p++)
		{
			moraleGUI mg = comp<moraleGUI>(make(p == 1 ? "moraleBlue" : "moraleRed", canvas));
			mg.ownedBy = p;
			// commands.look reports the meter as (x - minPos) * 10 / (maxPos - minPos). A slider
			// at x -50 gives 50 * 10 / 100, so it prints "5/10".
			mg.minPos = -100;
			mg.maxPos = 0;
			mg.drawCardText = gui.drawCardText;
			mg.levelUpText = levelUp;
			mg.levelDownText = levelDown;
			mg.levelArrow = arrowUp;
			mg.levelDownArrow = arrowDown;
			mg.tooltip = moraleTip;
			// commands.look reads the slider's x as child 0 of child 0 and the level text as child
			// 3, so this order of creation must hold.
			make("slider", make("bar", mg.gameObject));
			make("anchor", mg.gameObject);
			make("frame", mg.gameObject);
			make("level", mg.gameObject).AddComponent<Text>();
		}
		foreach (GEAnim b in new[] { gui.siegeButton, gui.healingButton, gui.boostButton })
			comp<tooltipScript>(b.gameObject).tooltipObject = hoverTip;
	}

	// a GEAnim for every still empty GEAnim field, named as the field, under the canvas
	static void uiFields(MonoBehaviour c, GameObject canvas)
	{
		foreach (FieldInfo f in c.GetType().GetFields())
			if (f.FieldType == typeof(GEAnim) && f.GetValue(c) == null) f.SetValue(c, ui(f.Name, canvas));
	}

	// character card of a duel: picture, 0: health, 1: damage
	static GEAnim statCard(string name, GameObject parent)
	{
		GEAnim c = image(ui(name, parent));
		make("health", c.gameObject).AddComponent<Text>();
		make("damage", c.gameObject).AddComponent<Text>();
		return c;
	}

	static GEAnim followText(string name, GameObject parent)
	{
		GEAnim t = ui(name, parent);
		t.gameObject.AddComponent<followObject>();
		make("text", t.gameObject).AddComponent<Text>();
		return t;
	}

	// ---------------------------------------------------------------- prefabs
	static void prefabs()
	{
		// Made first, because sprite() and comp() hand out this texture.
		blankTexture = new Texture { name = "blank" };

		tile = asset("tile", "Tile");
		TileScript ts = comp<TileScript>(tile);
		ts.neutralColor = new Color32(255, 255, 255, 255);
		ts.moveColor = new Color32(0, 150, 255, 255);
		ts.attackColor = new Color32(255, 40, 40, 255);
		ts.hoverColor = new Color32(255, 235, 0, 255);
		ts.invalidColor = new Color32(120, 120, 120, 255);
		ts.validColor = new Color32(0, 255, 0, 255);
		tile.AddComponent<MeshRenderer>().enabled = false;
		// A flat collider one grid cell wide and deep, so the tile can be hit by raycasts and
		// mouse events.
		tile.AddComponent<BoxCollider>().size = new Vector3(1, 0.02f, 1);
		view(tile, 0);
		tile.AddComponent<AudioSource>();

		// a hand card: 0: frame, 1: the burning mesh (hand limit)
		card = asset("card", "card");
		// frame is made first so that burn is child 1; the burn mesh starts hidden.
		make("frame", card);
		make("burn", card).AddComponent<MeshRenderer>().enabled = false;
		card.AddComponent<Image>();
		card.AddComponent<CanvasGroup>();
		LayoutElement le = card.AddComponent<LayoutElement>();
		le.preferredWidth = 110;
		le.preferredHeight = 160;
		card.AddComponent<GEAnim>();
		// draggable sits on the card itself, since cardScript.Update gets it with GetComponent on
		// the same object.
		comp<draggable>(card);
		comp<cardScript>(card);

		// status icon under a health bar: 1/0 the card's picture
		node = asset("statusNode");
		// Making frame first puts icon at index 1, with its image at index 0 under it.
		make("frame", node);
		make("image", make("icon", node)).AddComponent<Image>();

		// health bar: 0/0 the coloured bar, 1 the text, 2 the status icons
		bar = asset("healthBar", "healthbar");
		make("fill", make("bar", bar)).AddComponent<Image>();
		make("text", bar).AddComponent<Text>();
		make("status", bar);

		spawnText = asset("spawnText");
		spawnText.AddComponent<Text>();
		spawnText.AddComponent<followObject>();
		spawnText.AddComponent<GEAnim>();

		// tutorial tooltip: 1 and 3 the arrows to the morale meters, 2 the plain pointer
		tip = asset("tooltip");
		make("frame", tip);
		// After the frame come arrow1 to arrow3 as children 1 to 3; only arrow2 starts enabled.
		for (int i = 1; i < 4; i++) make("arrow" + i, tip).AddComponent<Image>().enabled = i == 2;
		tipParts(tip).AddComponent<followObject>();

		// morale meter tooltip: 2 the meter, 3 the gain per turn
		moraleTip = tipParts(asset("moraleTooltip"));
		for (int i = 0; i < 4; i++)
		{
			GameObject c = make("line" + i, moraleTip);
			if (i > 1) { c.AddComponent<Text>(); c.SetActive(false); }
		}
		// deck tooltip: 0 the number of cards left
		deckTip = tipParts(asset("deckTooltip"));
		GameObject count = make("count", deckTip), label = make("label", deckTip);
		count.AddComponent<Text>();
		// The count and the label both start hidden.
		count.SetActive(false);
		label.SetActive(false);
		hoverTip = tipParts(asset("hoverTooltip"));

		moraleBump = asset("moraleBump");
		moraleBump.AddComponent<followObject>();
		moraleBump.AddComponent<GEAnim>();

		// Resources: the ten units, the town, the capture point
		Vector3[] blue = spots(new[] { 0, 0, 1, 0, 3, 0, 4, 0, 5, 0, 0, 1, 4, 1, 5, 1, 0, 2, 1, 2 });
		Vector3[] red = spots(new[] { 14, 20, 13, 20, 11, 20, 10, 20, 9, 20, 14, 19, 10, 19, 14, 18, 13, 18, 11, 18 });
		unit("player1Anubis", "Anubis", 1, 100, 15, 25, 3, blue);
		// The second Anubis is registered as "player1Anubis 1" but named "Anubis2", the name its
		// portrait looks for.
		unit("player1Anubis 1", "Anubis2", 1, 100, 15, 25, 3, blue);
		unit("player1Merlin", "Merlin", 1, 80, 18, 30, 3, blue);
		unit("player1Minotaur", "Minotaur", 1, 130, 14, 26, 2, blue);
		unit("player1Valkyrie", "Valkyrie", 1, 90, 14, 24, 4, blue);
		puppet = unit("player2Puppet", "Puppet", 2, 100, 15, 25, 3, red);
		unit("player2Puppet 1", "Puppet2", 2, 100, 15, 25, 3, red);
		mouse = unit("player2Mouse", "Mouse", 2, 80, 18, 30, 3, red);
		troll = unit("player2Troll", "Troll", 2, 130, 14, 26, 2, red);
		monkey = unit("player2Monkey", "Monkey", 2, 90, 14, 24, 4, red);

		town = asset("town", "Town");
		model(town);
		comp<townScript>(town).health = 150;
		fighter(town);
		view(town, 0);
		town.AddComponent<AudioSource>();
		Host.RegisterResource("town", town);

		point = asset("capturePoint", "capturePoint");
		model(point);
		capturePoint cp = comp<capturePoint>(point);
		cp.siegeTowerObject = tower("cannonTower");
		cp.healingTowerObjectL = tower("healingTowerLegend");
		cp.healingTowerObjectF = tower("healingTowerFairy");
		cp.boostTowerObject = tower("boostTower");
		cp.moraleBump = moraleBump;
		// blank<GameObject> gives a cached asset carrying a ParticleSystem, named cannonBall.
		comp<siegeTower>(point).projectile = blank<GameObject>("cannonBall");
		view(point, 0);
		BoxCollider trigger = point.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		// At 0.8 by 0.8 the trigger stays inside the point's own 1 by 1 cell.
		trigger.size = new Vector3(0.8f, 1, 0.8f);
		point.AddComponent<AudioSource>();
		Host.RegisterResource("capturePoint", point);
	}

	static GameObject unit(string prefab, string name, int player, int health, int normal, int heavy, int range, Vector3[] respawn)
	{
		GameObject u = asset(prefab, "Unit");
		// Turned 180 degrees about y, so player 2's units face -z, toward the blue spots at low z.
		if (player == 2) u.transform.rotation = Quaternion.Euler(0, 180, 0);
		model(u);
		// Tagged myCam; it sits behind and above the unit, angled 20 degrees down.
		GameObject cam = make("unitCam", u, "myCam");
		cam.transform.localPosition = new Vector3(0.5f, 1.5f, -2.5f);
		cam.transform.localRotation = Quaternion.Euler(20, -10, 0);
		unitDetails d = comp<unitDetails>(u);
		d.name = name;
		d.player = player;
		// Starts at full health, so health equals maxHealth.
		d.health = d.maxHealth = health;
		d.normalDamage = normal;
		d.heavyDamage = heavy;
		d.punch = 5;
		d.deathIncrement = 2;
		comp<unitMovement>(u).movementRange = range;
		fighter(u);
		// Copies the shared array, so each unit owns its respawn list.
		comp<respawnScript>(u).respawnList = new List<Vector3>(respawn);
		view(u, 0);
		Host.RegisterResource(prefab, u);
		return u;
	}

	// what units, the siege engine and towns share: combatScript (own attack lists), a health bar, a collider
	static void fighter(GameObject g)
	{
		combatScript c = comp<combatScript>(g);
		// Each fighter gets its own empty lists rather than sharing one.
		c.attackList = new List<GameObject>();
		c.tileList = new List<GameObject>();
		comp<healthBar>(g).barObject = bar;
		g.AddComponent<BoxCollider>();
	}

	// the animated, rendered model under a unit, town or capture point
	static void model(GameObject g)
	{
		GameObject m = make("model", g);
		m.AddComponent<Animator>();
		m.AddComponent<MeshRenderer>();
	}

	static GameObject tower(string name)
	{
		// Tagged "tower" and given a MeshRenderer, which CameraScript.ReturnCamera enables on
		// every object with that tag.
		GameObject t = asset(name, "tower");
		t.AddComponent<MeshRenderer>();
		return t;
	}

	static GameObject tipParts(GameObject t)
	{
		t.AddComponent<Image>();
		t.AddComponent<GEAnim>();
		return t;
	}

	static Vector3[] spots(int[] xz)
	{
		// Takes one Vector3 per pair. {14,20,13,20} gives (14,0.5,20) and (13,0.5,20); an odd last
		// number is dropped.
		Vector3[] v = new Vector3[xz.Length / 2];
		for (int i = 0; i < v.Length; i++) v[i] = new Vector3(xz[2 * i], 0.5f, xz[2 * i + 1]);
		return v;
	}

	// ---------------------------------------------------------------- helpers
	static GameObject make(string name, GameObject parent = null, string tag = null)
	{
		GameObject g = new GameObject(name);
		// false keeps the child's local coordinates as given, which the localPosition values set
		// after make rely on.
		if (parent != null) g.transform.SetParent(parent.transform, false);
		if (tag != null) g.tag = tag;
		return g;
	}

	static GameObject asset(string name, string tag = null)
	{
		GameObject g = Host.Asset(name);
		if (tag != null) g.tag = tag;
		return g;
	}

	static GEAnim ui(string name, GameObject parent) { return make(name, parent).AddComponent<GEAnim>(); }

	static GEAnim image(GEAnim g)
	{
		g.gameObject.AddComponent<Image>();
		return g;
	}

	static void view(GameObject g, int id) { g.AddComponent<PhotonView>().viewID = id; }

	// a component with blank placeholders in its empty sprite, sound, texture, style and particle fields
	static T comp<T>(GameObject g) where T : Component
	{
		T c = g.AddComponent<T>();
		// Only public instance fields, and only those still null just after AddComponent, so
		// fields with initializers and values set later are kept.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) != null) continue;
			// Each empty field is filled by its type: a sprite named after the field, a cached
			// sound, the shared texture, a new GUIStyle, or a particle asset for GameObject fields
			// ending in Particle or Effect.
			if (f.FieldType == typeof(Sprite)) f.SetValue(c, sprite(f.Name));
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, blank<AudioClip>(f.Name));
			else if (f.FieldType == typeof(Texture)) f.SetValue(c, blankTexture);
			else if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle());
			else if (f.FieldType == typeof(GameObject) && (f.Name.EndsWith("Particle") || f.Name.EndsWith("Effect"))) f.SetValue(c, blank<GameObject>(f.Name));
		}
		return c;
	}

	static Sprite sprite(string name)
	{
		Object s;
		// Two fields with the same name, even on different components, get the same Sprite.
		if (!blankAssets.TryGetValue("sprite " + name, out s))
		{
			s = new Sprite { name = name, texture = blankTexture };
			blankAssets["sprite " + name] = s;
		}
		return (Sprite)s;
	}

	// one blank asset per name: a sound, or a particle effect (a GameObject asset with a ParticleSystem)
	static T blank<T>(string name) where T : Object
	{
		Object o;
		// The first request for a name creates the asset; every later request gets that same
		// object back.
		if (!blankAssets.TryGetValue(name, out o))
		{
			if (typeof(T) == typeof(AudioClip)) o = new AudioClip { name = name };
			else
			{
				GameObject g = Host.Asset(name);
				g.AddComponent<ParticleSystem>();
				o = g;
			}
			blankAssets[name] = o;
		}
		return (T)o;
	}
}
