using UnityEngine;

/// <summary>
/// The shared pop-up (/UIController/PopUpMenu). Its Next, Back and X buttons call the
/// listener's TapPopUpNextButton, TapPopUpBackButton and TapPopUpCloseButton.
/// </summary>
public class UIPopUpMenu : MonoBehaviour
{
	public GameObject baseObject;
	public SpriteText titleLabel;
	public SpriteText messageLabel;
	public tk2dSprite iconSprite;
	public UIButton nextButton;
	public UIButton backButton;
	public UIButton xButton;

	MonoBehaviour listener;
	bool isHidden = true;

	public int No { get; set; }

	public bool IsHidden {
		get { return isHidden; }
	}

	void Awake()
	{
		Hide( true );
	}

	// shows the pop-up; isNegative: a confirmation, which offers Next besides Back and X (a
	// warning or a result offers Back and X only)
	public void Setup(string title, string message, string icon, MonoBehaviour listener, bool isNegative = true)
	{
		this.listener = listener;
		titleLabel.Text = title;
		messageLabel.Text = message;
		if( iconSprite != null ) {
			if( string.IsNullOrEmpty( icon ) ) {
				iconSprite.Hide( true );
			}
			else {
				iconSprite.spriteId = iconSprite.GetSpriteIdByName( icon );
				iconSprite.Hide( false );
			}
		}
		nextButton.Hide( !isNegative );
		xButton.Hide( false );
		backButton.Hide( false );
		nextButton.spriteText.Text = LanguageLibrary.GetText( "PopUpNext" );
		backButton.spriteText.Text = LanguageLibrary.GetText( "PopUpBack" );
		Hide( false );
		Debug.Log( "PopUp: " + title + " / " + message );
	}

	public void Hide(bool hide)
	{
		isHidden = hide;
		if( baseObject != null ) {
			baseObject.active = !hide;
		}
	}

	// done with: closes the pop-up
	public void Call()
	{
		Hide( true );
	}

	void TapNextButton()
	{
		Tap( "TapPopUpNextButton" );
	}

	void TapBackButton()
	{
		Tap( "TapPopUpBackButton" );
	}

	void TapCloseButton()
	{
		Tap( "TapPopUpCloseButton" );
	}

	void Tap(string method)
	{
		if( listener != null ) {
			UIController.CallHidden( listener, method );
		}
		else {
			Hide( true );
		}
	}
}
