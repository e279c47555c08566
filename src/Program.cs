/*
 * Builds the program's object tree in code, then hands control to ConsoleHost, which reads
 * commands from standard input and writes to standard output. Start applies an optional server
 * setting from the environment. It then builds an inactive Managers object and an inactive UI root
 * holding the minimap, a camera and one child for each screens entry. Every child object goes
 * through Child, and every component through Place or SceneStandIn.Fill. Both roots are activated
 * only at the end, managers first, so no component wakes before the whole tree exists.
 */
using System;
using UnityEngine;

/// <summary>
/// The start. Unity would load the scene that holds the program's objects; here they are created as
/// the scene would hold them: the UI root with one GameObject per screen and overlay, named as the code
/// names them, and the managers. Then the engine's host runs frames and reads commands until
/// Application.Quit or the end of the input.
/// </summary>
public static partial class Program
{
	public const string UIRootName = "UI Root (2D)";
	public const string TermsVersion = "1.0";

	/// <summary>
	/// Each pair is a child's name and the component type added to it, and children are created in
	/// this order. Message-box types also get the modalParts children. Create_New_Event_Modal and
	/// Create_New_Action_Modal both get a GameItemCreateNewOverlay.
	/// </summary>
	static readonly Tuple<string, Type>[] screens =
	{
		Tuple.Create("Title_Screen", typeof(CTitleScreen)),
		Tuple.Create("Meta_Data_Panel", typeof(CScenarioScreen)),
		Tuple.Create("Disease_Panel", typeof(CDiseaseScreen)),
		Tuple.Create("Transmissions_Panel", typeof(CTransmissionScreen)),
		Tuple.Create("Symptoms_Panel", typeof(CSymptomsScreen)),
		Tuple.Create("Abilities_Panel", typeof(CAbilitiesScreen)),
		Tuple.Create("Country_Data_Panel", typeof(CWorldScreen)),
		Tuple.Create("Air_Routes_Panel", typeof(CAirRoutesScreen)),
		Tuple.Create("Sea_Routes_Panel", typeof(CSeaRoutesScreen)),
		Tuple.Create("Event_Standard", typeof(CEventScreen)),
		Tuple.Create("Gov_Actions_Standard", typeof(CGovActionsBase)),
		Tuple.Create("Gov_Actions_Necroa", typeof(CGovActionsNecroa)),
		Tuple.Create("Gov_Actions_Neurax", typeof(CGovActionsNeurax)),
		Tuple.Create("Gov_Actions_Simian", typeof(CGovActionsSimian)),
		Tuple.Create("Gov_Actions_Vampire", typeof(CGovActionsVampire)),
		Tuple.Create("Translations_Panel", typeof(CTranslationScreen)),
		Tuple.Create("Taskbar", typeof(CTaskbar)),
		Tuple.Create("Sidebar", typeof(CSideBar)),
		Tuple.Create("New_Overlay", typeof(CNewScenarioOverlay)),
		Tuple.Create("Editor_Overlay", typeof(CEditorOverlay)),
		Tuple.Create("Load_Overlay", typeof(LoadScenarioScreen)),
		Tuple.Create("Save_Overlay", typeof(SaveScenarioScreen)),
		Tuple.Create("Publish_Overlay", typeof(PublishScenarioScreen)),
		Tuple.Create("Import_Overlay", typeof(ImportScenarioScreen)),
		Tuple.Create("Disease_Select_Overlay", typeof(CDiseaseSelectOverlay)),
		Tuple.Create("Select_Default_Events_Overlay", typeof(EventDefaultsOverlay)),
		Tuple.Create("Import_Actions_Overlay", typeof(CImportActionOverlay)),
		Tuple.Create("Options_Overlay", typeof(COptionsScreen)),
		Tuple.Create("Terms_Overlay", typeof(CTermsScreen)),
		Tuple.Create("Help_Overlay", typeof(CHelpScreen)),
		Tuple.Create("Contact_Overlay", typeof(CContactUsScreen)),
		Tuple.Create("Privacy_Overlay", typeof(CPrivacyOverlay)),
		Tuple.Create("Condition_Editor_Overlay", typeof(ConditionEditorOverlay)),
		Tuple.Create("Expression_Editor_Overlay", typeof(ExpressionEditorOverlay)),
		Tuple.Create("Variable_Select_Overlay", typeof(VariableSelectOverlay)),
		Tuple.Create("Event_Trigger_Overlay", typeof(CEventTriggerOverlay)),
		Tuple.Create("Tech_Trigger_Overlay", typeof(CTechTriggerOverlay)),
		Tuple.Create("Outcome_Expression_Editor_Overlay", typeof(OutcomeExpressionEditorOverlay)),
		Tuple.Create("News_Overlay", typeof(CNewsOverlay)),
		Tuple.Create("Steam_Error_Modal", typeof(CSteamErrorOverlay)),
		Tuple.Create("Blocker_Modal", typeof(BlockerModal)),
		Tuple.Create("Confirmation_Modal", typeof(ConfirmationModal)),
		Tuple.Create("Error_Modal", typeof(ErrorModal)),
		Tuple.Create("Message_Modal", typeof(MessageModal)),
		Tuple.Create("Status_Modal", typeof(StatusModal)),
		Tuple.Create("Comment_Modal", typeof(CommentModal)),
		Tuple.Create("Rejection_Modal", typeof(RejectionModal)),
		Tuple.Create("Append_Overwrite_Modal", typeof(AppendOverwriteModal)),
		Tuple.Create("Loading_Modal_Overlay", typeof(LoadingModalOverlay)),
		Tuple.Create("Edit_Name_Modal", typeof(GameItemRenameOverlay)),
		Tuple.Create("Create_New_Event_Modal", typeof(GameItemCreateNewOverlay)),
		Tuple.Create("Create_New_Action_Modal", typeof(GameItemCreateNewOverlay)),
	};

