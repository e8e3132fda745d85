using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Opens and closes the menu panels (the children of /UIController, named by their CallMenu
/// name), the shared pop-up and the marquee.
/// </summary>
public class UIController : MonoBehaviour
{
	static UIController instance;

	public UIPopUpMenu popUpMenu;
	public SpriteText marqueeLabel;
	public Camera scrollViewCamera;
	public GameObject closeButton;

	// open panels, the top one last, and the id each was called with
	List<GameObject> openMenus = new List<GameObject>();
	List<int> openIds = new List<int>();

	public static UIController Instance {
		get {
			if( instance == null ) {
				instance = (UIController)FindObjectOfType( typeof( UIController ) );
			}
			return instance;
		}
	}

	// the id given to the last CallMenu (a floor, a parts type or a battle result)
	public int CurrentID { get; private set; }
	public string AvatarId { get; set; }

	public Camera UIScrollViewCamera {
		get { return scrollViewCamera; }
	}

	public GameObject CloseButtonObject {
		get { return closeButton; }
	}

	// the menu panels (children named ...Panel) start hidden
	void Awake()
	{
		instance = this;
		foreach( Transform child in transform ) {
			if( child.name.EndsWith( "Panel" ) ) {
				child.gameObject.active = false;
			}
		}
		ShowCloseButton( false );
	}

	// runs a method of any visibility by name on target or its base classes, also on an inactive
	// object (a pop-up's listener on a closed panel), which SendMessage does not reach
	public static void CallHidden(object target, string method)
	{
		for( System.Type type = target.GetType(); type != null; type = type.BaseType ) {
			MethodInfo info = type.GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null );
			if( info != null ) {
				info.Invoke( target, null );
				return;
			}
		}
	}

	public void SetMarquee(string text)
	{
		if( marqueeLabel != null ) {
			marqueeLabel.Text = text;
		}
	}

	public bool IsOpenMenu()
	{
		return openMenus.Count > 0;
	}

	// isStack: the open menu waits under the new one (CloseMenu returns to it); otherwise it ends
	public void CallMenu(string panelName, int id = 0, bool isStack = true, bool isAnimation = false, bool isCloseButton = true)
	{
		Transform found = transform.Find( panelName );
		if( found == null ) {
			Debug.LogWarning( "Menu panel not found: " + panelName );
			return;
		}
		GameObject panel = found.gameObject;
		if( openMenus.Count > 0 ) {
			if( isStack ) {
				GameObject top = openMenus[openMenus.Count - 1];
				UISubController topCtrl = top.GetComponent<UISubController>();
				if( topCtrl != null ) {
					topCtrl.Disable();
				}
				top.active = false;
			}
			else {
				EndMenu();
			}
		}
		int index = openMenus.IndexOf( panel );
		if( index >= 0 ) {
			openMenus.RemoveAt( index );
			openIds.RemoveAt( index );
		}
		openMenus.Add( panel );
		openIds.Add( id );
		ShowCloseButton( isCloseButton );
		Debug.Log( "Menu: " + panelName + " " + id );
		Open( panel, id );
	}

	// shows the panel and runs its controller's SetupLabels, Init, Enable, CheckTutorial
	void Open(GameObject panel, int id)
	{
		CurrentID = id;
		panel.active = true;
		UISubController ctrl = panel.GetComponent<UISubController>();
		if( ctrl != null ) {
			// a panel opened for the first time has not run its Start (which finds the pop-up)
			FieldInfo popupField = typeof( UISubController ).GetField( "popup", BindingFlags.Instance | BindingFlags.NonPublic );
			if( popupField.GetValue( ctrl ) == null ) {
				popupField.SetValue( ctrl, popUpMenu );
			}
			ctrl.SendMessage( "SetupLabels" );
			ctrl.Init();
			ctrl.Enable();
			ctrl.SendMessage( "CheckTutorial" );
		}
	}

	// closes the top menu and returns to the one under it
	public void CloseMenu()
	{
		if( openMenus.Count == 0 ) {
			return;
		}
		GameObject top = openMenus[openMenus.Count - 1];
		openMenus.RemoveAt( openMenus.Count - 1 );
		openIds.RemoveAt( openIds.Count - 1 );
		UISubController ctrl = top.GetComponent<UISubController>();
		if( ctrl != null ) {
			ctrl.Close();
			ctrl.Disable();
		}
		top.active = false;
		// the menu under it opens again with its own id
		if( openMenus.Count > 0 ) {
			GameObject back = openMenus[openMenus.Count - 1];
			UISubController backCtrl = back.GetComponent<UISubController>();
			if( backCtrl != null ) {
				backCtrl.Reset();
			}
			Open( back, openIds[openIds.Count - 1] );
		}
		else {
			ShowCloseButton( false );
		}
	}

	// ends every open menu
	public void EndMenu(int id = -1)
	{
		for( int i = openMenus.Count - 1; i >= 0; i-- ) {
			GameObject menu = openMenus[i];
			UISubController ctrl = menu.GetComponent<UISubController>();
			if( ctrl != null ) {
				ctrl.End();
				ctrl.Disable();
			}
			menu.active = false;
		}
		openMenus.Clear();
		openIds.Clear();
		ShowCloseButton( false );
	}

	// the close button's callback
	void TapCloseButton()
	{
		CloseMenu();
	}

	void ShowCloseButton(bool show)
	{
		if( closeButton != null ) {
			closeButton.active = show;
		}
	}

	// shows the shared pop-up; no becomes its No
	public UIPopUpMenu CallPopUp(string title, string message, string icon, MonoBehaviour listener, bool isNegative, int no = 0, bool isCheckMark = false)
	{
		popUpMenu.Setup( title, message, icon, listener, isNegative );
		popUpMenu.No = no;
		popUpMenu.Hide( false );
		return popUpMenu;
	}

	public static UIPopUpMenu InsufficientJewel(int no, MonoBehaviour listener)
	{
		return Insufficient( "InsufficientJewel", no, listener );
	}

	public static UIPopUpMenu InsufficientCoin(int no, MonoBehaviour listener)
	{
		return Insufficient( "InsufficientCoin", no, listener );
	}

	static UIPopUpMenu Insufficient(string key, int no, MonoBehaviour listener)
	{
		PopUpData data = PopUpLibrary.GetData( key );
		return Instance.CallPopUp( LanguageLibrary.GetText( data.Title ), LanguageLibrary.GetText( data.Text ), data.Icon, listener, true, no );
	}

	// picks up the floor: the next floor tapped takes its place (for FloorManager.MoveFloorJewel jewels)
	public static void GenerateMoveFloor(int dispFloor)
	{
		FloorManager.Instance.BeginMoveFloor( dispFloor );
		Instance.SetMarquee( LanguageLibrary.GetText( "MoveFloorTitle" ) );
	}
}
