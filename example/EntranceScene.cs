/*
 * Builds the entrance's objects in code and offers a scripted one-finger drag for driving touch
 * input. Build registers two prefabs as resources, then creates the elevator controller with its
 * car, a root EventManager and the camera's input components. Last, it attaches three upgrade
 * panels under the UI root. Build finds "Main Camera" and "/UIController" by name, so both must
 * exist first; TowerScene.Build creates them before calling here. Drag gives Host one touch per
 * frame, from Began through Moved steps to Ended.
 */
using UnityEngine;

// The entrance's parts of the tower: the Slot and AvatarRes/Cat prefabs, /ElevatorController with
// its Elevator, the EventManager, the camera's touch input and the entrance upgrade panels.
public static class EntranceScene
{
	public static void Build( GameObject root )
	{
		Host.RegisterResource( "Slot", SlotPrefab() );
		Host.RegisterResource( "AvatarRes/Cat", CatPrefab() );

		// the elevator runs up the shaft at the entrance's right; floor 0 is at y 0
		GameObject elvObject = new GameObject( "ElevatorController" );
		elvObject.transform.position = new Vector3( 0.9f, 0.0f, 0.0f );
		ElevatorController elvCtrl = elvObject.AddComponent<ElevatorController>();
		// The car is a child of the controller, so it moves with the controller's transform. Its
		// TargetFloor label starts at "1".
		GameObject car = SceneKit.Child( elvObject, "Elevator" );
		car.AddComponent<tk2dSprite>();
		SceneKit.Label( car, "TargetFloor", "1" );
		Elevator elevator = car.AddComponent<Elevator>();
		// seconds per floor and seconds at the floor, by elevator level 1 to 4
		elevator.speed = new float[] { 1.0f, 0.7f, 0.5f, 0.3f };
		// Both arrays hold four entries and are indexed by level minus one. For example, level 3
		// gives 0.5 s per floor and 1.0 s waiting.
		elevator.wait = new float[] { 1.5f, 1.2f, 1.0f, 0.8f };
		elvCtrl.elevator = elevator;

		// The manager is a root object, and only its event sound is set here.
		new GameObject( "EventManager" ).AddComponent<EventManager>().seEvent = SceneKit.Clip( "se_event" );

		// GameObject.Find returns null when no object has this name, and the AddComponent call
		// after it would then throw. The camera must therefore exist before Build runs.
		GameObject camera = GameObject.Find( "Main Camera" );
		camera.AddComponent<InfMobileInputManager>();
		camera.AddComponent<InputManipulation>();

		// The leading slash limits the search to root objects, and TowerScene.Build makes
		// UIController a root object.
		GameObject ui = GameObject.Find( "/UIController" );
		EntranceMenuPanel( ui );
		SlotMenuPanel( ui );
		ElvMenuPanel( ui );
	}

