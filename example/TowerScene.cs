/*
 * Registers a builder for level 4 with Host; when it runs, it creates the whole tower scene in
 * code. Build first makes the root objects: the library manager, the main camera, the tutorial
 * window, and the UI controller with its pop-up and loading indicator. It then calls the area
 * builders, which find "Main Camera" and "/UIController" by name. FloorScene must come before
 * ResidentScene, which fills the flat panel that FloorScene creates.
 */
using UnityEngine;

// Level 4, the tower: the start class, the libraries, the camera, the tutorial window,
// /UIController with its pop-up, then the other areas' scene parts.
public static class TowerScene
{
	public const int Level = 4;

	public static void Register()
	{
		// Passes Build itself, so nothing is built at registration.
		Host.RegisterLevel( Level, Build );
	}

	public static void Build()
	{
		GameObject root = SceneKit.Child( null, "CrazyTower" );
		root.AddComponent<CrazyTower>();

		GameObject lib = SceneKit.Child( null, "LibraryManager" );
		lib.AddComponent<LibraryManager>();
		lib.AddComponent<ShopLibrary>();
		lib.AddComponent<RivalTowerLibrary>();
		lib.AddComponent<VIPLibrary>();
		lib.AddComponent<TutorialLibrary>();
		lib.AddComponent<SNSFeedLibrary>();

		// An orthographic size is half the view's height, so 2.4 shows 4.8 world units vertically.
		SceneKit.Add<Camera>( null, "Main Camera" ).orthographicSize = 2.4f;

		GameObject tutorial = SceneKit.Child( null, "TutorialManager" );
		TutorialManager tm = tutorial.AddComponent<TutorialManager>();
		tm.window = SceneKit.Child( tutorial, "Window" );
		tm.titleLabel = SceneKit.Label( tm.window, "Title" );
		tm.messageLabel = SceneKit.Label( tm.window, "Message" );
		SceneKit.Button( tm.window, "CloseButton", tm, "CloseWindow", "OK" );

		GameObject ui = SceneKit.Child( null, "UIController" );
		UIController uic = ui.AddComponent<UIController>();
		uic.marqueeLabel = SceneKit.Label( ui, "Marquee" );
		Camera listCamera = SceneKit.Add<Camera>( ui, "ScrollViewCamera" );
		// The scroll-view camera starts disabled and is kept on uic.
		listCamera.enabled = false;
		uic.scrollViewCamera = listCamera;
		// uic keeps the close button's GameObject, not the button component.
		uic.closeButton = SceneKit.Button( ui, "CloseButton", uic, "TapCloseButton", "X" ).gameObject;

		GameObject popObject = SceneKit.Child( ui, "PopUpMenu" );
		UIPopUpMenu pop = popObject.AddComponent<UIPopUpMenu>();
		pop.baseObject = SceneKit.Child( popObject, "Base" );
		pop.titleLabel = SceneKit.Label( pop.baseObject, "Title" );
		pop.messageLabel = SceneKit.Label( pop.baseObject, "Message" );
		pop.iconSprite = SceneKit.Sprite( pop.baseObject, "Icon" );
		pop.xButton = SceneKit.Button( pop.baseObject, "XButton", pop, "TapCloseButton" );
		// The slash in the name puts both buttons under a "Button" child of the base object.
		pop.nextButton = SceneKit.Button( pop.baseObject, "Button/NextButton", pop, "TapNextButton", "OK" );
		pop.backButton = SceneKit.Button( pop.baseObject, "Button/BackButton", pop, "TapBackButton", "Cancel" );
		uic.popUpMenu = pop;

		GameObject loading = SceneKit.Child( ui, "LoadingIndicator" );
		loading.AddComponent<UILoadingIndicator>().label = SceneKit.Label( loading, "Label", "Loading..." );

		FloorScene.Build( root );
		ResidentScene.Build( root );
		EntranceScene.Build( root );
		BattleScene.Build( root );
		FriendScene.Build( root );
	}
}
