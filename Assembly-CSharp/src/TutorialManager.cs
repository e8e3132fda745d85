using UnityEngine;
using System.Reflection;
using GameTables;

/// <summary>
/// Tutorial helps. Finished steps are saved as TutorialEntity flags (_NN = the step with mID NN).
/// A started step is the current help: its letter (the step's pop-up text) shows in the window
/// until closed, and the help stays current until EndTutorial or Finish.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	static TutorialManager instance;
	static TutorialEntity entity;

	public GameObject window;
	public SpriteText titleLabel;
	public SpriteText messageLabel;

	TutorialData current;

	public static TutorialManager Instance {
		get {
			if( instance == null ) {
				instance = (TutorialManager)FindObjectOfType( typeof( TutorialManager ) );
			}
			return instance;
		}
	}

	// the object the current help points at (may be null)
	public GameObject MarkObject { get; private set; }

	// true while no letter is shown
	public bool IsHiddenWindow {
		get { return window == null || !window.active; }
	}

	void Awake()
	{
		instance = this;
		HideWindow();
	}

	// reads the saved flags (a new game has none)
	public static void Load()
	{
		entity = CrazyTowerDatabaseHelper.Instance.SelectTutorial();
		if( entity == null ) {
			entity = new TutorialEntity();
		}
	}

	static FieldInfo Flag(string tutorialId)
	{
		TutorialData data = TutorialLibrary.GetData( tutorialId );
		if( data == null ) {
			Debug.LogWarning( "Tutorial not found: " + tutorialId );
			return null;
		}
		return typeof( TutorialEntity ).GetField( string.Format( "_{0:D2}", data.Id ) );
	}

	// an empty id counts as finished
	public static bool IsFinish(string tutorialId)
	{
		if( string.IsNullOrEmpty( tutorialId ) ) {
			return true;
		}
		if( entity == null ) {
			Load();
		}
		FieldInfo flag = Flag( tutorialId );
		return flag != null && (bool)flag.GetValue( entity );
	}

	// marks the step done and saves it; the current help of that id ends
	public static void Finish(string tutorialId)
	{
		if( string.IsNullOrEmpty( tutorialId ) ) {
			return;
		}
		if( entity == null ) {
			Load();
		}
		FieldInfo flag = Flag( tutorialId );
		if( flag == null ) {
			return;
		}
		flag.SetValue( entity, true );
		CrazyTowerDatabaseHelper.Instance.UpdateTutorial( entity );
		if( Instance != null && Instance.IsCurrentHelp( tutorialId ) ) {
			Instance.current = null;
			Instance.MarkObject = null;
			Instance.HideWindow();
		}
	}

	// the staff and first resident steps that open the business (events, SNS, moving, deleting)
	public static bool IsFinishBusinessTutorial()
	{
		return IsFinish( "t_Slotresident" ) && IsFinish( "t_Staff1" ) &&
			IsFinish( "t_Staff2" ) && IsFinish( "t_Staff3" );
	}

	// shows the step's letter and makes it the current help; finished steps are not shown again,
	// and one help is current at a time (the others wait until it ends)
	public void StartTutorial(string tutorialId, GameObject markObject = null)
	{
		if( string.IsNullOrEmpty( tutorialId ) || IsFinish( tutorialId ) ) {
			return;
		}
		if( current != null && current.DataKey != tutorialId ) {
			return;
		}
		TutorialData data = TutorialLibrary.GetData( tutorialId );
		if( data == null ) {
			return;
		}
		current = data;
		// Open 1: the help points at the entrance slot, which starts playing
		if( data.Open == 1 && markObject == null ) {
			EntranceController entrance = (EntranceController)FindObjectOfType( typeof( EntranceController ) );
			if( entrance != null ) {
				markObject = entrance.StartTutorial();
			}
		}
		MarkObject = markObject;
		string title = string.Empty;
		string message = string.Empty;
		PopUpData popUp = PopUpLibrary.GetData( data.PopUpKey );
		if( popUp != null ) {
			title = LanguageLibrary.GetText( popUp.Title );
			message = LanguageLibrary.GetText( popUp.Text );
		}
		if( titleLabel != null ) {
			titleLabel.Text = title;
		}
		if( messageLabel != null ) {
			messageLabel.Text = message;
		}
		if( window != null ) {
			window.active = true;
		}
		Debug.Log( "Tutorial " + tutorialId + ": " + message );
	}

	public bool IsCurrentHelp(string tutorialId)
	{
		return current != null && current.DataKey == tutorialId;
	}

	// finishes the current help and hides it; the step's Next starts
	public void EndTutorial()
	{
		TutorialData ended = current;
		if( ended != null ) {
			Finish( ended.DataKey );
		}
		current = null;
		MarkObject = null;
		HideWindow();
		if( ended != null && !string.IsNullOrEmpty( ended.Next ) ) {
			StartTutorial( ended.Next );
		}
	}

	// the letter's close button: a letter-only step (Once 1) ends, other helps stay current
	public void CloseWindow()
	{
		HideWindow();
		if( current != null && current.Once == 1 ) {
			EndTutorial();
		}
	}

	void HideWindow()
	{
		if( window != null ) {
			window.active = false;
		}
	}
}
