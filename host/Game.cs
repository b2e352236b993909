// Host playing Unity's part: one running game — loads the scene, runs frames at a fixed step and turns typed commands into clicks, taps and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Zensator;
using Zensator.DinoTower;

namespace Host
{
	public class Game
	{
		public const int TowerLayer = 8;

		/// <summary>The scene root; paths are given below it (e.g. "Canvas/Logo/Main/OpenLogIn").</summary>
		public GameObject Root { get; private set; }

		/// <summary>After "quit" or the game's own exit.</summary>
		public bool Ended => _quit || EngineHost.QuitRequested;

		bool _quit;

		/// <summary>Starts a fresh game (dropping any earlier one) and runs its first frame.</summary>
		public static Game Start()
		{
			EngineHost.Reset();
			EngineHost.FixedStep = 1f / 30f;
			EngineHost.RegisterLayer("DtTower", TowerLayer);
			Prefabs.Register();
			var game = new Game { Root = Scene.Build(File.ReadAllBytes(Path.Combine(DataDir(), "DinoTower.txt"))) };
			EngineHost.LoadScene(game.Root);
			EngineHost.Step();
			return game;
		}

		/// <summary>src/Resources/00. DataInfo, found above the current directory or the program's.</summary>
		public static string DataDir()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
						return Path.Combine(d.FullName, "src", "Resources", "00. DataInfo");
			throw new DirectoryNotFoundException("no src/Resources above " + Directory.GetCurrentDirectory());
		}

		/// <summary>Runs one command line (click, type, select, tap, key, wait, screen, quit) and at least one frame; returns what to print.</summary>
		public string Do(string line)
		{
			var a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
				return "";
			try
			{
				return Run(a[0], a.Length > 1 ? a[1] : "", a.Length > 2 ? a[2] : "");
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException)
			{
				return "bad arguments: " + line;
			}
		}

