// Host playing Unity's part: the scene Unity would load, built in code (root, cameras, managers, canvases, windows, pages and their button wiring).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zensator;
using Zensator.DinoTower;

namespace Host
{
	/// <summary>
	/// Builds the scene tree in code: the small builders create named children, and each window
	/// helper returns one window with its pages, fields and button handlers in place, for Build to
	/// store on the window manager.
	/// </summary>
	static class Scene
	{
		// ---- builders: every object is named, so its hierarchy path reads like the scene's ----

		internal static GameObject Go(Transform parent, string name, bool active = true, bool ui = false)
		{
			var go = new GameObject(name);
			// A child under a RectTransform gets a RectTransform too, so anything below a canvas
			// can be cast to RectTransform, as Result and NotePage do; the swap happens before
			// parenting, while the object holds only its transform.
			if (ui || parent is RectTransform)
				go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
			// Set last, while the object has no component but its transform, so a change here
			// triggers no component callbacks.
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// The component is added only after the object is parented and given its active flag.
		/// Whether it is awakened at once therefore depends on its final place in the tree; under
		/// Build's inactive root it is not awakened until the root is activated.
		/// </summary>
		internal static T Add<T>(Transform parent, string name, bool active = true) where T : Component => Go(parent, name, active).AddComponent<T>();
		/// <summary>
		/// The cast cannot fail: ui is passed as true, so Go always adds a RectTransform.
		/// </summary>
		internal static RectTransform Rt(Transform parent, string name) => (RectTransform)Go(parent, name, true, true).transform;
		internal static Image Img(Transform parent, string name, bool active = true) => Add<Image>(parent, name, active);

		internal static Text Txt(Transform parent, string name, string text = "")
		{
			var t = Add<Text>(parent, name);
			t.text = text;
			return t;
		}

		/// <summary>A button whose onClick calls target.method(arg), as the editor's wiring would.</summary>
		internal static Button Btn(Transform parent, string name, UnityEngine.Object target, string method, object arg = null)
		{
			var b = Add<Button>(parent, name);
			b.onClick.AddPersistentListener(target, method, arg);
			return b;
		}

		/// <summary>Gives each still empty public field of type T on holder a child named after the field.</summary>
		internal static void Fill<T>(object holder, Transform parent) where T : Component
		{
			// GetFields without flags sees only public fields. A field qualifies only when its
			// declared type is exactly T, so a field of a base or derived type is skipped, and one
			// already set before the call is kept; the child's name equals the field's name.
			foreach (var f in holder.GetType().GetFields())
				if (f.FieldType == typeof(T) && f.GetValue(holder) == null)
					f.SetValue(holder, Add<T>(parent, f.Name));
		}

		static Canvas UiRoot(Transform parent, string name)
		{
			var rt = Rt(parent, name);
			// Every canvas root gets the host's full screen size, so UI laid out against it covers
			// the same area as the screen.
			rt.sizeDelta = new Vector2(EngineHost.ScreenWidth, EngineHost.ScreenHeight);
			return rt.gameObject.AddComponent<Canvas>();
		}

		// ---- the scene ----

		/// <summary>The inactive scene root, for EngineHost.LoadScene.</summary>
		internal static GameObject Build(byte[] dataInfo)
		{
			var root = new GameObject("DtRoot");
			// The root is made inactive before any component is added, so no Awake or OnEnable
			// runs while fields are still being wired; they all run once the root is activated,
			// with the whole tree in place.
			root.SetActive(false);
			var t = root.transform;
			var dt = root.AddComponent<DtRoot>();

			// The main camera hangs above the board's middle, looking straight down: x runs right, z up the screen.
			var cam = Add<Camera>(t, "Main Camera");
			cam.gameObject.tag = "MainCamera";
			cam.transform.position = new Vector3(3.5f, 10f, 2f);
			cam.transform.rotation = Quaternion.Euler(90, 0, 0);
			dt.Setting.MainCamera = cam;
			dt.Setting.PostCamera = Add<Camera>(t, "PostCamera");
			dt.Setting.DataInfoJson = new TextAsset(dataInfo);
			dt.GameUI.FrameChecker = Add<DtFrameChecker>(t, "FrameChecker");
			Add<EventSystem>(t, "EventSystem");
			Add<JSoundManager>(t, "SoundManager");
			Add<JWindowManager>(t, "JWindowManager");

			var sm = Add<JSceneManager>(t, "SceneManager");
			dt.Manager.SceneManager = sm;
			// The three scene objects start inactive under the scene manager; only the in-game one
			// is kept in a local, because its Interaction is given the tower point and range
			// further down.
			Add<DtScene_Logo>(sm.transform, "DtLogoScene", false);
			Add<DtScene_Lobby>(sm.transform, "DtLobbyScene", false);
			var inGame = Add<DtScene_InGame>(sm.transform, "DtInGameScene", false);

			var om = Add<DtObjectManager>(t, "ObjectManager");
			om.ObjectRoot = Go(om.transform, "ObjectRoot");
			Add<DtPrefabManager>(t, "PrefabManager");

			var hud = Add<DtHudManager>(t, "HudManager");
			hud.MainCamera = cam;
			hud.GameCanvas = UiRoot(t, "HudCanvas");
			hud.Root_HealthBar = Rt(hud.GameCanvas.transform, "HealthBars");
			hud.Root_DamageFont = Rt(hud.GameCanvas.transform, "DamageFonts");
			hud.Root_ScoreFont = Rt(hud.GameCanvas.transform, "ScoreFonts");
			hud.HealthBar = Prefabs.HealthBar;
			hud.DamageFont = Prefabs.DamageFont;
			hud.AddScoreFont = Prefabs.ScoreFont;

			var point = Add<DtTowerPoint>(t, "TowerPoint");
			Go(point.transform, "Point");
			var range = Add<DtTowerRangeUI>(t, "TowerRangeUI");
			range.CircleSetTime = 1f;
			Go(range.transform, "FullRange");
			Go(range.transform, "OutLine");
			Add<SpriteRenderer>(range.transform, "Circle");
			inGame.Interaction.TowerPoint = point;
			inGame.Interaction.TowerRangeUI = range;

			var wm = Add<DtWindowManager>(t, "WindowManager");
			var canvas = UiRoot(t, "Canvas");
			var post = UiRoot(t, "PostCanvas");
			wm.CanvasUI.MainCanvas = canvas;
			wm.CanvasUI.PostCanvas = post;
			// Only WindowImage's still empty Image fields are filled, and their children go under
			// PostCanvas rather than the main canvas that holds the windows.
			Fill<Image>(wm.WindowImage, post.transform);

			var c = canvas.transform;
			var w = wm.WindowsUI;
			// Windows become children of the main canvas in this call order, Logo first and
			// QuestConfirm last; in Unity's UI a later sibling draws over an earlier one.
			w.Logo = Logo(c);
			w.Lobby = Lobby(c);
			w.InGame = InGame(c);
			w.ConstructMenu = Add<DtWindow_ConstructMenu>(c, "ConstructMenu", false);
			w.ConstructMenu.ButtonRoot = Go(w.ConstructMenu.transform, "ButtonRoot");
			w.ConstructMenu.ConstructButton = Prefabs.ConstructButton;
			w.UpgradeMenu = UpgradeMenu(c);
			w.GameResult = Result(c);
			w.Rank = Rank(c);
			// Rank is built once and shared: the lobby's Page_Rank is the same window object as
			// WindowsUI.Rank, so this line needs both Lobby and Rank built above it.
			w.Lobby.Page_Rank = w.Rank;
			w.QuestConfirm = QuestConfirm(c);
			return root;
		}

		static DtWindow_Logo Logo(Transform c)
		{
			// Each window starts inactive while its pages inside are active, so the pages come
			// alive only when the window itself is activated.
			var w = Add<DtWindow_Logo>(c, "Logo", false);
			var main = Add<DtPage_Logo_Main>(w.transform, "Main");
			Btn(main.transform, "OpenLogIn", main, "OnClick_OpenLogIn");
			Btn(main.transform, "ExitGame", main, "OnClick_ExitGame");

			var login = Add<DtPage_Logo_LogIn>(w.transform, "LogIn");
			// The chained assignment stores the panel as the page's PageGo and also keeps it for
			// parenting the input fields and buttons.
			var panel = login.LogIn.PageGo = Go(login.transform, "LogIn");
			Fill<InputField>(login.LogIn, panel.transform);
			// Handler names are built from the button name, so Enter calls OnClick_LogIn_Enter and
			// BackMainPage calls OnClick_LogIn_BackMainPage; a button name and its handler suffix
			// must match.
			foreach (var h in new[] { "Enter", "BackMainPage", "OpenJoinMembership", "OpenFindUserData", "OpenGuestLogIn" })
				Btn(panel.transform, h, login, "OnClick_LogIn_" + h);
			var guest = login.GuestLogIn.PageGo = Go(login.transform, "GuestLogIn");
			Fill<Dropdown>(login.GuestLogIn, guest.transform);
			Btn(guest.transform, "Enter", login, "OnClick_GuestLogIn_Enter");
			Btn(guest.transform, "BackLogIn", login, "OnClick_GuestLogIn_BackLogIn");

			var member = Add<DtPage_Logo_MemberShip>(w.transform, "MemberShip");
			var join = member.JoinMemberShip.PageGo = Go(member.transform, "JoinMemberShip");
			Fill<InputField>(member.JoinMemberShip, join.transform);
			Btn(join.transform, "Join", member, "OnClick_JoinMemberShip_Join");
			Btn(join.transform, "BackLogIn", member, "OnClick_JoinMemberShip_BackLogIn");
			return w;
		}

		static DtWindow_Lobby Lobby(Transform c)
		{
			var w = Add<DtWindow_Lobby>(c, "Lobby", false);
			var main = Add<DtPage_Lobby_Main>(w.transform, "Main");
			foreach (var h in new[] { "OpenStageSelect", "OpenRank", "OpenMyInfo", "ExitGame", "BackLogo" })
				Btn(main.transform, h, main, "OnClick_LobbyMain_" + h);
			main.SelectGrade = Go(main.transform, "SelectGrade", false);
			Txt(main.SelectGrade.transform, "Title", "학년을 선택하세요 (3~6학년)");
			Add<Dropdown>(main.SelectGrade.transform, "Grade");
			Btn(main.SelectGrade.transform, "Confirm", main, "OnClick_SelectGrade");

			var info = Add<DtPage_Lobby_MyInfo>(w.transform, "MyInfo");
			Fill<Text>(info, info.transform);
			Btn(info.transform, "Close", info, "OnClick_CloseSubStagePopup");

			var page = Add<DtPage_Lobby_StageSelect>(w.transform, "StageSelect");
			var stages = page.StageSelect.PageGo = Go(page.transform, "Stages");
			// Six buttons Stage0..Stage5 share one handler and pass their own index, 0 to 5, as
			// its argument.
			for (int i = 0; i < 6; i++)
				Btn(stages.transform, "Stage" + i, page, "OnClick_Stage_SelectStage", i);
			Btn(stages.transform, "Close", page, "OnClick_Stage_Close");

			var lv = page.LevelSelect;
			lv.PageGo = Go(page.transform, "Levels");
			lv.Text_SubStageTitle = Txt(lv.PageGo.transform, "Title");
			lv.ButtonsRoot = Go(lv.PageGo.transform, "ButtonsRoot");
			// Level buttons pass 0..4 while their labels count from 1, so Level0 passes 0 and
			// shows the number 1.
			for (int i = 0; i < 5; i++)
			{
				var b = Btn(lv.ButtonsRoot.transform, "Level" + i, page, "OnClick_SelectLevel", i);
				// The level-select component shares the Button's object and is added before its
				// image and text children exist; its Awake still finds them, since nothing is
				// awakened until Build's root is activated.
				b.gameObject.AddComponent<DtButton_UI_LevelSelect>();
				foreach (var n in new[] { "Img_Normal", "Img_Press", "Img_Hover" })
					Img(b.transform, n);
				Txt(b.transform, "Bt_Text", "레벨 " + (i + 1));
			}
			Btn(lv.PageGo.transform, "Close", page, "OnClick_Level_Close");
			// Unlike Fill, every public Sprite field is overwritten, set or not, with the sprite
			// loaded from Lobby/ plus the field's name.
			foreach (var f in lv.GetType().GetFields())
				if (f.FieldType == typeof(Sprite))
					f.SetValue(lv, Resources.Load<Sprite>("Lobby/" + f.Name));

			w.PopupTemp = Go(w.transform, "PopupTemp", false);
			Txt(w.PopupTemp.transform, "Text", "준비 중입니다.");
			Btn(w.PopupTemp.transform, "Close", w, "Onclick_TempPopupClose");
			return w;
		}

		static DtWindow_InGame InGame(Transform c)
		{
			var w = Add<DtWindow_InGame>(c, "InGame", false);
			var t = w.transform;

			var top = Add<DtPage_InGame_TopBar>(t, "TopBar");
			Fill<Text>(top, top.transform);
			Fill<Image>(top.Hover, Go(top.transform, "Hover").transform);
			top.Pause = Add<Toggle>(top.transform, "Pause");
			// The Checkmark image is the toggle's target graphic, and the toggle's value-changed
			// event is wired by name to OnClick_PauseGame with no argument.
			top.Pause.targetGraphic = Img(top.Pause.transform, "Checkmark");
			top.Pause.onValueChanged.AddPersistentListener(top, "OnClick_PauseGame");
			Btn(top.transform, "GameInfo", top, "OnClick_GameInfo", false);
			Btn(top.transform, "BackLobby", top, "OnClick_BackLobby");

			var quest = Add<DtPage_InGame_Quest>(t, "Quest");
			quest.UI.QuestionAreaRt = Rt(quest.transform, "QuestionArea");
			quest.UI.Text_question = Txt(quest.UI.QuestionAreaRt, "Question");
			// The public fields of an NFindName instance hold child names: on each of the four
			// answer buttons, the field whose value equals ButtonText becomes a Text and every
			// other one an Image.
			var names = new DtButton_UI_QuestAnswer.NFindName();
			for (int i = 0; i < 4; i++)
			{
				// Answer0..Answer3 pass their index to OnClick_SubmitAnwser, and the same index is
				// stored in the answer component's Data.Index.
				var b = Btn(quest.transform, "Answer" + i, quest, "OnClick_SubmitAnwser", i);
				b.gameObject.AddComponent<DtButton_UI_QuestAnswer>().Data.Index = i;
				foreach (var f in names.GetType().GetFields())
				{
					var n = (string)f.GetValue(names);
					if (n == names.ButtonText)
						Txt(b.transform, n);
					else
						Img(b.transform, n);
				}
			}
			Btn(quest.transform, "Hint", quest, "OnClick_Hint");

			var prod = Add<DtPage_InGame_Production>(t, "Production");
			prod.Img_Warnning = Img(prod.transform, "Warnning");
			prod.Img_GameStartNotice = Img(prod.transform, "GameStartNotice");
			prod.Text_GameStartNotice = Txt(prod.Img_GameStartNotice.transform, "Text");
			prod.CountLetterRoot = Rt(prod.transform, "CountLetterRoot");
			prod.ChildLetter = Prefabs.Letter;

			var hint = Add<DtPage_InGame_Hint>(t, "Hint", false);
			hint.Text_Hint = Txt(hint.transform, "Text");
			Btn(hint.transform, "Close", hint, "OnClick_CloseHint");

			var pause = Add<DtPage_InGame_Pause>(t, "Pause", false);
			pause.StageName = Txt(pause.transform, "StageName");
			Btn(pause.transform, "GamePlay", pause, "OnClick_GamePlay");
			Btn(pause.transform, "Replay", pause, "OnClick_Replay");
			Btn(pause.transform, "BackLobby", pause, "OnClick_BackLobby");

			// Help: "Pictures" holds Page0 (fill overlay), Page1 (talk, its first child the next-talk button), Page2..6.
			var info = Add<DtPage_InGame_GameInfo>(t, "GameInfo", false);
			var pictures = Go(info.transform, "Pictures");
			for (int i = 0; i < 7; i++)
				Img(pictures.transform, "Page" + i);
			// GetChild(1) is Page1 because Pictures holds nothing but Page0..Page6, added in that
			// order.
			Btn(pictures.transform.GetChild(1), "NextTalk", info, "OnClick_NextTalkButton");
			var skip = Btn(info.transform, "Skip", info, "OnClick_Skip").gameObject.AddComponent<DtGameInfoButton>();
			skip.HoverImage = Img(skip.transform, "Hover");
			Btn(info.transform, "Prev", info, "OnClick_NextButton", true);
			Btn(info.transform, "Next", info, "OnClick_NextButton", false);
			return w;
		}

		static DtWindow_UpgradeMenu UpgradeMenu(Transform c)
		{
			var w = Add<DtWindow_UpgradeMenu>(c, "UpgradeMenu", false);
			// Both menu buttons share OnClick_Menu: the upgrade button passes 0 and the remove
			// button passes 1.
			var up = Btn(w.transform, "UpgradeButton", w, "OnClick_Menu", 0);
			w.UpgradeButton = up.gameObject;
			w.UpgradeIcon = Img(up.transform, "Icon");
			w.Text_UpgradeCost = Txt(up.transform, "Cost");
			var remove = Btn(w.transform, "RemoveButton", w, "OnClick_Menu", 1);
			w.RemoveButton = remove.gameObject;
			w.Text_CellCost = Txt(remove.transform, "Cost");
			w.IconName = new[] { "Icon_Faki_2", "Icon_Gawoo_2", "Icon_Uro_2", "", "", "" };
			// Icons is built element by element from IconName, so indexes line up: index 0 loads
			// DefaultPath_Sprite_Icon plus Icon_Faki_2, while the empty names at 3 to 5 give null
			// with no load.
			w.Icons = Array.ConvertAll(w.IconName, n => n == "" ? null : Resources.Load<Sprite>(DtConstValue.DefaultPath_Sprite_Icon + n));
			return w;
		}

		static DtWindow_InGameResult Result(Transform c)
		{
			var w = Add<DtWindow_InGameResult>(c, "Result", false);
			var t = w.transform;
			w.CanvasGp = w.gameObject.AddComponent<CanvasGroup>();
			w.WinGo = Img(t, "Win").gameObject;
			w.LoseGo = Img(t, "Lose").gameObject;
			Fill<Text>(w, t);
			Btn(t, "Back", w, "OnClick_Back");
			Btn(t, "Rank", w, "OnClick_Rank");
			Btn(t, "NextStage", w, "OnClick_NextStage");
			// The QuestConfirm button sits under the window on the main canvas, so its transform
			// is a RectTransform and the cast holds; its two pointers and frame become its
			// children.
			var confirm = Btn(t, "QuestConfirm", w, "OnClick_QuestConfirm").transform;
			w.ConrfirmButton.ButtonRt = (RectTransform)confirm;
			w.ConrfirmButton.Pointer1Rt = Rt(confirm, "Pointer1");
			w.ConrfirmButton.Pointer2Rt = Rt(confirm, "Pointer2");
			w.ConrfirmButton.BtFrame = Img(confirm, "Frame");
			return w;
		}

		static DtWindow_Rank Rank(Transform c)
		{
			var w = Add<DtWindow_Rank>(c, "Rank", false);
			var s = w.Setting;
			s.ScrollViewGo = Go(w.transform, "ScrollView");
			s.ContentGo = Go(s.ScrollViewGo.transform, "Content");
			s.LstItem = Prefabs.RankItem;
			Fill<Text>(s, Go(w.transform, "My").transform);
			Btn(w.transform, "Close", w, "OnClick_Close");
			Btn(w.transform, "Replay", w, "OnClick_Replay");
			Btn(w.transform, "FindMyRank", w, "OnClick_FindMyRank");
			return w;
		}

		static DtWindow_QuestConfirm QuestConfirm(Transform c)
		{
			var w = Add<DtWindow_QuestConfirm>(c, "QuestConfirm", false);
			w.Root_BackPage = Go(w.transform, "Root_BackPage");
			w.Root_FrontPage = Go(w.transform, "Root_FrontPage");
			w.Page1 = NotePage(w.Root_BackPage.transform, "Page1");
			w.Page2 = NotePage(w.Root_FrontPage.transform, "Page2");
			Btn(w.transform, "Back", w, "OnClick_Back");
			Btn(w.transform, "BackQuest", w, "OnClick_BackQuest");
			Btn(w.transform, "NextQuest", w, "OnClick_NextQuest");
			return w;
		}

		/// <summary>A notebook page; each answer text sits on the image the page tints to mark the right answer.</summary>
		static DtLstItem_QustConfirm NotePage(Transform parent, string name)
		{
			var p = Add<DtLstItem_QustConfirm>(parent, name);
			// The cast holds because the page's parent chain leads back to the main canvas, so Go
			// gave it a RectTransform.
			p.MyRT = (RectTransform)p.transform;
			p.MyCanvasGroup = p.gameObject.AddComponent<CanvasGroup>();
			p.Root_4Pick = Go(p.transform, "Root_4Pick");
			p.Root_OX = Go(p.transform, "Root_OX");
			foreach (var f in p.GetType().GetFields())
				if (f.FieldType == typeof(Text))
				{
					// A field whose name starts with Answer_4Pick or Answer_OX goes into that
					// group as an Image named after the field, with a Text child called Text that
					// the field stores; any other Text field becomes a direct Text child of the
					// page. Every Text field is overwritten, set or not.
					var group = f.Name.StartsWith("Answer_4Pick") ? p.Root_4Pick : f.Name.StartsWith("Answer_OX") ? p.Root_OX : null;
					f.SetValue(p, group == null ? Txt(p.transform, f.Name) : Txt(Img(group.transform, f.Name).transform, "Text"));
				}
			return p;
		}
	}
}
