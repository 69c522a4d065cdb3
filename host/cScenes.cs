/*
 * Builds the "Loading" and "Main" scenes in code and registers a builder for each under its scene
 * name. Components added with Share go into one shared table. Wire then fills each component's
 * empty serialised fields, pointing references at a shared manager of a matching type or at a new
 * child object. Because Wire only fills fields that are still null, every field set in code and
 * every Share call must come before the Wire pass that reaches that component. BuildLoading must
 * run before BuildMain, because Main's stack manager and stackable prefabs read the configuration
 * that Loading creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

// What the scene and prefab files would hold, built in code: the "Loading" scene (the managers that live
// for the whole session, and the loading screen) and the "Main" scene (camera, input, run managers and the
// UI pages with their screens). Inspector references that a scene leaves to its objects' own children are
// made as children named after the field (cScenes.Wire); shared managers are referenced where they exist.
public static partial class cScenes
{
	/// <summary>
	/// Holds one component per exact runtime type, filled as the scenes are built. Get reads it,
	/// and Reference uses it to fill empty manager references, so a field resolves to a manager
	/// only if that manager was shared before the Wire call that reaches it.
	/// </summary>
	private static readonly Dictionary<Type, Component> m_Shared = new Dictionary<Type, Component>();
	private static cGameplayConfiguration m_Configuration;
	private static List<cCatTheme> m_CatThemes;

	public static void Register()
	{
		// Resetting here means a second registration starts with no managers, configuration or
		// themes left from an earlier build.
		m_Shared.Clear();
		m_Configuration = null;
		m_CatThemes = null;

		// Project Settings > Script Execution Order
		Engine.ExecutionOrder[typeof(ElneRex.RemoteData.cRemoteDataManager)] = -210;
		Engine.ExecutionOrder[typeof(AdFrameworkManager)] = -200;
		Engine.ExecutionOrder[typeof(cQualityManager)] = -200;
		Engine.ExecutionOrder[typeof(cSaveDataComponent_Player)] = -100;
		Engine.ExecutionOrder[typeof(cSaveDataComponent_Stats)] = -100;
		Engine.ExecutionOrder[typeof(ElneRex.SaveData.cSaveDataComponent_Achievements)] = -100;
		Engine.ExecutionOrder[typeof(ElneRex.SaveData.cSaveDataManager)] = -90;
		Engine.ExecutionOrder[typeof(cChallengeManager)] = -85;
		Engine.ExecutionOrder[typeof(cCatStackManager)] = -80;
		Engine.ExecutionOrder[typeof(cBackgroundManager)] = -70;
		Engine.ExecutionOrder[typeof(cUIManager)] = -60;
		Engine.ExecutionOrder[typeof(cGetUIReferenceRes)] = -50;

		// Only the builder delegates are stored here; the objects are created when each scene is
		// built.
		SceneManager.Register("Loading", BuildLoading);
		SceneManager.Register("Main", BuildMain);
	}

	private static void BuildLoading()
	{
		m_Configuration = ScriptableObject.CreateInstance<cGameplayConfiguration>();
		JsonUtility.FromJsonOverwrite(Load("GameplayConfiguration"), m_Configuration);
		// This one material is later given to the collider of every stackable body
		// (StackablePrefab), so they all share the same physics settings.
		m_Configuration.m_ShapePhysicsMaterial = new PhysicsMaterial2D();
		m_CatThemes = LoadCatThemes();

		GameObject managers = new GameObject("Managers");
		managers.AddComponent<cDontDestroyOnLoad>();
		Type[] managerTypes =
		{
			typeof(ElneRex.RalsaTro), typeof(cQualityManager), typeof(cTweakablesManager), typeof(cTimeManager),
			typeof(AdFrameworkInterface), typeof(AdFrameworkManager), typeof(cVideoAdsManager), typeof(cAnalyticsManager),
			typeof(cAppsFlyerSetup), typeof(ElneRex.RemoteData.cRemoteDataManager), typeof(cRemoteDataObjectManager),
			typeof(ElneRex.FFMessageManager), typeof(cUserHistoryManager), typeof(ElneRex.cUserNotificationManager),
			typeof(ElneRex.cLocalNotificationManagerRules), typeof(ElneRex.ZendeNor.cSocialPlayerManager),
			typeof(ElneRex.ZendeNor.cFacebookManager), typeof(ElneRex.ZendeNor.IxraBex.cFBSharing),
			typeof(ElneRex.ZendeNor.IxraBex.cFBLoginRewards), typeof(ElneRex.ZendeNor.cGoogleServicesManager), typeof(cDeepLinkManager), typeof(cI2GlobalParametersManager),
			typeof(ElneRex.Store.cFatStoreManager), typeof(ElneRex.cRateMeManager), typeof(cThemeManager),
			typeof(cSaveDataComponent_Player), typeof(cSaveDataComponent_Stats),
			typeof(ElneRex.SaveData.cSaveDataComponent_Achievements), typeof(ElneRex.SaveData.cSaveDataManager)
		};
		foreach (Type type in managerTypes)
		{
			Share(managers.AddComponent(type));
		}

		// The ads data set, read from its embedded copy until the CDN brings a newer one
		ElneRex.RemoteData.cRemoteData adsData = managers.AddComponent<ElneRex.RemoteData.cRemoteData>();
		adsData.m_CRCName = "ads";
		adsData.m_FileType = ElneRex.RemoteData.cRemoteData.eFileType.JSON;
		adsData.m_SaveAsFileName = "ffads01.dat";
		Get<AdFrameworkManager>().m_RemoteDataName = adsData.m_CRCName;
		BuildRemoteData(managers);

		// The audio manager keeps its own root (it marks it DontDestroyOnLoad) rather than riding on a scene's listener
		cAudioManager audioManager = Share(new GameObject("AudioManager").AddComponent<cAudioManager>());
		audioManager.m_AutoAttachToAudioListener = false;
		Wire(audioManager, 2);

		// These values are set before the wiring pass, so Wire keeps them and fills only what is
		// still null.
		Get<ElneRex.RalsaTro>().m_VersionXML = Resources.Load<TextAsset>("Version");
		JsonUtility.FromJsonOverwrite(Load("Sounds"), Get<cAudioManager>());
		JsonUtility.FromJsonOverwrite(Load("Notifications"), Get<ElneRex.cUserNotificationManager>());
		Get<cThemeManager>().m_CatThemes = m_CatThemes;
		Get<cSaveDataComponent_Player>().m_SaveKey = "player.dat";
		Get<cSaveDataComponent_Stats>().m_SaveKey = "stats.dat";
		Get<ElneRex.SaveData.cSaveDataComponent_Achievements>().m_SaveKey = "achievements.dat";
		// GetComponents of the base type finds every save component on the object, including the
		// three given keys above, and turns encryption on for each one.
		foreach (ElneRex.SaveData.cSaveDataComponent save in managers.GetComponents<ElneRex.SaveData.cSaveDataComponent>())
		{
			save.m_UseEncryption = true;
		}
		// This pass runs after every manager is shared and configured. It also reaches the remote
		// data components and cDontDestroyOnLoad on the same object.
		foreach (Component manager in managers.GetComponents<MonoBehaviour>())
		{
			Wire(manager, 2);
		}

		// Passing no camera makes Canvas choose screen space overlay.
		GameObject canvas = Canvas("LoadingCanvas", null);
		cLoadingScreen loadingScreen = canvas.AddComponent<cLoadingScreen>();
		loadingScreen.m_ProgressSlider = Ui("ProgressSlider", canvas.transform).AddComponent<Slider>();
		Label(canvas.transform, "LoadingText", "Loading...");
	}

	private static void BuildMain()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		Camera mainCamera = camera.AddComponent<Camera>();
		mainCamera.orthographic = true;
		// An orthographic size of 8 shows 16 world units vertically, from y -8 to y 8 around the
		// camera at y 0. The z of -10 puts the camera in front of content at z 0.
		mainCamera.orthographicSize = 8.0f;
		camera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		cCameraManager cameraManager = Share(camera.AddComponent<cCameraManager>());
		// Setting the camera now means Wire will not replace it with a new child camera.
		cameraManager.m_MainCamera = mainCamera;
		cameraManager.m_MovementCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
		camera.AddComponent<AudioListener>();

		GameObject eventSystem = new GameObject("EventSystem");
		eventSystem.AddComponent<EventSystem>();
		eventSystem.AddComponent<StandaloneInputModule>();
		Share(eventSystem.AddComponent<cInputManager>());

		GameObject game = new GameObject("Game");
		cCatStackManager catStackManager = Share(game.AddComponent<cCatStackManager>());
		catStackManager.m_Configuration = m_Configuration;
		catStackManager.m_ResumeTransitionCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
		Share(game.AddComponent<cGameManager>());
		cCatStacker catStacker = Share(game.AddComponent<cCatStacker>());
		catStacker.m_SpawnPoint = new GameObject("SpawnPoint").transform;
		catStacker.m_SpawnPoint.SetParent(game.transform, false);
		// y 8 is the top edge of the camera's view (half-height 8 centred on y 0).
		catStacker.m_SpawnPoint.position = new Vector3(0.0f, 8.0f, 0.0f);
		Share(game.AddComponent<cDifficultyManager>());
		Share(game.AddComponent<cChallengeManager>());
		Share(game.AddComponent<cPopupManager>());
		cBackgroundManager backgroundManager = Share(game.AddComponent<cBackgroundManager>());
		backgroundManager.m_Backgrounds = Backgrounds();
		RenderSettings.skybox = new Material((Shader)null);

		// The platform the stack stands on, and the prefabs the pools fill from: one per shape (sized by its number) and the checkpoint bar
		GameObject ground = new GameObject("Ground");
		// The ground is 4 units wide and 1 high, centred at y -0.5, so its top surface sits at y
		// 0.
		ground.transform.position = new Vector3(0.0f, -0.5f, 0.0f);
		ground.AddComponent<BoxCollider2D>().size = new Vector2(4.0f, 1.0f);
		cPooling pooling = Share(game.AddComponent<cPooling>());
		// The checkpoint goes in first, so the object list has one more entry than the preview
		// list, and each shape's object entry is one index later than its preview.
		pooling.m_PooledObjectReferences.Add(StackablePrefab(GameEnums.eStackableType.CHECKPOINT, new Vector2(4.0f, 0.25f)));
		for (GameEnums.eStackableType eType = GameEnums.eStackableType.SHAPE_01; eType <= GameEnums.eStackableType.SHAPE_36; eType++)
		{
			int nShape = eType - GameEnums.eStackableType.SHAPE_01;
			// Widths cycle 1, 1.25, 1.5 and heights cycle 0.75, 1.0, so sizes repeat every six
			// shapes. For example, SHAPE_05 gives nShape 4: 4 % 3 = 1 makes the width 1.25, and 4
			// % 2 = 0 makes the height 0.75.
			pooling.m_PooledObjectReferences.Add(StackablePrefab(eType, new Vector2(1.0f + 0.25f * (nShape % 3), 0.75f + 0.25f * (nShape % 2))));
			pooling.m_PooledPreviewReferences.Add(PreviewPrefab(eType));
		}
		cEffectsPooling effectsPooling = Share(game.AddComponent<cEffectsPooling>());
		effectsPooling.m_PooledObjectReferences.Add(EffectPrefab(GameEnums.eEffectType.SPAWN_01));
		effectsPooling.m_PooledObjectReferences.Add(EffectPrefab(GameEnums.eEffectType.LAND_01));
		// This runs after every component on Game is shared and both pools are filled. The
		// managers shared in Loading are still in the table, so they resolve here too.
		foreach (Component manager in game.GetComponents<MonoBehaviour>())
		{
			Wire(manager, 2);
		}
		// The camera manager is on another object and is wired at depth 1. A missing component
		// reference becomes a child whose own fields get only strings, arrays, lists and curves.
		Wire(cameraManager, 1);

		// The UI is built after the game managers are shared, so its references resolve to them.
		BuildUI();
	}

	private static void BuildUI()
	{
		GameObject uiCamera = new GameObject("UICamera");
		Camera camera = uiCamera.AddComponent<Camera>();
		camera.orthographic = true;
		uiCamera.AddComponent<cScreenShotHelper>();

		GameObject ui = Canvas("UI", camera);
		ui.AddComponent<cGetUIReferenceRes>();
		cUIManager uiManager = Share(ui.AddComponent<cUIManager>());
		uiManager.m_UICamera = camera;
		// Share returns the component it was given, so the parent transform is set in the same
		// statement.
		Share(ui.AddComponent<cPickupManager>()).m_ParentTransform = ui.transform;

		Transform background = Page(ui, cPage.ePage.U_I_BACKGROUND_SCREEN);
		Transform title = Page(ui, cPage.ePage.TITLE_SCREEN, typeof(cTitleScreen));
		Localized(title, "TitleText", "App_Name");
		// This button has no cButton job. The lambda looks up the popup manager each time the
		// button is pressed.
		RectTransform noAds = Button(title, "NoAdsButton", "UI/TitleScreen/NoAdsTwoLines", () => Main.PopupManager.TryShowPopup(cPopupManager.ePopup.NO_AD_POPUP, false, false));
		noAds.anchoredPosition = new Vector2(-400.0f, 700.0f);
		title.GetComponent<cTitleScreen>().m_StoreCTA = Ui("StoreCTA", title);
		// m_NoAdsHolder is not public, so it is set by reflection. Renaming it would make GetField
		// return null and this line throw.
		typeof(cTitleScreen).GetField("m_NoAdsHolder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(title.GetComponent<cTitleScreen>(), noAds.gameObject);
		Transform tapToPlay = Page(ui, cPage.ePage.GENERIC_TITLE_SCREEN);
		Localized(tapToPlay, "TapToPlayText", "UI/TitleScreen/TAP TO PLAY");
		cTapToPlay tap = tapToPlay.gameObject.AddComponent<cTapToPlay>();
		tap.m_Pages = new[] { cPage.ePage.U_I_BACKGROUND_SCREEN, cPage.ePage.GENERIC_TITLE_SCREEN, cPage.ePage.TITLE_SCREEN, cPage.ePage.CHALLENGE_SCREEN };
		tap.m_fInputDelayTime = 0.5f;
		Page(ui, cPage.ePage.CHALLENGE_SCREEN, typeof(cChallengeScreen));

		Transform hud = Page(ui, cPage.ePage.HUD_SCREEN, typeof(cHUDScreen));
		Button(hud, "PauseButton", "II", cButton.eButton.PAUSE).anchoredPosition = new Vector2(-420.0f, 840.0f);
		Transform ftue = Page(ui, cPage.ePage.F_T_U_E_SCREEN, typeof(cFTUEScreen));
		Button(ftue, "PauseButton", "II", cButton.eButton.PAUSE).anchoredPosition = new Vector2(-420.0f, 840.0f);
		cFTUEScreen ftueScreen = ftue.GetComponent<cFTUEScreen>();
		ftueScreen.m_FTUEStateObjects = new List<cFTUEScreen.sFTUEStateObjects>();
		string[][] ftueTerms = { new[] { "UI/FTUE/SwipeToRotate" }, new[] { "UI/FTUE/DragAndHold", "UI/FTUE/ReleaseToDrop" }, new[] { "UI/FTUE/StackTheItems" } };
		for (int i = 0; i < ftueTerms.Length; i++)
		{
			// States are found by adding i to SWIPE_TO_ROTATE, so the three groups map to that
			// state and the next two enum values, in declaration order.
			cFTUEScreen.sFTUEStateObjects step = new cFTUEScreen.sFTUEStateObjects { m_FTUEState = cCatStacker.eFTUEStates.SWIPE_TO_ROTATE + i, m_StateObjects = new List<GameObject>() };
			foreach (string sTerm in ftueTerms[i])
			{
				// The object name comes from the term's last path segment: "UI/FTUE/DragAndHold"
				// gives "DragAndHoldText". Each text starts hidden.
				TextMeshProUGUI text = Localized(ftue, sTerm.Substring(sTerm.LastIndexOf('/') + 1) + "Text", sTerm);
				text.gameObject.SetActive(false);
				step.m_StateObjects.Add(text.gameObject);
			}
			ftueScreen.m_FTUEStateObjects.Add(step);
		}
		Page(ui, cPage.ePage.STACK_SCORING_SCREEN, typeof(cStackScoringScreen));
		Transform pause = Page(ui, cPage.ePage.PAUSE_SCREEN);
		Label(pause, "PausedText", "PAUSED");
		Button(pause, "ResumeButton", "RESUME", cButton.eButton.RESUME);
		Button(pause, "QuitButton", "QUIT", cButton.eButton.QUIT);

		Transform privacy = Page(ui, cPage.ePage.PRIVACY_SCREEN, typeof(cPrivacyScreen));
		Localized(privacy, "PrivacyTitle", "UI/Privacy/Title");
		Localized(privacy, "PrivacyBody", "UI/Privacy/BodyText");
		Button(privacy, "AcceptButton", "UI/Privacy/PolicyAgree", cButton.eButton.PRIVACY_ACCEPT).anchoredPosition = new Vector2(0.0f, -600.0f);

		BuildResults(ui, title);
		BuildAds(ui);
		BuildStore(ui, title);
		BuildChallenges(ui);
		BuildRemoteUI(ui);
		BuildSettings(ui, title);
		BuildSocial(ui, title);
		BuildDevice();

		// This runs after every Build helper. Page names each object after its ePage value, so
		// pages those helpers made are found here and not duplicated. Every other value except
		// INVALID gets a bare, inactive page.
		foreach (cPage.ePage page in Enum.GetValues(typeof(cPage.ePage)))
		{
			if (page != cPage.ePage.INVALID && ui.transform.Find(page.ToString()) == null)
			{
				Page(ui, page);
			}
		}

		// Passing true includes the inactive pages. The array is taken before wiring, so
		// components that Wire adds as children are wired by Reference's own call instead.
		foreach (MonoBehaviour behaviour in ui.GetComponentsInChildren<MonoBehaviour>(true))
		{
			Wire(behaviour, 2);
		}
	}

	// ---- scene-building helpers

	private static T Share<T>(T component) where T : Component
	{
		// The key is the runtime type, so sharing a second component of the same type replaces the
		// first.
		m_Shared[component.GetType()] = component;
		return component;
	}

	private static T Get<T>() where T : Component
	{
		// Throws KeyNotFoundException unless a component of exactly T was shared; a base-class T
		// is not matched.
		return (T)m_Shared[typeof(T)];
	}

	private static string Load(string sName)
	{
		// If the resource is missing, Resources.Load returns null and reading text throws.
		return Resources.Load<TextAsset>(sName).text;
	}

	// The cat theme assets: each entry is one asset's serialised fields; OnValidate sets its ID and hash as the editor did
	private static List<cCatTheme> LoadCatThemes()
	{
		List<cCatTheme> themes = new List<cCatTheme>();
		// The JSON must be an object with an m_Themes array, and each element holds one theme's
		// fields.
		foreach (Newtonsoft.Json.Linq.JToken entry in Newtonsoft.Json.Linq.JObject.Parse(Load("CatThemes"))["m_Themes"])
		{
			cCatTheme theme = ScriptableObject.CreateInstance<cCatTheme>();
			JsonUtility.FromJsonOverwrite(entry.ToString(), theme);
			// The name is set after the overwrite, so it takes the ID read from the JSON.
			theme.name = theme.m_sID;
			theme.OnValidate();
			themes.Add(theme);
		}
		return themes;
	}

	// The background palettes, in the order the rounds go through them
	private static cBackgroundData[] Backgrounds()
	{
		List<cBackgroundData> backgrounds = new List<cBackgroundData>();
		foreach (Newtonsoft.Json.Linq.JToken entry in Newtonsoft.Json.Linq.JArray.Parse(Load("Background")))
		{
			cBackgroundData data = ScriptableObject.CreateInstance<cBackgroundData>();
			// The name comes from the list position before the overwrite: the first entry is
			// Background_01, the second Background_02.
			data.name = "Background_0" + (backgrounds.Count + 1);
			JsonUtility.FromJsonOverwrite(entry.ToString(), data);
			backgrounds.Add(data);
		}
		return backgrounds.ToArray();
	}

	// A stackable prefab: the body (collider, sprite, shape theme) under a rigidbody, with the spawn and land effects
	private static cStackable StackablePrefab(GameEnums.eStackableType eType, Vector2 size)
	{
		GameObject go = new GameObject(eType.ToString());
		// The rigidbody is on the root, while the collider and sprite sit on the Body child, which
		// also serves as the rendering holder.
		go.AddComponent<Rigidbody2D>();
		GameObject body = new GameObject("Body");
		body.transform.SetParent(go.transform, false);
		BoxCollider2D collider = body.AddComponent<BoxCollider2D>();
		collider.size = size;
		collider.sharedMaterial = m_Configuration.m_ShapePhysicsMaterial;
		body.AddComponent<SpriteRenderer>().size = size;
		cStackable stackable = go.AddComponent<cStackable>();
		stackable.m_StackableType = eType;
		stackable.m_RenderingObjectHolder = body;
		stackable.m_ShapeTheme = body.AddComponent<cShapeTheme>();
		stackable.m_SpawnEffectType = GameEnums.eEffectType.SPAWN_01;
		stackable.m_LandEffectType = GameEnums.eEffectType.LAND_01;
		Engine.MakePrefab(go);
		return stackable;
	}

	private static cStackablePreview PreviewPrefab(GameEnums.eStackableType eType)
	{
		// For example, SHAPE_01 produces "SHAPE_01 Preview".
		GameObject go = new GameObject(eType + " Preview");
		cStackablePreview preview = go.AddComponent<cStackablePreview>();
		preview.m_StackableType = eType;
		preview.m_ShapeTheme = go.AddComponent<cShapeTheme>();
		go.AddComponent<SpriteRenderer>();
		Engine.MakePrefab(go);
		return preview;
	}

	private static cEffect EffectPrefab(GameEnums.eEffectType eType)
	{
		GameObject go = new GameObject(eType.ToString());
		go.AddComponent<cEffect>().m_Type = eType;
		new GameObject("Particles").transform.SetParent(go.transform, false);
		go.transform.Find("Particles").gameObject.AddComponent<ParticleSystem>();
		Engine.MakePrefab(go);
		return go.GetComponent<cEffect>();
	}

	private static GameObject Ui(string sName, Transform parent)
	{
		GameObject go = new GameObject(sName, typeof(RectTransform));
		// Passing false keeps the new object's local position, rotation and scale instead of its
		// world values.
		go.transform.SetParent(parent, false);
		return go;
	}

	private static GameObject Canvas(string sName, Camera camera)
	{
		GameObject go = new GameObject(sName, typeof(RectTransform));
		Canvas canvas = go.AddComponent<Canvas>();
		// A camera gives ScreenSpaceCamera; null gives ScreenSpaceOverlay.
		canvas.renderMode = camera != null ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;
		canvas.worldCamera = camera;
		CanvasScaler scaler = go.AddComponent<CanvasScaler>();
		// The layout is scaled from a 1080 by 1920 portrait reference.
		scaler.referenceResolution = new Vector2(1080.0f, 1920.0f);
		RectTransform rect = go.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(Screen.width, Screen.height);
		return go;
	}

	private static Transform Page(GameObject ui, cPage.ePage ePage, params Type[] screens)
	{
		GameObject go = Ui(ePage.ToString(), ui.transform);
		RectTransform rect = go.GetComponent<RectTransform>();
		// Anchors from zero to one stretch the page over its whole parent.
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		go.AddComponent<cPage>().m_Page = ePage;
		foreach (Type screen in screens)
		{
			go.AddComponent(screen);
		}
		// Every page is built inactive.
		go.SetActive(false);
		return go.transform;
	}

	private static TextMeshProUGUI Label(Transform parent, string sName, string sText)
	{
		TextMeshProUGUI text = Ui(sName, parent).AddComponent<TextMeshProUGUI>();
		text.text = sText;
		return text;
	}

	private static TextMeshProUGUI Localized(Transform parent, string sName, string sTerm)
	{
		TextMeshProUGUI text = Label(parent, sName, string.Empty);
		text.gameObject.AddComponent<I2.Loc.Localize>().mTerm = sTerm;
		return text;
	}

	private static RectTransform Button(Transform parent, string sName, string sLabel, cButton.eButton eButton)
	{
		GameObject go = Ui(sName, parent);
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(200.0f, 120.0f);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		go.AddComponent<cButton>().m_Button = eButton;
		// A slash marks a localisation term: "UI/Privacy/PolicyAgree" gets a Localize component,
		// while "RESUME" or "II" is shown as plain text.
		if (sLabel.Contains("/"))
		{
			Localized(go.transform, sName + "Text", sLabel);
		}
		else
		{
			Label(go.transform, sName + "Text", sLabel);
		}
		return go.GetComponent<RectTransform>();
	}

	// A button of the scene's own, with no cButton job: a press calls the listener the scene joins to it
	private static RectTransform Button(Transform parent, string sName, string sLabel, UnityEngine.Events.UnityAction onClick)
	{
		RectTransform button = Button(parent, sName, sLabel, cButton.eButton.NONE);
		// The button's action comes only from this listener, since the cButton job is NONE.
		button.GetComponent<Button>().onClick.AddListener(onClick);
		return button;
	}

	// As Unity's serialiser leaves a component's serialised fields: strings, arrays, lists, curves and
	// [Serializable] classes are never null. Object references the scene leaves empty are filled with
	// the shared manager of that type, or a child object named after the field (what the prefab holds).
	public static void Wire(object target, int nDepth)
	{
		Component owner = target as Component;
		// Walks the fields declared on the type and each base type, stopping at the first base
		// outside the game's assembly, so Unity's own classes are skipped.
		for (Type type = target.GetType(); type != null && type.Assembly == typeof(cGameManager).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Value-type fields box to a non-null value, so ints, bools, enums and structs are
				// always skipped. Read-only fields, NonSerialized fields and non-public fields
				// without SerializeField are skipped too.
				if (field.IsNotSerialized || field.IsInitOnly || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					|| field.GetValue(target) != null)
				{
					continue;
				}
				// nDepth limits nesting. Objects created for a field are wired one level
				// shallower, so depth 2 fills two levels down.
				object value = Default(field, owner, nDepth);
				if (value != null)
				{
					field.SetValue(target, value);
				}
			}
		}
	}

	private static object Default(FieldInfo field, Component owner, int nDepth)
	{
		Type type = field.FieldType;
		if (type == typeof(string))
		{
			return string.Empty;
		}
		if (type.IsArray)
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			return Activator.CreateInstance(type);
		}
		if (type == typeof(AnimationCurve))
		{
			return new AnimationCurve();
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			// Object references are filled only for fields visible in the Inspector, owned by a
			// component, and with depth remaining. Fields inside plain serialisable classes have
			// no owner, so their references stay null.
			return field.GetCustomAttribute<HideInInspector>() == null && owner != null && nDepth > 0 ? Reference(field, type, owner, nDepth) : null;
		}
		// Dictionaries are excluded. A new instance is wired one level shallower.
		if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null
			&& !typeof(IDictionary).IsAssignableFrom(type) && nDepth > 0)
		{
			object value = Activator.CreateInstance(type);
			Wire(value, nDepth - 1);
			return value;
		}
		return null;
	}

	private static UnityEngine.Object Reference(FieldInfo field, Type type, Component owner, int nDepth)
	{
		foreach (KeyValuePair<Type, Component> shared in m_Shared)
		{
			// The first assignable shared type in the table's order wins. Bare Component and
			// MonoBehaviour are excluded so such fields are not matched to an arbitrary manager.
			if (type.IsAssignableFrom(shared.Key) && type != typeof(Component) && type != typeof(MonoBehaviour))
			{
				return shared.Value;
			}
		}
		if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
		{
			// Each field gets its own new instance.
			return ScriptableObject.CreateInstance(type);
		}
		if (type == typeof(TextAsset))
		{
			return null;
		}
		if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
		{
			try
			{
				// Other non-component objects are built through any parameterless constructor,
				// including non-public ones. Types that cannot be built this way are left null.
				return (UnityEngine.Object)Activator.CreateInstance(type, true);
			}
			catch (Exception)
			{
				return null;
			}
		}

		// For example, m_ProgressSlider gives a child named "ProgressSlider".
		string sName = field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name;
		// An owner with a RectTransform gets a UI child so it lays out on the canvas.
		GameObject child = owner.GetComponent<RectTransform>() != null ? Ui(sName, owner.transform) : new GameObject(sName);
		child.transform.SetParent(owner.transform, false);
		if (type == typeof(GameObject))
		{
			return child;
		}
		if (type == typeof(Transform) || type == typeof(RectTransform))
		{
			return child.transform;
		}
		// Abstract base types are mapped to a concrete type that can be added, such as Collider2D
		// to BoxCollider2D.
		Type concrete = type == typeof(Collider2D) ? typeof(BoxCollider2D)
			: type == typeof(Renderer) ? typeof(SpriteRenderer)
			: type == typeof(Graphic) || type == typeof(MaskableGraphic) ? typeof(Image)
			: type == typeof(TMP_Text) ? typeof(TextMeshProUGUI)
			: type;
		if (concrete.IsAbstract)
		{
			// Any other abstract type returns null, and the child object is left without a
			// component.
			return null;
		}
		Component component = child.AddComponent(concrete);
		if (component is MonoBehaviour)
		{
			// The new behaviour's own fields are wired one level shallower, so recursion stops
			// when the depth runs out.
			Wire(component, nDepth - 1);
		}
		return component;
	}
}
