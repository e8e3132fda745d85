/*
 * Fills the store panel for the floor whose ID UIController reports: industry icon, level, name,
 * discount rate and the item slots, then wires the delete, doping and floor-move buttons. Init
 * stops early for a missing or non-commercial floor, leaving slots and buttons unconfigured. Reset
 * reruns Init after a doping purchase, and Close, which End also uses, releases every slot and
 * hides the pop-up. One pop-up object is shared, and the number stored in its No field decides
 * what TapPopUpNextButton does when it is confirmed.
 */
using UnityEngine;

/// <summary>
/// ストア
/// </summary>
public class UIStoreMenuController : UISubController
{
	public tk2dSprite industryIcon;
	public SpriteText storeLevel;
	public SpriteText storeName;
	public SpriteText discountRate;
	public UIUpgradeButton upgradeButton;
	/// <summary>
	/// Array positions become slot indices: entry i is started as slot i, so the array order must
	/// match the floor's item order.
	/// </summary>
	public UIStoreItemMenu[] uiStoreItemMenus = new UIStoreItemMenu[ CommercialFloorData.ItemMax ];
	public UIButton delButton;
	public UIButton dopingButton;
	public UIButton moveFloorButton;
	public AudioClip seButton;
	
	private int mFloor;
	private FloorData mFloorData;
	
	/// <summary>
	/// Jewel amount that IsSubJewel must accept before the move-floor UI is generated.
	/// </summary>
	private readonly int floorMovePrice = 1;
	
	// チュートリアルチェック
	protected override void CheckTutorial()
	{
		// とりあえずスタッフ配置説明かストックチュートリアルだったら消しておく
		if( TutorialManager.Instance.IsCurrentHelp( "t_StaffDirections" ) ||
				TutorialManager.Instance.IsCurrentHelp( "t_StockB" ) ) {
			// Any staff-placement or stock help still showing is closed before the checks below
			// choose the next tutorial.
			TutorialManager.Instance.EndTutorial();
		}
		// At most one tutorial starts per call: t_Tension comes before t_Flow, and t_Quickstock is
		// offered only after t_Flow is finished.
		if( !TutorialManager.IsFinish( "t_Flow" ) ) {
			if( !TutorialManager.IsFinish( "t_Tension" ) ) {
				TutorialManager.Instance.StartTutorial( "t_Tension", markObject );
			}
			else {
				TutorialManager.Instance.StartTutorial( "t_Flow", markObject );
			}
		}
		else if( !TutorialManager.IsFinish( "t_Quickstock" ) ) {
			TutorialManager.Instance.StartTutorial( "t_Quickstock", markObject );
		}
		// Delete stays disabled until the business tutorial is finished, matching the enabled
		// state that Init gives the button.
		if( !TutorialManager.IsFinishBusinessTutorial() ) {
			delButton.controlIsEnabled = false;
		}
	}
	
