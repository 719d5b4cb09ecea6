// The host example, standing in for Unity's scene: builds in code the objects that the scripts
// look up, with only the components and field values they read. Screen widgets are sized in
// pixels under a "UI Root" of 1/640 scale (720 x 1280 px is 1.125 x 2 world units, as the camera
// sees them).
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// One UI pixel in world units: 640 px make 1 unit, so the 1280 px design height is 2 units.
	/// </summary>
	const float Pixel = 1f / 640f;

	public static void Build()
	{
		GameObject camera = New("Main Camera", null);
		camera.tag = "MainCamera";
		// An orthographic size of 1 shows 2 units of height, which is exactly the 1280 px design
		// height.
		camera.AddComponent<Camera>().orthographicSize = 1f;

		// First, so that its Awake hides the screens before they wake.
		GameLogic logic = Add<GameLogic>("GameLogic", null);
		logic.rocketLimit = 99;
		// Each block gets a level range and one spawn type per quarter. Blocks 2 to 4 share the
		// upper bound 97 while their lower bounds rise. Block 5 covers levels 98 to 99 with a
		// single spawn point.
		Block(logic.transform, 1, 0, 49, ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.Normal,
			ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.Normal);
		Block(logic.transform, 2, 0, 97, ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.Rotate,
			ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.Rotate);
		Block(logic.transform, 3, 20, 97, ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.DoubleNormal,
			ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.DoubleRotate);
		Block(logic.transform, 4, 50, 97, ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.TrippleNormal,
			ClusterSpawnPoint.ClusterType.Normal, ClusterSpawnPoint.ClusterType.TrippleRotate);
		Block(logic.transform, 5, 98, 99, ClusterSpawnPoint.ClusterType.Normal);

		Add<BlocksCreator>("BlocksCreator", null);

		// Scaling the root by Pixel lets every widget below it be positioned and sized in pixels.
		Transform ui = New("UI Root", null).transform;
		ui.localScale = Vector3.one * Pixel;
		Home(ui);
		Hud(ui);
		Ad(ui);
		// ScreenADEnd has none of its fields set here.
		NewScreen<ScreenADEnd>("ScreenADEnd", ui);
		Score(ui);
		Pause(ui);
		Complete(ui);
		Master(ui);

		// The three backgrounds start inactive.
		Transform backgrounds = Add<Backgrounds>("Backgrounds", null).transform;
		for (int i = 1; i <= 3; i++)
			Add<BackgroundItem>("Background " + i, backgrounds).gameObject.SetActive(false);

		Add<BackgroundPlate>("BackgroundPlate", null).gameObject.AddComponent<UITexture>();

		FriendNameDisplay friend = Add<FriendNameDisplay>("FriendNameDisplay", ui);
		// The friend label sits under the UI root, so it is sized in pixels.
		friend.label = Add<UILabel>("label", friend.transform);

		Add<ResolutionLocker>("ResolutionLocker", null);
		Add<retinaProUtil>("retinaProUtil", null);
		New("Trails", null);

		Transform complete = New("Complete explosion", null).transform;
		// Sizes come from 1 + i % 3, so i = 1 to 5 give 2, 3, 1, 2 and 3. SetParent with false
		// keeps each explosion's local transform.
		for (int i = 1; i <= 5; i++)
			Prefabs.Explosion("Explosion " + i, 1 + i % 3).transform.SetParent(complete, false);

		PrefabAudioManager audio = Add<PrefabAudioManager>("PrefabAudioManager", null);
		// Each clip has only a name and no audio data.
		audio.gameFail = new AudioClip { name = "gameFail" };
		audio.gameSuccess = new AudioClip { name = "gameSuccess" };
		audio.gameWin = new AudioClip { name = "gameWin" };
		audio.explosion = new AudioClip { name = "explosion" };
		audio.rocket = new AudioClip { name = "rocket" };
		audio.click = new AudioClip { name = "click" };

		Add<DebugController>("DebugController", null);
		Add<App42PushLogic>("App42PushLogic", null);
	}

	// A level block: a circle of radius 160 px, with one spawn point in each quarter of it.
	static void Block(Transform parent, int number, int levelMin, int levelMax, params ClusterSpawnPoint.ClusterType[] types)
	{
		// The block is scaled by Pixel under the unscaled GameLogic, so its 160 px radius is 0.25
		// world units.
		LevelBlock block = Add<LevelBlock>("Block " + number, parent);
		block.transform.localScale = Vector3.one * Pixel;
		block.levelMin = levelMin;
		block.levelMax = levelMax;
		block.lineBegin = 0f;
		block.lineEnd = 1f;

		// Twenty-four points lie every 15 degrees. The 25th repeats the first to close the loop.
		Vector3[] points = new Vector3[25];
		for (int i = 0; i < 24; i++)
		{
			float angle = i * Mathf.PI * 2f / 24f;
			points[i] = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * 160f;
		}
		points[24] = points[0];
		block.gameObject.AddComponent<RageSpline>().spline.points = points;

		for (int i = 0; i < types.Length; i++)
		{
			ClusterSpawnPoint point = Add<ClusterSpawnPoint>("Spawn " + (i + 1), block.transform);
			point.type = types[i];
			// The four progress windows start at 0.1, 0.35, 0.6 and 0.85, each 0.05 wide. Sizes 0
			// to 3 are the cluster sizes that Prefabs registers.
			point.progressFrom = 0.1f + 0.25f * i;
			point.progressTo = point.progressFrom + 0.05f;
			point.distanceFrom = 0.12f;
			point.distanceTo = 0.28f;
			point.sizeFrom = 0;
			point.sizeTo = 3;
		}
	}

	static void Home(Transform ui)
	{
		ScreenHome home = NewScreen<ScreenHome>("ScreenHome", ui);
		Transform t = home.transform;
		// SideMenu returns the menu script, and the texture is taken from the same object.
		home.bgMenu = SideMenu("bgMenu", t).GetComponent<UITexture>();
		home.btnMenu = MenuButton("btnMenu", t);
		home.btnStart = Sprite("btnStart", t);
		// Spans the full 720 px design width.
		home.btnStart.width = 720;
		home.imgLogo = Sprite("imgLogo", t);
		home.imgArrow = Sprite("imgArrow", t);
		home.imgScoreSaved = Sprite("imgScoreSaved", t);
		home.imgScoreTop = Sprite("imgScoreTop", t);
		// Each score label is parented to its sprite.
		home.txtScoreSaved = Label("txtScoreSaved", home.imgScoreSaved.transform);
		home.txtScoreTop = Label("txtScoreTop", home.imgScoreTop.transform);
		home.txtTap = Sprite("txtTap", t);
		home.txt99 = Label("txt99", t);
		home.txtMastermode = Sprite("txtMastermode", t);
		Add<BackgroundItem>("bgLines", t);
	}

	static ScreenSideMenu SideMenu(string name, Transform parent)
	{
		GameObject go = New(name, parent);
		go.AddComponent<UITexture>();
		ScreenSideMenu menu = go.AddComponent<ScreenSideMenu>();
		menu.list = Add<UIGrid>("list", go.transform);
		Transform list = menu.list.transform;
		// Off screen to the right while the menu is closed.
		list.localPosition = new Vector3(100f, 0f, 0f);
		menu.btnFacebook = Sprite("btnFacebook", list);
		menu.txtFacebookConnect = Sprite("txtFacebookConnect", menu.btnFacebook.transform);
		menu.txtFacebookPost = Sprite("txtFacebookPost", menu.btnFacebook.transform);
		menu.btnUnlock = Sprite("btnUnlock", list);
		menu.btnRestore = Sprite("btnRestore", list);
		menu.btnMaster = Sprite("btnMaster", list);
		// There are two language buttons. Each is a plain widget with a radio sprite child named
		// after its language.
		menu.btnLanguages = new UIWidget[2];
		string[] languages = { "English", "Swedish" };
		for (int i = 0; i < 2; i++)
		{
			menu.btnLanguages[i] = Add<UIWidget>("btn" + languages[i], list);
			Sprite("radio " + languages[i], menu.btnLanguages[i].transform);
		}
		return menu;
	}

	static void Hud(Transform ui)
	{
		ScreenHUD hud = NewScreen<ScreenHUD>("ScreenHUD", ui);
		hud.txtScore = Label("txtScore", hud.transform);
		hud.btnPause = Button("btnPause", hud.transform);
	}

	static void Ad(Transform ui)
	{
		ScreenAD ad = NewScreen<ScreenAD>("ScreenAD", ui);
		Transform t = ad.transform;
		ad.btnClose = Button("btnClose", t);
		ad.txtLoading = Sprite("txtLoading", t);
		ad.txtCounter = Label("txtCounter", t);
		ad.adOffline = Sprite("adOffline", t);
		// The offline ad items sit in a grid under the adOffline sprite.
		ad.grid = Add<UIGrid>("grid", ad.adOffline.transform);
		ad.adFirstLetter = Sprite("adFirstLetter", ad.grid.transform).gameObject;
		ad.adPebble = Sprite("adPebble", ad.grid.transform).gameObject;
	}

	static void Score(Transform ui)
	{
		ScreenScore score = NewScreen<ScreenScore>("ScreenScore", ui);
		Transform t = score.transform;
		// Unlike the home screen, which keeps the menu's UITexture, the score screen keeps the
		// ScreenSideMenu itself.
		score.bgMenu = SideMenu("bgMenu", t);
		score.btnMenuOverlay = Sprite("btnMenuOverlay", t);
		// Spans the full 720 px width.
		score.btnMenuOverlay.width = 720;
		score.btnMenu = MenuButton("btnMenu", t);
		score.bgScore = Sprite("bgScore", t);
		score.bgScoreNewBest = Sprite("bgScoreNewBest", t);
		score.txtScore = Label("txtScore", t);
		score.txtScoreTop = Label("txtScoreTop", score.bgScore.transform);
		score.txtInfo = Label("txtInfo", t);
		score.txtInfoNewBest = Label("txtInfoNewBest", t);

		score.gridMainButtons = Add<UIGrid>("gridMainButtons", t);
		Transform grid = score.gridMainButtons.transform;
		score.btnTryAgain = Sprite("btnTryAgain", grid);
		score.labelPlayAgain1 = Label("labelPlayAgain1", score.btnTryAgain.transform);
		score.btnContinue = Sprite("btnContinue", grid);
		Label("txtContinue", score.btnContinue.transform);
		score.btnUnlock = Sprite("btnUnlock", grid);
		Label("txtUnlock", score.btnUnlock.transform);

		// The score screen gets five master rocket sprites; ScreenMaster gets ten.
		score.masterRockets = new UIWidget[5];
		for (int i = 0; i < 5; i++)
			score.masterRockets[i] = Sprite("masterRocket " + (i + 1), t);

		score.bgFacebookTitle = Sprite("bgFacebookTitle", t);
		score.bgFacebookTitleLabel = Label("bgFacebookTitleLabel", score.bgFacebookTitle.transform);
		score.btnFacebook = Sprite("btnFacebook", t);
		score.bgFacebookLeaderboard = Sprite("bgFacebookLeaderboard", t);
		score.txtFacebookLoading = Label("txtFacebookLoading", score.bgFacebookLeaderboard.transform);
		// There are three leaderboard rows, each with name and score labels and a master icon.
		score.scoreList = new UIWidget[3];
		for (int i = 0; i < 3; i++)
		{
			UIWidget row = Add<UIWidget>("row " + (i + 1), score.bgFacebookLeaderboard.transform);
			Label("name", row.transform);
			Label("score", row.transform);
			Sprite("icon master", row.transform);
			score.scoreList[i] = row;
		}
	}

	static void Pause(Transform ui)
	{
		ScreenPause pause = NewScreen<ScreenPause>("ScreenPause", ui);
		pause.txtInfo = Label("txtInfo", pause.transform);
	}

	static void Complete(Transform ui)
	{
		ScreenComplete complete = NewScreen<ScreenComplete>("ScreenComplete", ui);
		Transform t = complete.transform;
		complete.txtScore = Label("txtScore", t);
		complete.txtInfo = Label("txtInfo", t);
		complete.bgScore = Sprite("bgScore", t);
		complete.grid = Add<UIGrid>("grid", t);
		Transform grid = complete.grid.transform;
		// Up to four buttons in a row, 200 px apart, centred.
		grid.localPosition = new Vector3(-300f, -300f, 0f);
		complete.btnRestart = Sprite("btnRestart", grid);
		complete.btnMaster = Sprite("btnMaster", grid);
		complete.btnRate = Sprite("btnRate", grid);
		complete.btnEmail = Sprite("btnEmail", grid);
		complete.btnClose = Sprite("btnClose", grid);
	}

	static void Master(Transform ui)
	{
		ScreenMaster master = NewScreen<ScreenMaster>("ScreenMaster", ui);
		// Ten sprites here, against five on the score screen.
		master.masterRockets = new UIWidget[10];
		for (int i = 0; i < 10; i++)
			master.masterRockets[i] = Sprite("masterRocket " + (i + 1), master.transform);
	}

	// A screen: its script, a panel for its fades and the back key.
	static T NewScreen<T>(string name, Transform parent) where T : MonoBehaviour
	{
		// Every screen object carries a UIPanel, which GameHost.Alpha multiplies into its widgets'
		// alpha. It also carries an AndroidBack set to its Event action.
		GameObject go = New(name, parent);
		go.AddComponent<UIPanel>();
		go.AddComponent<AndroidBack>().action = AndroidBack.AndroidActions.Event;
		return go.AddComponent<T>();
	}

	static UISprite Button(string name, Transform parent)
	{
		UISprite sprite = Sprite(name, parent);
		// The button component sits on the same object as its sprite.
		sprite.gameObject.AddComponent<UIButton>();
		return sprite;
	}

	static UISprite MenuButton(string name, Transform parent)
	{
		UISprite sprite = Button(name, parent);
		// A 100 x 100 px collider on top of the button.
		sprite.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
		// At the right edge: still in view when the screen slides left to open the menu.
		sprite.transform.localPosition = new Vector3(310f, 590f, 0f);
		return sprite;
	}

	static UISprite Sprite(string name, Transform parent)
	{
		return Add<UISprite>(name, parent);
	}

	static UILabel Label(string name, Transform parent)
	{
		return Add<UILabel>(name, parent);
	}

	/// <summary>
	/// Internal so that Prefabs can build its parts with the same helpers.
	/// </summary>
	internal static T Add<T>(string name, Transform parent) where T : Component
	{
		return New(name, parent).AddComponent<T>();
	}

	internal static GameObject New(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// With false, local position and scale stay at their defaults instead of compensating for
		// the parent. Under the 1/640 UI root, keeping world values would instead give a local
		// scale of 640.
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}
}
