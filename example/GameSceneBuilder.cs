/*
 * GameScene and BonusScene as their scene files would hold them: the Game wired to its lane
 * (ground, gutter blocker, finish line), the ball, the racks of pins (one in GameScene; ten racks
 * in a mountain, 100 pins, in BonusScene), the computer, the map tools, the cameras, the in-game
 * UI and the popups the game opens. Throw is the example's `throw` command: a swipe and the pins
 * the ball knocks down, where the host stands in for the physics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameSceneBuilder
{
	private const float PIN_GAP = 1.5f;
	private const float PINS_Z = 100f;

	public static void Build(bool bonus)
	{
		Transform root = Make.Go(bonus ? "BonusScene" : "GameScene").transform;
		Game game = Make.Child<Game>("Game", root);

		GameObject ground = Host.Get<GameObject>(game, "_ground");
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.transform.localScale = bonus ? new Vector3(13.4f, 1, 117) : new Vector3(5.4f, 1, 117);
		Make.Add<BoxCollider>(ground);
		Host.Get<GameObject>(game, "_gutterBlocker").SetActive(false);
		FinishLine finishLine = Make.Child<FinishLine>("FinishLine", root);
		finishLine.transform.localPosition = new Vector3(0, 0, PINS_Z + 12);
		Make.Add<BoxCollider>(finishLine.gameObject).isTrigger = true;

		// <racks: rack r of the mountain sits in row n (1, 2, 3, 4 racks a row)>
		PinControl[] racks = new PinControl[bonus ? 10 : 1];
		for (int r = 0, row = 0, first = 0; r < racks.Length; ++r)
		{
			if (r - first > row) { first = r; ++row; }
			racks[r] = rack("PinControl" + (r + 1), root, new Vector3((r - first - row * 0.5f) * 4.4f, 0, PINS_Z + row * 5f));
		}
		Host.Set(game, "_pinControls", racks);
		Pin[] pins = Host.Get<Pin[]>(racks[0], "_pins");
		// </racks>

		MoveBall ball = Make.Child<MoveBall>("Ball", root);
		ball.gameObject.layer = LayerMask.NameToLayer("Ball");
		ball.transform.localPosition = new Vector3(0, 0.5f, 0);
		Make.Add<Rigidbody>(ball.gameObject).isKinematic = true;
		Make.Add<SphereCollider>(ball.gameObject);
		BallPower power = Make.Child<BallPower>("BallPower", ball.transform);
		Make.Add<SphereCollider>(power.gameObject).isTrigger = true;
		GameObject twin = ball._twinBall.gameObject;
		twin.layer = LayerMask.NameToLayer("TwinBall");
		twin.transform.localPosition = new Vector3(PIN_GAP, 0, 0);
		Make.Add<SphereCollider>(twin);
		twin.SetActive(false);
		Host.Set(ball, "_ballPower", power);
		Host.Set(ball, "_ground", ground.transform);
		Host.Set(ball, "_pins", pins);
		ball._audio.clip = new AudioClip();
		game._ball = ball;

		Computer computer = Make.Child<Computer>("Computer", root);
		Host.Set(computer, "_pins", pins);
		Host.Set(game, "_computer", computer);

		MapTools tools = Make.Child<MapTools>("MapTools", root);
		MapPrefabs.Wire(tools);
		Host.Set(game, "_mapTools", tools);

		// <cameras: the main camera moves from over the pins to behind the ball>
		Camera mainCam = Host.Get<Camera>(game, "_mainCam");
		CameraMove camMove = Make.Add<CameraMove>(mainCam.gameObject);
		Transform start = Make.Go("CamStart", root).transform;
		start.localPosition = new Vector3(0, 12, PINS_Z - 10);
		start.localEulerAngles = new Vector3(60, 0, 0);
		Transform player = Make.Go("CamPlayer", root).transform;
		player.localPosition = new Vector3(0, 3, -8);
		player.localEulerAngles = new Vector3(10, 0, 0);
		Host.Set(camMove, "_startPoint", start);
		Host.Set(camMove, "_playerPoint", player);
		game._camMove = camMove;

		Camera subCam = Make.Child<Camera>("SubCamera", root);
		subCam.enabled = false;
		SubCameraController sub = Make.Add<SubCameraController>(subCam.gameObject);
		sub._camera = subCam;
		Host.Set(sub, "_target", ball.transform);
		Host.Set(game, "_subCameraController", sub);
		// </cameras>

		IngameUIBuilder.Build(root);
		Popups.Popup<ContinuePopup>("ContinuePopup", root);
		gameOverPopup(root);
		Popups.Common(root);
		MultiPopups.Ingame(root, game);
	}

	// <a rack of ten pins: pin 1 at the front, rows of 1, 2, 3, 4 from left to right>
	private static PinControl rack(string name, Transform parent, Vector3 position)
	{
		PinControl rack = Make.Child<PinControl>(name, parent);
		rack.transform.localPosition = position;
		Pin[] pins = new Pin[10];
		for (int i = 0, row = 0, first = 0; i < pins.Length; ++i)
		{
			if (i - first > row) { first = i; ++row; }
			pins[i] = Make.Child<Pin>("Pin" + (i + 1), rack.transform);
			pins[i].gameObject.layer = LayerMask.NameToLayer("Pin");
			pins[i].transform.localPosition = new Vector3((i - first - row * 0.5f) * PIN_GAP, 0, row * PIN_GAP);
			Make.Add<Rigidbody>(pins[i].gameObject);
			Make.Add<MeshRenderer>(pins[i].gameObject);
			Make.Add<CapsuleCollider>(pins[i].gameObject);
		}
		// the two pins behind each pin of the front three rows (Computer weighs a pin by them)
		for (int i = 0, row = 0, first = 0; i < 6; ++i)
		{
			if (i - first > row) { first = i; ++row; }
			pins[i]._child[0] = pins[i + row + 1];
			pins[i]._child[1] = pins[i + row + 2];
		}
		Host.Set(rack, "_pins", pins);
		return rack;
	}
	// </a rack of ten pins>

	// <GameOverPopup: one result panel a game mode, each shown by GameoverPopup>
	private static void gameOverPopup(Transform parent)
	{
		GameoverPopup popup = Popups.Popup<GameoverPopup>("GameOverPopup", parent);
		GameObject multiRetry = Host.Get<Image>(popup, "_multiRetry").gameObject;
		Make.Add<Button>(multiRetry);
		// the review prompt, hidden until GameoverPopup asks, with its question inside
		GameObject review = Host.Get<GameObject>(popup, "_reviewPopup");
		review.SetActive(false);
		Host.Get<Text>(popup, "_txtReview").transform.SetParent(review.transform, false);

		result<ResultMultiManager>(popup, "_multi");
		result<ResultMultiKorManager>(popup, "_multiKor");
		result<ResultOfflineManager>(popup, "_offline");
		result<ResultBonusManager>(popup, "_bonus");
		result<ResultHundredPinManager>(popup, "_100Pin");
		ResultStageManager stage = result<ResultStageManager>(popup, "_stage");
		ResultStarController[] stars = new ResultStarController[3];
		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i] = Make.Child<ResultStarController>("Star" + (i + 1), stage.transform);
		}
		Host.Set(stage, "_starImage", stars);
		Host.Set(stage, "_perfectImage", Make.Child<ResultStarController>("Perfect", stage.transform));
	}

	private static T result<T>(GameoverPopup popup, string field) where T : MonoBehaviour
	{
		GameObject panel = Host.Get<GameObject>(popup, field);
		panel.SetActive(false);
		return Make.Add<T>(panel);
	}
	// </GameOverPopup>

	// The example's `throw` command: `throw 0 1 2 3 5` swipes straight up the lane and knocks
	// those pins (0-9 in a rack; BonusScene counts on across its racks, 0-99, and takes ranges
	// such as 0-99); `throw gutter` swipes off to the side. Then the ball leaves the finish line
	// and the round is organized.
	public static string Throw(string[] args)
	{
		Game game = Game.Instance;
		if (game == null)
			return "no game in this scene";
		MoveBall ball = game._ball;
		if (!Host.RunUntil(() => ball.ballStatus != MoveBall.BallStatus.STOP, 150))
			return "the ball is not ready (a notice or popup to tap first?)";

		bool gutter = false;
		List<int> knock = new List<int>();
		foreach (string arg in args)
		{
			string[] range = arg.Split('-');
			if (arg == "gutter") gutter = true;
			else for (int i = int.Parse(range[0]); i <= int.Parse(range[range.Length - 1]); ++i) knock.Add(i);
		}

		// <the player's swipe, as a finger would give it (the opponent's ball rolls by itself)>
		if (game.currentPlayer != 4)
		{
			Vector3 from = new Vector3(Screen.width * 0.5f, Screen.height * 0.2f, 0);
			Vector3 step = new Vector3(gutter ? Screen.width * 0.1f : 0, Screen.height * 0.1f, 0);
			Input.mousePosition = from;
			Input.SetMouseButton(0, true);
			Host.Frame();
			for (int i = 1; i <= 4; ++i)
			{
				Input.mousePosition = from + step * i;
				Host.Frame();
			}
			Input.SetMouseButton(0, false);
		}
		if (!Host.RunUntil(() => ball.ballStatus == MoveBall.BallStatus.MOVE, 90))
			return "the ball was not thrown";
		Host.RunUntil(() => ball.ballStatus != MoveBall.BallStatus.MOVE, 300);
		// </the player's swipe>

		// <the physics: the ball's trigger reaches the pins, which fall, then the ball rolls out>
		PinControl[] racks = Host.Get<PinControl[]>(game, "_pinControls");
		BallPower power = ball.GetComponentInChildren<BallPower>();
		foreach (int i in knock)
		{
			Pin pin = Host.Get<Pin[]>(racks[i / 10], "_pins")[i % 10];
			if (!pin.gameObject.activeSelf)
				continue;
			power.SendMessage("OnTriggerEnter", pin.GetComponent<Collider>());
			pin.SendMessage("OnCollisionEnter", new Collision(ball.gameObject));
			pin.transform.localEulerAngles = new Vector3(90, 0, 0);
		}
		Object.FindObjectOfType<FinishLine>().SendMessage("OnTriggerExit", ball.GetComponent<Collider>());
		// </the physics>

		Host.RunUntil(() => !Host.Get<bool>(game, "_isOrganizing"), 300);
		bool over = game.currentFrame >= game.currentMaxFrame;
		Host.RunUntil(() => over || ball.ballStatus != MoveBall.BallStatus.STOP, 150);
		if (over)
			Host.Run(3f);

		List<string> popups = new List<string>();
		foreach (UIScreen open in UIManager.Instance.openPopups())
			popups.Add(open.gameObject.name);
		Game.SPLIT_TYPE notice = Host.Get<Game.SPLIT_TYPE>(game, "_lastSplitState");
		GameManager.GameModeType mode = GameManager.Instance.gameMode;
		return string.Format("thrown{0}: frame {1}/{2}, round {3}, player {4}; score {5}{6}{7}",
			notice != Game.SPLIT_TYPE.ERROR ? " " + notice : "", System.Math.Min(game.currentFrame + 1, game.currentMaxFrame), game.currentMaxFrame,
			game.currentRound, game.currentPlayer, game.getTotalScore(1),
			mode == GameManager.GameModeType.OFFLINE || mode == GameManager.GameModeType.MULTI ? " : " + game.getTotalScore(2) : "",
			popups.Count > 0 ? " [" + string.Join(", ", popups) + "]" : "");
	}
}