	// 開始準備
	public override void Init()
	{
		// Cleared so that the first non-null slot becomes the tutorial mark again.
		markObject = null;
		
		mFloor = UIController.Instance.CurrentID;
		mFloorData = FloorManager.GetFloorData( mFloor );
		// Early returns skip all setup below, so the buttons keep no callbacks for a missing or
		// non-commercial floor.
		if( mFloorData == null ) {
			return;
		}
		if( !mFloorData.IsCommercial() ) {
			return;
		}
		ShopData sd = ShopLibrary.GetData( mFloorData.FloorId );
		
		// 下部のフレーム
		if( industryIcon != null ) {
			string imageName = sd.GetIndustryImageName();
			// An empty image name means the industry has no icon, so the sprite is hidden.
			if( imageName != string.Empty ) {
				industryIcon.Hide( false );
				industryIcon.spriteId = industryIcon.GetSpriteIdByName( imageName );
			}
			else {
				industryIcon.Hide( true );
			}
		}
		
		// 店名、レベル
		if( storeLevel != null ) {
			storeLevel.Text = string.Format( "Lv {0:D}", mFloorData.Level );
		}
		Color col = sd.IndustryColor;
		if( storeName != null ) {
			storeName.color = col;
			string text = sd.GetName();
			// When GetLanguage is true, the base size of 0.1 shrinks by 0.03 for each full 9
			// characters, e.g. 12 characters give 0.07.
			if( LibraryManager.self.GetLanguage() == true ) {
				float size = 0.2f / 2.0f;
				size -= ( text.Length / 9 ) * 0.03f;
				storeName.SetCharacterSize( size );
			}
			storeName.Text = text;
		}
		
		// ディスカウント
		int rate = FloorManager.CalcTotalDiscountRate( mFloor );		
		// The same total rate is handed to every slot, which divides it by 100 to scale prices,
		// e.g. 20 becomes a factor of 0.2.
		if( discountRate != null ) {
			discountRate.color = col;
			discountRate.Text = rate.ToString();
		}
		
		// 四体
		int index = 0;
		// The index advances for null entries too, so a missing slot does not shift the indices of
		// the ones after it.
		foreach( var item in uiStoreItemMenus ) {
			if( item != null ) {
				item.StartMenu( this, mFloor, index, rate );
				// The first non-null slot becomes the object that the tutorial marks.
				if( markObject == null ) {
					markObject = item.gameObject;
				}
			}
			++index;
		}
		
		// アップグレードボタン
		if( upgradeButton != null ) {
			upgradeButton.Setup( mFloorData, this, sd.GetName(), sd.IndustryColor );
		}
		
		// ショップ解体ボタン
		if( delButton != null ) {
			delButton.scriptWithMethodToInvoke = this;
			delButton.methodToInvoke = "DeleteButton";
			delButton.Text = LanguageLibrary.GetText( "FloorDelete" );
			delButton.controlIsEnabled = TutorialManager.IsFinishBusinessTutorial();
		}
		
		// ドーピングボタン
		if( dopingButton != null ) {
			dopingButton.scriptWithMethodToInvoke = this;
			dopingButton.methodToInvoke = "DopingButton";
			dopingButton.Text = LanguageLibrary.GetText( "FloorDoping" );
		}
		
		// フロア移動ボタン
		if( moveFloorButton != null ) {
			moveFloorButton.scriptWithMethodToInvoke = this;
			moveFloorButton.methodToInvoke = "MoveFloorButton";
			moveFloorButton.Text = LanguageLibrary.GetText( "MoveFloorTitle" );
		}
	}
	
	// 終了
	public override void Close()
	{
		foreach( var item in uiStoreItemMenus ) {
			if( item != null ) {
				item.EndDelete();
			}
		}
		if( popup != null ) {
			popup.Hide( true );
		}
	}
	
	// UIコントローラーからに強制終了
	public override void End()
	{
		Close();
	}
	
	// 復帰処理
	public override void Reset()
	{
		Init();
	}
	
	// 解体ボタン
	private void DeleteButton()
	{
		// Both DeleteButton and DopingButton act only while the pop-up is hidden, so taps are
		// ignored while any pop-up is open.
		if( popup.IsHidden ) {
			PopUpData data = PopUpLibrary.GetData( "DeleteStore" );
			if( data != null ) {
				string title = LanguageLibrary.GetText( data.Title );
				string text = LanguageLibrary.GetText( data.Text );
				popup.Setup( title, text, data.Icon, this );
				// Number 0 makes the confirm button delete the shop.
				popup.No = 0;
				popup.Hide( false );
			}
			BriterenSoundManager.playSe( seButton, 1.0f, 1.0f );
		}
	}
	