		string Run(string cmd, string arg, string rest)
		{
			string result;
			switch (cmd)
			{
				case "click": result = Press(arg, go => UIHost.Click(go)); break;
				case "type": result = Press(arg, go => UIHost.Type(go, rest)); break;
				case "select": result = Press(arg, go => UIHost.Select(go, int.Parse(rest))); break;
				case "tap":
					EngineHost.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(Num(arg), 0, Num(rest))), true);
					result = $"tapped {arg} {rest}";
					break;
				case "key":
					EngineHost.PressKey(Enum.Parse<KeyCode>(arg, true));
					result = "pressed " + arg;
					break;
				case "wait":
					EngineHost.Run(Math.Max(Num(arg), EngineHost.FixedStep));
					return $"waited {arg}s";
				case "screen":
					EngineHost.Step();
					return Screen();
				case "quit":
					_quit = true;
					return "bye";
				default:
					return "unknown command: " + cmd;
			}
			EngineHost.Step();
			return result;
		}

		static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		/// <summary>
		/// Uses a control as the pointer would: not through an overlay that catches the pointer (the fade, the full lock,
		/// the quiz lock over the quiz page). A handler's exception is logged, as Unity does.
		/// </summary>
		string Press(string path, Func<GameObject, bool> use)
		{
			var go = Find(path);
			if (go == null)
				return "no object at " + path;
			var overlay = JSingleton<DtWindowManager>.Instance.WindowImage;
			bool covered = overlay.FadeInOut.gameObject.activeInHierarchy || overlay.Lock_All.gameObject.activeInHierarchy
				|| overlay.Lock_QuestButtons.gameObject.activeInHierarchy && go.GetComponentInParent<DtPage_InGame_Quest>() != null;
			try
			{
				if (covered || !use(go))
					return "not clickable: " + path;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return "ok " + path;
		}

		/// <summary>An object by hierarchy path below the scene root, or from another root object by its full path.</summary>
		public GameObject Find(string path)
		{
			var t = Root.transform.Find(path);
			if (t != null)
				return t.gameObject;
			var parts = path.Split('/', 2);
			foreach (var go in EngineHost.AllObjects)
				if (go.transform.parent == null && go.name == parts[0])
					return parts.Length == 1 ? go : go.transform.Find(parts[1])?.gameObject;
			return null;
		}

		public string PathOf(Transform t)
		{
			string path = t.name;
			for (var p = t.parent; p != null && p != Root.transform; p = p.parent)
				path = p.name + "/" + path;
			return path;
		}

		// ---- what a player sees ----

		static readonly string[] PlainImages = { "Img_Normal", "Img_Press", "Img_Hover", "Checkmark" };

		/// <summary>
		/// Scene and BGM; active texts, fields, toggles and buttons by path (a button lists the marks shown on it);
		/// the other images shown; number-font numbers; the board; the frame checker's label.
		/// </summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine($"scene {JScene.Current?.Name}, bgm {JSoundManager.Instance?.BGMName}");
			var images = new List<string>();
			var numbers = new List<string>();
			foreach (Transform child in Root.transform)
				Walk(child, sb, images, numbers);
			if (images.Count > 0)
				sb.AppendLine("images: " + string.Join(" ", images));
			if (numbers.Count > 0)
				sb.AppendLine("numbers: " + string.Join(", ", numbers));
			Board(sb);
			if (EngineHost.LastGuiLabel != null)
				sb.AppendLine("gui: " + EngineHost.LastGuiLabel.Trim());
			return sb.ToString().TrimEnd();
		}

		void Walk(Transform t, StringBuilder sb, List<string> images, List<string> numbers)
		{
			var go = t.gameObject;
			if (!go.activeSelf || go.name == "HealthBars")
				return;
			if (t.childCount > 0 && t.GetChild(0).GetComponent<DtUIFontLetter>() != null)
			{
				var letters = t.GetComponentsInChildren<DtUIFontLetter>().Select(l => l.Letter.sprite ? l.Letter.sprite.name[^1] : '?');
				numbers.Add(go.name + " " + string.Concat(letters));
				return;
			}
			string path = PathOf(t);
			var text = go.GetComponent<Text>();
			if (text != null && text.text != "" && text.color.a > 0)
				sb.AppendLine($"{path} \"{text.text}\"");
			var field = go.GetComponent<InputField>();
			if (field != null)
				sb.AppendLine($"{path} [input \"{field.text}\"]");
			var dropdown = go.GetComponent<Dropdown>();
			if (dropdown != null)
				sb.AppendLine($"{path} [dropdown {dropdown.value}]");
			var toggle = go.GetComponent<Toggle>();
			if (toggle != null)
				sb.AppendLine($"{path} [toggle {(toggle.isOn ? "on" : "off")}]");
			var button = go.GetComponent<Button>();
			if (button != null)
			{
				var marks = go.GetComponentsInChildren<Image>().Where(i => i.gameObject != go && i.color.a > 0 && !PlainImages.Contains(i.name));
				sb.AppendLine($"{path} [button{(button.interactable ? "" : " off")}{string.Concat(marks.Select(i => " " + i.name))}]");
				images = new List<string>(); // the images on a button were listed as its marks
			}
			var image = go.GetComponent<Image>();
			if (image != null && button == null && toggle == null && image.color.a > 0 && !PlainImages.Contains(go.name))
				images.Add(t.parent.name + "/" + go.name);
			int shown = 0;
			foreach (Transform child in t)
			{
				// A scroll view shows its first rows.
				if (go.name == "Content" && ++shown > 5)
				{
					sb.AppendLine($"{path} ... {t.childCount - 5} more");
					break;
				}
				Walk(child, sb, images, numbers);
			}
		}

		/// <summary>The tile map, rows from the top (z high) down: tile kind, then towers (kind, level) and enemies (kind, hp, abnormals).</summary>
		void Board(StringBuilder sb)
		{
			var scene = DtScene_InGame.Instance;
			var bg = DtObjectManager.Instance?.GetGroupObject(DtObjectManager.eObjectType.Background);
			if (scene == null || JScene.Current != scene || bg == null || DtCastle.Instance == null)
				return;
			var cells = new Dictionary<(int, int), string>();
			foreach (var tile in bg.GetComponentsInChildren<DtTileMap>())
				cells[(tile.TileX, tile.TileZ)] = tile.TileType switch
				{
					eTileMapType.Block => "#", eTileMapType.Construct => ".", eTileMapType.Start => "S", eTileMapType.End => "E",
					eTileMapType.Castle => "K", _ => tile.MoveDirection switch
					{
						eTileMoveDirection.Left => "<", eTileMoveDirection.Up => "^", eTileMoveDirection.Down => "v", _ => ">"
					}
				};
			foreach (var actor in scene.StageManagers.Actor.Actors)
			{
				string label = actor switch
				{
					DtDefender d => d.DataInfo.Defender.Name[0] + d.DataInfo.Defender.Level.ToString(),
					DtAttacker e => char.ToLower(e.DataInfo.Attacker.Name[0]) + ((int)Math.Ceiling(e.Hp)).ToString(),
					_ => ""
				};
				foreach (var ab in actor.Abnormals.Lst.Where(ab => ab && ab.IsLive))
					label += ab.AbnormalType == eAbnormalType.Sturn ? "z" : ab.AbnormalType.ToString().Substring(0, 1).ToLower();
				var key = (actor.TileX, actor.TileZ);
				cells[key] = cells.GetValueOrDefault(key, "") + label;
			}
			var range = DtTowerRangeUI.Instance;
			if (range != null && range.gameObject.activeInHierarchy && range.Defender != null)
				sb.AppendLine($"range display: radius {range.RangeScale / 2} around the tower at x{range.Defender.TileX} z{range.Defender.TileZ}");
			var marker = DtTowerPoint.Instance;
			if (marker != null && marker.gameObject.activeInHierarchy && marker.Target != null)
				sb.AppendLine($"marker over {marker.Target.name} at x{(int)Math.Round(marker.transform.position.x)} z{(int)Math.Round(marker.transform.position.z)}");
			sb.AppendLine($"board (castle hearts {DtCastle.Instance.HeartCount}):");
			for (int z = DtBase.TileCountZ - 1; z >= 0; z--)
			{
				sb.Append($"z{z} ");
				for (int x = 0; x < DtBase.TileCountX; x++)
					sb.Append(cells.GetValueOrDefault((x, z), "").PadRight(8));
				sb.AppendLine();
			}
			sb.Append("   ");
			for (int x = 0; x < DtBase.TileCountX; x++)
				sb.Append(("x" + x).PadRight(8));
			sb.AppendLine();
		}
	}
}