	// The parts of a message box that its code finds by name.
	static readonly Tuple<string, Type>[] modalParts =
	{
		Tuple.Create("Text_Header", typeof(UILabel)),
		Tuple.Create("Text_Content", typeof(UILabel)),
		Tuple.Create("Button_Action_A", typeof(UIButton)),
		Tuple.Create("Button_Action_B", typeof(UIButton)),
	};

	public static void Main(string[] args)
	{
		// The tree must be complete before ConsoleHost runs its first frame or reads its first
		// command.
		Start();
		ConsoleHost.Run(Console.In, Console.Out);
	}

	/// <summary>
	/// Creates the scene's objects and wakes them, managers first, as the scene's order would.
	/// </summary>
	public static GameObject Start()
	{
		// An unset or empty setting leaves both addresses as they are. Otherwise the value becomes
		// the scenario server, and the support address is that value with gamesupport.php appended
		// directly, so any separating slash must be part of the value.
		string server = Environment.GetEnvironmentVariable(WebServerStandIn.Setting);
		if (!string.IsNullOrEmpty(server))
		{
			ScenarioCreatorAPI.m_ElvotixScenarioServer = server;
			CContactUsScreen.supportUrl = server + "gamesupport.php";
		}
		GameObject managers = new GameObject("Managers");
		// Kept inactive while components are added, so none wakes before its siblings are in
		// place.
		managers.SetActive(false);
		Place<TabManager>(managers);
		CActionManager actions = Place<CActionManager>(managers);
		// The three lists are appended in step: Back pairs with Escape and Backspace, and Enter
		// with Return and KeypadEnter.
		actions.mAction.AddRange(new[] { "Back", "Enter" });
		actions.mActions1.AddRange(new[] { KeyCode.Escape, KeyCode.Return });
		actions.mActions2.AddRange(new[] { KeyCode.Backspace, KeyCode.KeypadEnter });
		Place<OptionsManager>(managers);
		Place<SteamManager>(managers);
		Place<PNGLoader>(managers);
		Place<Analytics>(managers);

		GameObject root = new GameObject(UIRootName);
		// Also kept inactive until every screen, CUIManager and Main are attached.
		root.SetActive(false);
		// Before the screens, so that it is the minimap CUIManager finds, not a screen's blank one.
		MinimapView minimap = Place<MinimapView>(Child(root, "Minimap"));
		// Screens and overlays become children of this camera object, not of the root itself.
		GameObject camera = Child(root, "Camera");
		camera.AddComponent<Camera>();
		Place<UICamera>(camera);
		foreach (Tuple<string, Type> screen in screens)
		{
			GameObject go = Child(camera, screen.Item1);
			// Message boxes get their named parts as children before their own component is added
			// and filled.
			if (typeof(ModalMessageBox).IsAssignableFrom(screen.Item2))
				foreach (Tuple<string, Type> part in modalParts)
					Child(go, part.Item1).AddComponent(part.Item2);
			SceneStandIn.Fill(go.AddComponent(screen.Item2));
		}
		// Runs once every screen exists, and before CUIManager and Main are added.
		GiveScene(root, camera, minimap);
		Place<CUIManager>(root);
		Place<Main>(root);

		managers.SetActive(true);
		root.SetActive(true);
		// Main discards the returned root; it serves any other caller of Start.
		return root;
	}

	static GameObject Child(GameObject parent, string name)
	{
		// Only objects made here get blank set to true; Managers and the UI root are created
		// directly.
		GameObject go = new GameObject(name) { blank = true };
		go.transform.SetParent(parent.transform);
		return go;
	}

	static T Place<T>(GameObject go) where T : Component
	{
		// Every component added this way is passed to SceneStandIn.Fill at once and then returned,
		// so a caller can set it up further, as Start does with CActionManager's key lists.
		T component = go.AddComponent<T>();
		SceneStandIn.Fill(component);
		return component;
	}
}
