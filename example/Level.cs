// The host's part: builds the night-office level's objects as the scene would, runs frames and
// delivers the player's presses, then prints what the player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Level
{
	/// <summary>
	/// Seconds of game time per frame; each wait is turned into a whole number of frames of this
	/// length.
	/// </summary>
	public const float FrameTime = 0.02f;

	/// <summary>
	/// Build sets this and Screen reads it, so Build must run before Screen is called.
	/// </summary>
	public static HudScript Hud;

	/// <summary>
	/// Objects are created active and then switched off when asked. No component is added yet at
	/// that point, so switching off runs no OnDisable.
	/// </summary>
	static GameObject Make(string name, string tag = "Untagged", bool active = true)
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name) where T : Component, new()
	{
		return Make(name).AddComponent<T>();
	}

	/// <summary>
	/// A panel has two stops: 0 at the origin and 1 at y 20. Placing it at a stop directly, without
	/// a tween, lets At report that stop at once.
	/// </summary>
	static AnimateTweenUsingPositionArray Panel(string name, int at)
	{
		AnimateTweenUsingPositionArray panel = Add<AnimateTweenUsingPositionArray>(name);
		panel.positions = new[] { new Vector3(0, 0, 0), new Vector3(0, 20, 0) };
		panel.transform.localPosition = panel.positions[at];
		return panel;
	}

	/// <summary>Unloads what was there, builds the level and runs its first frame.</summary>
	public static void Build()
	{
		// The previous build is unloaded first, so its objects can no longer be found by name and
		// its pending coroutines don't run in the new level.
		Engine.Reset();
		HudScript hud = Hud = Add<HudScript>("HUD");
		hud.cameraEffect = Make("CameraEffect", active: false);
		hud.TimerSprite = Add<tk2dClippedSprite>("TimerSprite");
		hud.timerText = Add<TextMesh>("TimerText");
		hud.playerWin = Add<AudioSource>("PlayerWin");
		hud.playerLoose = Add<AudioSource>("PlayerLoose");
		hud.BGMusic = Add<AudioSource>("BGMusic");
		// The music is started here so that a later stop shows in isPlaying.
		hud.BGMusic.Play();
		hud.healthBar = Add<tk2dUIProgressBar>("HealthBar");
		hud.txtCash = Add<TextMesh>("TxtCash");
		hud.missionDetail = Add<TextMesh>("MissionDetail");
		hud.missionDetail1 = Add<TextMesh>("MissionDetail1");
		hud.levelUpScreenVal = Add<TextMesh>("LevelUpScreenVal");
		hud.levelFailComplete = Make("LevelFailComplete", active: false);
		hud.hudItems = Make("HudItems");
		hud.pausePanel = Make("PausePanel", active: false);
		hud.fireButtons = Make("FireButtons");

		hud.player = Make("Player", Constants.TANK3D_TAG_PLAYER);
		hud.player.AddComponent<PlayerScript>();
		hud.player.AddComponent<HealthController>().health = 50;
		hud.player.AddComponent<CharacterController>();

		hud.spawnManager = Add<EnemySpawnManager>("EnemySpawnManager");
		hud.spawnManager.def = new LevelDefinition { CashReward = 250 };
		// Enemies start inactive, so Start runs for them only on a frame after they are switched
		// on.
		hud.spawnManager.enemies = new[] { Make("Enemy1", Constants.TANK3D_TAG_ENEMY, false), Make("Enemy2", Constants.TANK3D_TAG_ENEMY, false) };
		foreach (GameObject enemy in hud.spawnManager.enemies)
			enemy.AddComponent<AIController>();

		hud.MissionScreen = Panel("MissionScreen", 1);
		hud.LevelUp = Panel("LevelUp", 1);
		hud.RateUs = Panel("RateUs", 1);
		Make("CashBonus", "CashBonus").AddComponent<Bonus>().value = 50;
		// This first frame runs Start on every active behaviour before any command is read.
		Engine.Frame(FrameTime);
	}

	/// <summary>Runs "wait SECONDS", or "OBJECT METHOD [ARGS...]" on that object or its components.</summary>
	public static void Run(string line)
	{
		// Words are split on single spaces, so two spaces in a row yield an empty word.
		string[] words = line.Split(' ');
		if (words[0] == "wait")
		{
			// Rounding, not truncation, matters here: 0.6 / 0.02 comes out a hair under 30 in
			// floating point and would lose a frame. "wait 30.5" runs 1525 frames.
			for (int i = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); i > 0; i--)
				Engine.Frame(FrameTime);
			return;
		}
		// An unknown name gives null here; the next line then throws, and Main reports the error.
		GameObject go = GameObject.Find(words[0]);
		// Components are tried before the object itself, so "HUD SetActive false" reaches
		// GameObject.SetActive only when no component has a matching SetActive.
		foreach (object target in go.GetComponents<Component>().Append<object>(go))
			foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] p = method.GetParameters();
				// A trailing string parameter takes all remaining words joined by single spaces,
				// so "HUD setMissionDetailText Find the keys" passes "Find the keys".
				bool rest = p.Length > 0 && p[p.Length - 1].ParameterType == typeof(string);
				// A method is skipped if its name differs, if there are fewer words than
				// parameters, or if there are extra words and no trailing string to take them. The
				// first method that passes is the one called.
				if (method.Name != words[1] || words.Length - 2 < p.Length || (!rest && words.Length - 2 > p.Length))
					continue;
				// Every other word is converted to its parameter's type with the invariant
				// culture, e.g. "25" to float or "false" to bool.
				method.Invoke(target, p.Select((q, i) => rest && i == p.Length - 1 ? string.Join(" ", words.Skip(2 + i))
					: Convert.ChangeType(words[2 + i], q.ParameterType, CultureInfo.InvariantCulture)).ToArray());
				return;
			}
		throw new MissingMethodException(words[0], words[1]);
	}

	static string On(GameObject go)
	{
		return go.activeSelf ? "on" : "off";
	}

	static string At(AnimateTweenUsingPositionArray panel)
	{
		// IndexOf uses exact equality, so any position between stops reads as moving.
		int index = Array.IndexOf(panel.positions, panel.transform.localPosition);
		return index < 0 ? "moving" : index.ToString();
	}

	public static string Screen()
	{
		HudScript hud = Hud;
		// Numbers are formatted invariantly so decimals always print with a dot; clip width and
		// bar are shown to two places.
		return FormattableString.Invariant($"timer {hud.timerText.text} clip {hud.TimerSprite.ClipRect.width:0.00} cash {hud.txtCash.text} bar {hud.healthBar.Value:0.00} ")
			+ $"mission \"{hud.missionDetail.text}\" \"{hud.missionDetail1.text}\" | hud {On(hud.hudItems)} pause {On(hud.pausePanel)} end {On(hud.levelFailComplete)} fire {On(hud.fireButtons)} | "
			+ $"panels mission {At(hud.MissionScreen)} levelup {At(hud.LevelUp)} rateus {At(hud.RateUs)} levelup text \"{hud.levelUpScreenVal.text}\" | "
			+ FormattableString.Invariant($"scale {Time.timeScale} loaded {Application.loadedLevelName ?? "-"} move {(hud.player.GetComponent<CharacterController>().enabled ? "on" : "off")} | ")
			+ $"stored cash {PreferenceManager.getPlayerCash()} xp {PreferenceManager.getXP()} level {PreferenceManager.getXP_LEVEL()} energy {EnergyManager.Energy} selected {Constants.Selected_Level} gameover {Constants.isGameOver}";
	}

	public static void Main()
	{
		Build();
		Console.WriteLine(Screen());
		// Each input line is followed by a screen line, even after an error, until input ends.
		for (string line; (line = Console.ReadLine()) != null; )
		{
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				// Reflection wraps an error thrown by the invoked method in a
				// TargetInvocationException; the base exception's message is the one printed.
				Console.WriteLine(e.GetBaseException().Message);
			}
			Console.WriteLine(Screen());
		}
	}
}