	// a one-finger drag of dy pixels (up is positive) over steps frames, then the release
	public static void Drag( float dy, int steps = 15 )
	{
		// The touch starts at the fixed screen point (160, 240), and only its y value changes.
		Vector2 position = new Vector2( 160f, 240f );
		Host.SetTouches( new Touch { fingerId = 0, position = position, phase = TouchPhase.Began } );
		Host.Frame();
		// The drag is split evenly. With dy 300 and 15 steps, each Moved touch moves 20 pixels and
		// the finger ends at y 540. With steps 0 the loop does not run, so the touch begins and
		// ends at the start point.
		Vector2 delta = new Vector2( 0f, dy / steps );
		for( int i = 0; i < steps; i++ ) {
			position += delta;
			Host.SetTouches( new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = TouchPhase.Moved } );
			Host.Frame();
		}
		// The release keeps the last position, so the whole drag covers dy exactly.
		Host.SetTouches( new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended } );
		Host.Frame();
		// Called with no touches, so no finger stays down after the drag.
		Host.SetTouches();
	}

	// three lines: middle, upper, lower
	static GameObject SlotPrefab()
	{
		GameObject slot = Host.NewPrefab( "Slot" );
		Slot s = slot.AddComponent<Slot>();
		s.lines = new tk2dSprite[] { SceneKit.Sprite( slot, "Line1" ), SceneKit.Sprite( slot, "Line2" ), SceneKit.Sprite( slot, "Line3" ) };
		s.seSpin = SceneKit.Clip( "se_slot_spin" );
		s.seStop = SceneKit.Clip( "se_slot_stop" );
		return slot;
	}

	static GameObject CatPrefab()
	{
		GameObject cat = Host.NewPrefab( "Cat" );
		AvatarController ac = cat.AddComponent<AvatarController>();
		ac.body = SceneKit.Sprite( cat, "Body" );
		ac.body.spriteId = ac.body.GetSpriteIdByName( "cat" );
		ac.walkOffOnStart = true;
		return cat;
	}

	/// <summary>
	/// Builds the one buy entry that all three panels use. The two keys are stored as given and not
	/// looked up here, the jewel icon uses the jewel_ssmall sprite, and the Frame sprite is the
	/// only misc sprite.
	/// </summary>
	static UIEntransMenu BuyMenu( GameObject parent, string name, string itemNameKey, string maxKey )
	{
		GameObject go = SceneKit.Child( parent, name );
		UIEntransMenu m = go.AddComponent<UIEntransMenu>();
		m.buyButton = SceneKit.Button( go, "BuyButton", null, null, "Buy" );
		m.itemNameLabel = SceneKit.Label( go, "ItemName" );
		m.itemNameKey = itemNameKey;
		m.itemIcon = SceneKit.Sprite( go, "ItemIcon" );
		m.priceLabel = SceneKit.Label( go, "Price" );
		m.jewelIcon = SceneKit.Sprite( go, "JewelIcon" );
		m.jewelIcon.spriteId = m.jewelIcon.GetSpriteIdByName( "jewel_ssmall" );
		m.maxLabel = SceneKit.Label( go, "MaxLabel" );
		m.maxKey = maxKey;
		m.miscs = new tk2dSprite[] { SceneKit.Sprite( go, "Frame" ) };
		return m;
	}

	/// <summary>
	/// Creates the named panel under ui and adds the controller to it. The constraint allows only
	/// UISubController types.
	/// </summary>
	static T Panel<T>( GameObject ui, string name ) where T : UISubController
	{
		return SceneKit.Panel( ui, name ).AddComponent<T>();
	}

	static void EntranceMenuPanel( GameObject ui )
	{
		UIEntransMenuController c = Panel<UIEntransMenuController>( ui, "EntranceMenuPanel" );
		// The entrance panel holds both menus. SlotMenuPanel and ElvMenuPanel below each hold one
		// menu with the same name and max keys.
		c.slotMenu = BuyMenu( c.gameObject, "SlotMenu", "SlotUpgradeName", "SlotMaxLabel" );
		c.elvMenu = BuyMenu( c.gameObject, "ElvMenu", "ElvUpgradeName", "ElvMaxLabel" );
		c.seButton = SceneKit.Clip( "se_button" );
		c.seUpgrade = SceneKit.Clip( "se_upgrade" );
	}

	static void SlotMenuPanel( GameObject ui )
	{
		UISlotMenuController c = Panel<UISlotMenuController>( ui, "SlotMenuPanel" );
		c.menu = BuyMenu( c.gameObject, "Menu", "SlotUpgradeName", "SlotMaxLabel" );
		// The panel's only misc object is a label with the fixed text "3 lines".
		c.miscsObject = new GameObject[] { SceneKit.Label( c.gameObject, "LinesNote", "3 lines" ).gameObject };
		c.seButton = SceneKit.Clip( "se_button" );
		c.seUpgrade = SceneKit.Clip( "se_upgrade" );
	}

	static void ElvMenuPanel( GameObject ui )
	{
		UIElvMenuController c = Panel<UIElvMenuController>( ui, "ElvMenuPanel" );
		c.menu = BuyMenu( c.gameObject, "Menu", "ElvUpgradeName", "ElvMaxLabel" );
		c.seButton = SceneKit.Clip( "se_button" );
		c.seUpgrade = SceneKit.Clip( "se_upgrade" );
	}
}