	/// <summary>
	/// Pop-up numbers are 0 to delete the shop, 1 to buy doping and 2 to open the jewel shop.
	/// </summary>
	protected override void TapPopUpNextButton()
	{
		popup.Hide( true );
		if( popup.No == 0 ) {
			FloorController fCtrl = FloorManager.GetFloorController( mFloor );
			if( fCtrl != null ) {
				// EndMenu runs even when no floor controller is found.
				fCtrl.DeleteShop();
			}
			EndMenu();
		}
		else if( popup.No == 1 ) {
			// ドーピングを購入
			int jewel = GameParameter.FloorDopingJewel;
			ApplicationData appData = ApplicationDataManager.AppData;
			// Jewels are subtracted only after IsSubJewel succeeds. Reset re-runs Init to show the
			// new tension.
			if( appData.IsSubJewel( jewel ) ) {
				appData.AddJewel( -jewel, 40 );		// category
				AvatarManager.FloorTensionUp( mFloor );
				Reset();
			}
			else {
				// ジュエルが足りない場合
				popup = UIController.InsufficientJewel( 2, this );
			}
		}
		else if( popup.No == 2 ) {
			UIController.Instance.CallMenu( "JewelMenuPanel", 0, true, false, true );
		}
	}
	
	protected override void TapPopUpBackButton()
	{
		popup.Hide( true );
	}
	
	
	// ドーピングボタン
	private void DopingButton()
	{
		if( popup.IsHidden ) {
			PopUpData data = null;
			bool isNegative = true;
			// An empty floor and a floor whose clerks are all at maximum tension each get their
			// own error pop-up. Only the normal purchase pop-up is set up with isNegative true.
			if( mFloorData.ParticipantNumber == 0 ) {
				data = PopUpLibrary.GetData( "FloorDopingError" );
				isNegative = false;
			}
			else if( IsAllHighTension() ) {
				data = PopUpLibrary.GetData( "FloorDopingError2" );
				isNegative = false;
			}
			else {
				data = PopUpLibrary.GetData( "FloorDoping" );
				isNegative = true;
			}
			if( data != null ) {
				string title = LanguageLibrary.GetText( data.Title );
				string text = LanguageLibrary.GetText( data.Text );
				popup.Setup( title, text, data.Icon, this, isNegative );
				popup.No = 1;
				popup.Hide( false );
			}
			BriterenSoundManager.playSe( seButton, 1.0f, 1.0f );
		}
	}
	
	/// <summary>
	/// True only when the number of assigned clerks at eHighMax tension equals ParticipantNumber.
	/// Unknown IDs are not counted, and non-commercial floors return false.
	/// </summary>
	private bool IsAllHighTension()
	{
		int tensionCount = 0;
		if( mFloorData.IsCommercial() ) {
			CommercialFloorData cfData = ( CommercialFloorData ) mFloorData;
			// Each ID in WorkList is looked up; one with no avatar data is skipped rather than
			// counted.
			foreach( var id in cfData.WorkList ) {
				AvatarData aData = AvatarManager.GetAvatarData( id );
				if( aData != null ) {
					if( aData.Tension == ( int ) AvatarData.ETension.eHighMax ) {
						++tensionCount;
					}
				}
			}
			if( tensionCount == mFloorData.ParticipantNumber ) {
				return true;
			}
		}
		return false;
	}
	
	// フロア移動ボタン
	private void MoveFloorButton()
	{
		ApplicationData appData = ApplicationDataManager.AppData;
		// When the jewels suffice, the move-floor UI is built for the controller's displayed floor
		// and this menu closes; otherwise a jewel-shortage pop-up is shown.
		if( appData.IsSubJewel( floorMovePrice ) ) {
			FloorController fCtrl = FloorManager.GetFloorController( mFloor );
			if( fCtrl != null ) {
				UIController.GenerateMoveFloor( fCtrl.DispFloor );
				EndMenu();
			}
		}
		else {
			// ジュエルが足りない場合
			popup = UIController.InsufficientJewel( 0, this );
			// The shortage pop-up is shown here, and its number is then set so that confirming it
			// opens the jewel shop.
			popup.Hide( false );
			// Number 2 makes the confirm button open the jewel shop.
			popup.No = 2;
		}
	}
}
