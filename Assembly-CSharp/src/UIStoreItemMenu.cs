/*
 * Drives one store slot row (one item slot of a commercial floor). StartMenu loads the floor data,
 * shop data and floor controller for a floor and slot index. It notes whether a clerk is assigned,
 * fills in the avatar, icon and name, then passes the slot's item status to Setting. Setting
 * resets the shared widgets and hands off to one of four state methods, and each of these points
 * goodsButton at that state's action. Once isInit is set, Update refreshes the countdown or sale
 * count every frame and re-runs Setting when the slot status changes. Popups opened here report
 * back through the TapPopUp methods, and popup.No picks the next step.
 */
using UnityEngine;

public class UIStoreItemMenu : MonoBehaviour, IPopUpListener
{
	/// <summary>
	/// When true, the row stands for the special menu slot. Clerk presence is taken from any of the
	/// other slots, and the avatar block is skipped. The item icon and name appear only while the
	/// floor controller reports IsOpenCrazyMenu.
	/// </summary>
	public bool isCrazyMenu = false;
	
	public UIAvatar uiAvatar;
	public UIButton avatarButton;
	public tk2dSprite hireIcon;
	public tk2dSprite parameterFrame;			// アバターパラメーターフレーム
	public SpriteText avatarParam;
	public tk2dSprite favorite;
	
	public tk2dSprite frameSprite;
	public tk2dSprite line;
	public tk2dSprite goodsIcon;				// アイテムアイコン
	/// <summary>
	/// In a normal row with a clerk, non-null icons whose position is greater than mIndex are
	/// hidden. For example, slot 0 shows one icon and slot 2 shows three.
	/// </summary>
	public tk2dSprite[] priceIcons;				// 値段下アイコン
	public UIButton goodsButton;
	public tk2dSprite stockFrame;				// 下のフレーム
	public tk2dSprite stockSprite;				// 下のフレームスプライト
	public tk2dSprite statusIcon;				// 現在の金額と同じとこにあるアイコン
    public tk2dSprite clockIcon;
    public tk2dSprite stockIcon;				// レート横のアイコン
	public SpriteText stockRate;
	public SpriteText itemName;
	public SpriteText stockTime;				// ストック時間
	public SpriteText itemStock;					// 所持数
	public SpriteText itemValue;				// 値段、クイック単価
	public SpriteText fixedLabel;				// 説明
	public SpriteText hireLabel;
	public tk2dSprite tension;
	public SpriteText infoLabel;
	
	private int floor = -1;
	private int mIndex = -1;
	/// <summary>
	/// The last status applied by Setting, or -1 before the first call. Update compares it with
	/// cfd.ItemStatus to see when the slot has moved to another state.
	/// </summary>
	private int state = -1;
	/// <summary>
	/// The panel that CallMenu opens. SettingNoClerk, SettingDoNothing and SettingOnSale set it.
	/// </summary>
	private string callMenuName = string.Empty;
	
	private string avatarId = string.Empty;
	private CommercialFloorData cfd;
	private ShopData shopData;
	/// <summary>
	/// The mesh size of frameSprite, read in Start and used to size goodsButton in Setting. It
	/// stays 0 if frameSprite is not assigned.
	/// </summary>
	private float width, height;
	
	/// <summary>
	/// A price percentage. SettingDoNothing divides it by 100 to get the price multiplier, so 120
	/// becomes 1.2.
	/// </summary>
	private int totalRate = 0;
	
	private bool isInit = false;
	private FloorController mFloorCtrl;
	/// <summary>
	/// The stock read when the on-sale state is entered. Update shows the live sales count only
	/// while it is above 0.
	/// </summary>
	private int stockMax = 0;
	
	private bool isSetClerk = false;
	private bool isOpenCrazyMenu = false;
	
	/// <summary>
	/// The jewel cost shown in itemValue and put into the QuickCheck popup text. It is recomputed
	/// every frame while delivering or on sale.
	/// </summary>
	private int needQuickJewel = 0;
	
	private UIPopUpMenu popup = null;
	private int popUpNo = 0;
	private string popUpMessage = string.Empty;
	
	private AvatarData mAvatarData;
	
	/// <summary>
	/// These values serve as popup numbers. TapPopUpNextButton reads them back through popup.No to
	/// choose the follow-up.
	/// </summary>
	public enum EPopUp
	{
		eNone,
		eQuickJewel,
		eCoinError,
		eJewelError,
	}
	
	public int PopUpNo
	{
		get
		{
			return popUpNo;
		}
	}
	
	public string PopUpMessage
	{
		get
		{
			return popUpMessage;
		}
	}
	
	void Start()
	{
		if( frameSprite != null ) {
			frameSprite.GetMeshSize( ref width, ref height );
		}
	}
	
	/// <summary>
	/// If the floor data or floor controller is missing, it returns early without setting isInit.
	/// Later Update calls and button actions then have no slot data.
	/// </summary>
	public void StartMenu( MonoBehaviour src, int floor, int index, int rate )
	{
		// 情報取得
		this.floor = floor;
		this.mIndex = index;
		this.totalRate = rate;
		cfd = ( CommercialFloorData ) FloorManager.GetFloorData( floor );
		if( cfd == null ) {
			return;
		}
		shopData = ShopLibrary.GetData( cfd.FloorId );
		mFloorCtrl = FloorManager.GetFloorController( floor );
		if( mFloorCtrl == null ) {
			return;
		}
		
		isSetClerk = cfd.IsSetClerk( index );
		if( isSetClerk ) {
			// avatarId is only filled when this slot has a clerk. Otherwise it keeps its earlier
			// value, which is empty on first use.
			avatarId = cfd.WorkList[ index ];
			mAvatarData = AvatarManager.GetAvatarData( avatarId );
		}
		
		if( isCrazyMenu ) {
			// Checks slots 0 through ItemMax - 2. A clerk in any of them makes the special row
			// count as staffed.
			for( int i = 0; i < CommercialFloorData.ItemMax - 1; i++ ) {
				if( cfd.IsSetClerk( i ) ) {
					isSetClerk = true;
					break;
				}
			}
		}
		
		if( avatarButton != null ) {
			avatarButton.Setup( 0.2f, 0.2f );
			avatarButton.scriptWithMethodToInvoke = this;
			// The button calls this method by name, which is how the private AvatarButton is
			// reached.
			avatarButton.methodToInvoke = "AvatarButton";
		}
		
		if( favorite != null ) {
			favorite.Hide( true );
		}
		
		if( !isCrazyMenu ) {
			// 担当アイドルが設定されている場合
			if( avatarParam != null ) {
				if( isSetClerk && mAvatarData != null ) {
					int val = 0;
					// Shows the avatar stat that matches the floor's industry type. An unknown
					// type shows 0.
					switch( cfd.IndustryType ) {
						case ( int ) FloorData.EIndustryType.eFood:
							{
								val = mAvatarData.Food;
							}
							break;
						case ( int ) FloorData.EIndustryType.eEntertainment:
							{
								val = mAvatarData.Entertainment;
							}
							break;
						case ( int ) FloorData.EIndustryType.eService:
							{
								val = mAvatarData.Service;
							}
							break;
						case ( int ) FloorData.EIndustryType.eRetail:
							{
								val = mAvatarData.Retail;
							}
							break;
						default:
							break;
					}
					avatarParam.color = shopData.IndustryColor;
					avatarParam.Text = val.ToString();
					// favorite was hidden at the start of this method. So it appears only when the
					// floor's industry equals the avatar's favorite industry.
					if( favorite != null && cfd.IndustryType == mAvatarData.FavoriteIndustry ) {
						favorite.Hide( false );
					}
				}
				else {
					avatarParam.Text = string.Empty;
				}
			}
			if( uiAvatar != null ) {
				if( isSetClerk ) {
					uiAvatar.Setting( avatarId, "wait" );
				}
				else {
					uiAvatar.DeleteObject();
				}
			}
		}
		
		isOpenCrazyMenu = false;
		if( isCrazyMenu ) {
			isOpenCrazyMenu = mFloorCtrl.IsOpenCrazyMenu;
		}
		
		// アイテム画像
		{
			bool isDraw = false;
			// The icon is drawn for a special row only while it is open, and for a normal row only
			// when a clerk is assigned.
			if( goodsIcon != null ) {
				if( isCrazyMenu ) {
					if( isOpenCrazyMenu ) {
						isDraw = true;
					}
				}
				else if( isSetClerk ) {
					isDraw = true;
				}
				if( isDraw == true ) {
					// 画像を差し替える
					goodsIcon.spriteId = goodsIcon.GetSpriteIdByName( shopData.GetGoodsImageName( index ) );
					goodsIcon.Hide( false );
				}
				else {
					goodsIcon.Hide( true );
				}
			}
		}
		
		// アイテム名を記入
		if( itemName != null ) {
			bool isDraw = false;
			if( isCrazyMenu ) {
				if( isOpenCrazyMenu ) {
					isDraw = true;
				}
			}
			else if( isSetClerk ) {
				isDraw = true;
			}
			if( isDraw == true ) {
				// 商品名
				itemName.Text = shopData.GetItemName( index );
			}
			else {
				itemName.Text = string.Empty;
			}
		}
		
		//　状態に応じて情報を付加
		Setting( cfd.ItemStatus[ index ] );
		isInit = true;
	}
	
	public void StartDelivering()
	{
		// A result of 0 closes the menu and -1 opens the coin-shortage popup. Any other value
		// leaves the row as it is.
		int result = mFloorCtrl.StartDeliverItem( floor, mIndex, avatarId );
		if( result == 0 ) {
			UIController.Instance.EndMenu();
		}
		else if( result == -1 ) {
			// コインが足りない
			popup = UIController.InsufficientCoin( ( int ) EPopUp.eCoinError, this );
		}
	}
	
	public void StartSell()
	{
		// 商品を販売開始する
		mFloorCtrl.StartSellItem( floor, mIndex );
		UIController.Instance.EndMenu();
	}
	
	public void CallMenu()
	{
		// The avatar id is stored on the controller before the call, so the opened panel can read
		// it.
		UIController.Instance.AvatarId = avatarId;
		UIController.Instance.CallMenu( callMenuName, floor, true, false, true );
	}
	
	private void AvatarButton()
	{
		// The special row opens the list panel. A normal row opens the avatar panel when a clerk
		// is set, or the clerk-selection panel when none is set.
		if( isCrazyMenu ) {
			UIController.Instance.CallMenu( "CmListMenuPanel", floor, true, false, true );
		}
		else {
			UIController.Instance.AvatarId = avatarId;
			if( isSetClerk ) {
				UIController.Instance.CallMenu( "AvatarMenuPanel", floor, true, false, true );
			}
			else {
				UIController.Instance.CallMenu( "ClerkMenuPanel", floor, true, false, true );
			}
		}
	}
	
	public void EndDelete()
	{
		if( uiAvatar != null ) {
			uiAvatar.DeleteObject();
		}
		// Clearing isInit stops Update from refreshing the row.
		isInit = false;
	}
	
	public void QuickCheck()
	{
		PopUpData data = null;
		// The popup number is set before the lookup. It changes even when the current state has no
		// quick popup.
		popUpNo = ( int ) EPopUp.eQuickJewel;
		if( state == ( int ) FloorData.EItemStatus.eDelivering ) {
			data = PopUpLibrary.GetData( "QuickDeliveringJewel" );
		}
		else if( state == ( int ) FloorData.EItemStatus.eOnSale ) {
			data = PopUpLibrary.GetData( "QuickSaleJewel" );
		}
		if( data != null ) {
			string title = LanguageLibrary.GetText( data.Title );
			// The localized text is a format string, and {0} receives the current jewel cost.
			string message = string.Format( LanguageLibrary.GetText( data.Text ), needQuickJewel );
			popup = UIController.Instance.CallPopUp( title, message, data.Icon, this, true, ( int ) EPopUp.eQuickJewel );
		}
	}
	
	private void Setting( int _state )
	{
		if( frameSprite != null ) {
			// The frame is reset to the base sprite here. SettingNoClerk may then swap it to the
			// highlighted one.
			frameSprite.spriteId = frameSprite.GetSpriteIdByName( "kubomi3" );
		}
		if( goodsButton != null ) {
            goodsButton.Setup(width, height);
			goodsButton.scriptWithMethodToInvoke = this;
			// The button is made fully transparent here. SettingDoNothing may darken it later to
			// show a locked slot.
			goodsButton.Color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
			goodsButton.Hide( false );
		}
		line.Hide( false );
		
		// 一度下をすべて消す
		if( isSetClerk ) {
			// The special row shows all price icons only while open. A normal row shows icons up
			// to its own index.
			if( isCrazyMenu ) {
				bool isPriceHidden = true;
				if( isOpenCrazyMenu ) {
					isPriceHidden = false;
				}
				foreach( var item in priceIcons ) {
					if( item != null ) {
						item.Hide( isPriceHidden );
					}
				}
			}
			else {
				int iconIndex = 0;
				foreach( var item in priceIcons ) {
					if( item != null ) {
						if( iconIndex > mIndex ) {
							item.Hide( true );
						}
						else {
							item.Hide( false );
						}
						++iconIndex;
					}
				}
			}
			if( hireIcon != null ) {
				hireIcon.Hide( true );
			}
			if( parameterFrame != null ) {
				parameterFrame.Hide( false );
			}
			if( tension != null && mAvatarData != null ) {
				tension.spriteId = tension.GetSpriteIdByName( mAvatarData.GetTensionIconImageName( true ) );
				tension.Hide( false );
			}
		}
		else {
			if( hireIcon != null ) {
				hireIcon.Hide( false );
			}
			if( parameterFrame != null ) {
				parameterFrame.Hide( true );
			}
			if( tension != null ) {
				tension.Hide( true );
			}
		}
		stockIcon.Hide( false );
		if( infoLabel != null ) {
			infoLabel.Text = string.Empty;
		}
		
		// 名前の位置を修正する
		if( isSetClerk && !isCrazyMenu && itemName != null ) {
			itemName.transform.localPosition = new Vector3( -0.25f, 0.1f, -0.1f );
			itemName.SetCharacterSize( 0.075f );
		}
		
		// 状況に応じて整備
		switch( _state ) {
			case ( int ) FloorData.EItemStatus.eSetClerk:
				// A ready slot with no clerk, or a special row that is still closed, gets the hire
				// or info layout. Otherwise it waits to start a delivery.
				if( !isSetClerk || ( isCrazyMenu && !isOpenCrazyMenu ) ) {
					SettingNoClerk();
				}
				else {
					SettingDoNothing();
				}
				break;
			case ( int ) FloorData.EItemStatus.eDelivering:
				SettingDelivering();
				break;
			case ( int ) FloorData.EItemStatus.eFinishDelivering:
				// The tutorial is started only if it has not been finished yet.
				if( !TutorialManager.IsFinish( "t_StockfinishB" ) ) {
					TutorialManager.Instance.StartTutorial( "t_StockfinishB" );
				}
				SettingFinishDelivering();
				break;
			case ( int ) FloorData.EItemStatus.eOnSale:
				SettingOnSale( isSetClerk );
				break;
			default:
				// An unknown status is logged, and the method returns before state is updated.
				Debug.LogError( "Missing FloorItemStatus: " + _state );
				return;
		}
		state = _state;
	}
	
	// 担当者が未設定
	private void SettingNoClerk()
	{
		itemStock.Text = string.Empty;
		itemValue.Text = string.Empty;
		fixedLabel.Text = string.Empty;
        clockIcon.Hide(true);
		stockIcon.Hide( true );
		stockRate.Text = string.Empty;
		stockFrame.Hide( true );
		stockSprite.Hide( true );
		statusIcon.Hide( true );
		
		// The separator line and price icons stay hidden except in an open special row.
		bool isHided = true;
		if( isCrazyMenu ) {
			if( !isOpenCrazyMenu ) {
				itemName.Text = LanguageLibrary.GetText( "CrazyMenuText" );
				frameSprite.spriteId = frameSprite.GetSpriteIdByName( "kubomi3_on" );
				goodsButton.Hide( true );
				if( infoLabel != null ) {
					infoLabel.Text = LanguageLibrary.GetText( "StoreCrazyMenuInfo" );
				}
			}
			else {
				isHided = false;
			}
		}
		else {
			// 担当アイドルが設定状態では文字を中央にしないといけない
			if( itemName != null ) {
				itemName.transform.localPosition = new Vector3( -0.34f, 0.0f, -0.1f );
				string empLabel = LanguageLibrary.GetText( "EmployLabel" );
				// The hire label is a format string filled with the 1-based slot number, so mIndex
				// 0 shows 1.
				itemName.Text = string.Format( empLabel, ( mIndex + 1 ) );
				itemName.SetCharacterSize( 0.1f );
			}
		}
		if( hireLabel != null ) {
			hireLabel.Text = string.Empty;
		}
		line.Hide( isHided );
		stockTime.Text = string.Empty;
		foreach( var item in priceIcons ) {
			if( item != null ) {
				item.Hide( isHided );
			}
		}
		// Tapping the row opens the clerk-selection panel through CallMenu.
		goodsButton.methodToInvoke = "CallMenu";
		callMenuName = "ClerkMenuPanel";
	}
	
	// 配送開始可能であること understock仕様の場合はアイテム在庫が０であること
	private void SettingDoNothing()
	{
		if( !isCrazyMenu && hireLabel != null ) {
			hireLabel.Text = string.Empty;
		}
		int level = cfd.Level;
		// ストック時間
		int min = shopData.GetTime( mIndex, level );
		// Stock time comes back in minutes and is shown as HH:MM. For example, 135 minutes is 2
		// hours and 15 minutes, shown as 02:15.
		int hour = min / 60;	// 時
		min %= 60;				// 分
		stockTime.Text = string.Format( "{0:D2}:{1:D2}", hour, min );

        clockIcon.Hide(false);

		// ストック数・最大ストック
		itemStock.Text = mFloorCtrl.GetItemStockText( mIndex, level );

		// ストックレート
		stockRate.Text = mFloorCtrl.GetItemStockRateText();
		
		// コイン値
		float rate = totalRate / 100.0f;
        // Uses the price multiplier from totalRate. For example, a rate of 150 passes 1.5.
        itemValue.Text = shopData.GetPrice(mIndex, level, rate).ToString();
		
		// スピード
		fixedLabel.Text = LanguageLibrary.GetText( "SmStock" );
		stockFrame.Hide( false );
		stockFrame.spriteId = stockFrame.GetSpriteIdByName( "stock_off" );
		stockSprite.Hide( false );
		
		// アイコン
		statusIcon.Hide( false );
		statusIcon.spriteId = statusIcon.GetSpriteIdByName( "coin_ssmall" );
		
		callMenuName = "AvatarMenuPanel";
		
		if( goodsButton != null ) {
			bool isOtherLock = false;
			// If any other slot is delivering or has finished delivering, this slot is locked. The
			// button is darkened and loses its target, so it cannot start a second delivery.
			for( int i = 0; i < CommercialFloorData.ItemMax; ++i ) {
				if( i != mIndex ) {
					if( cfd.IsDelivering( i ) || cfd.IsFinishDelivering( i ) ) {
						isOtherLock = true;
						break;
					}
				}
			}
			if( isOtherLock ) {
				goodsButton.Color = new Color( 0.0f, 0.0f, 0.0f, 0.627451f );
				goodsButton.scriptWithMethodToInvoke = null;
				goodsButton.methodToInvoke = string.Empty;
			}
			else {
				// When unlocked, a tap starts the delivery and may bring up the coin-shortage
				// popup.
				goodsButton.methodToInvoke = "StartDelivering";
			}
		}
	}
	
	// 配送中状態
	private void SettingDelivering()
	{
		if( !isCrazyMenu && hireLabel != null ) {
			hireLabel.Text = string.Empty;
		}
		int level = cfd.Level;
		fixedLabel.Text = LanguageLibrary.GetText( "SmQuickStock" );
		
		// ストック数、最大ストック
		itemStock.Text = mFloorCtrl.GetItemStockText( mIndex, level );
		
		// ストックレート
		stockRate.Text = mFloorCtrl.GetItemStockRateText();
		
		// 残り時間クロック
		clockIcon.Hide( false );
		
		// 値段
		itemValue.Text = "1";
		
		// クイック（枠と溝）
		stockFrame.Hide( false );
		stockFrame.spriteId = stockFrame.GetSpriteIdByName( "stockquick_off" );
		stockSprite.Hide( false );
		
		// アイコン
		statusIcon.Hide( false );
		statusIcon.spriteId = statusIcon.GetSpriteIdByName( "jewel_ssmall" );
		
		// 残り時間
		stockTime.Text = "00:00:00";
		needQuickJewel = mFloorCtrl.CalcQuickDeliveryJewel();
		itemValue.Text = needQuickJewel.ToString();
		
		// A tap opens the jewel confirmation for finishing the delivery at once.
		goodsButton.methodToInvoke = "QuickCheck";
	}
	
	// 仕入完了状態
	private void SettingFinishDelivering()
	{
		if( !isCrazyMenu && hireLabel != null ) {
			hireLabel.Text = string.Empty;
		}
		int level = cfd.Level;
		// ストック数、最大ストック
		itemStock.Text = mFloorCtrl.GetItemStockText( mIndex, level );
		
		// ストックレート
		stockRate.Text = mFloorCtrl.GetItemStockRateText();
		
		// 値段を０にする
		itemValue.Text = string.Empty;
		
		// できれば文言を置き換える
		stockTime.Text = LanguageLibrary.GetText( "SmSellingWait" );
		
		// 貼る前の表示内容が販売開始
		fixedLabel.Text = LanguageLibrary.GetText( "SmStartSelling" );
		
		// クイック（枠と溝）
		stockFrame.Hide( false );
		stockFrame.spriteId = stockFrame.GetSpriteIdByName( "stockquick_off" );
		// Nothing is paid here, so the price track and currency icon are hidden.
		stockSprite.Hide( true );
		
		statusIcon.Hide( true );
		stockTime.Text = string.Empty;
		clockIcon.Hide( true );
		
		// A tap moves the stock to sale and closes the menu.
		goodsButton.methodToInvoke = "StartSell";
	}
	
	// 販売中状態
	// 担当者
	// ジュエル消費でストック補充
	private void SettingOnSale( bool isSetClerk )
	{
		if( !isCrazyMenu && hireLabel != null ) {
			hireLabel.Text = string.Empty;
		}
		int level = cfd.Level;
		// 文言
		stockTime.Text = LanguageLibrary.GetText( "SmSelling" );
		// 文言
		fixedLabel.Text = LanguageLibrary.GetText( "SmQuickSell" );
		
		// ストック数、最大ストック
		stockMax = mFloorCtrl.GetItemStock( mIndex, level );
		itemStock.Text = stockMax.ToString();
		
		// ストックレート
		stockRate.Text = string.Empty;
		
		// クイック（枠と溝）
		stockFrame.Hide( false );
		stockFrame.spriteId = stockFrame.GetSpriteIdByName( "stockquick_off" );
		stockSprite.Hide( false );
		
		// アイコン
		statusIcon.Hide( false );
		statusIcon.spriteId = statusIcon.GetSpriteIdByName( "jewel_ssmall" );
		
		clockIcon.Hide(true);

		// 値段
		needQuickJewel = cfd.CalcQuickSaleJewel( mIndex );
		itemValue.Text = needQuickJewel.ToString();
		
		// 担当者がいなければ、配置状態
		if( !isSetClerk ) {
			// Without a clerk, the sale row turns into a hire prompt, and a tap opens the
			// clerk-selection panel.
			callMenuName = "ClerkMenuPanel";
			// 文言
			stockTime.Text = LanguageLibrary.GetText( "SmEmploy" );
			// 文言をeから始まるものに変更する
			itemName.Text = LanguageLibrary.GetText( "SmEmptyClerk" );
			// 雇用
			if( !isCrazyMenu && hireLabel != null ) {
				hireLabel.Text = LanguageLibrary.GetText( "SmEmploy" );
			}
			goodsButton.methodToInvoke = "CallMenu";
		}
		else {
			goodsButton.methodToInvoke = "QuickCheck";
		}
	}
	
	void Update()
	{
		if( isInit ) {
			string text = string.Empty;
			if( state == ( int ) FloorData.EItemStatus.eDelivering ) {
				// ストック中の場合、残り時間をセットする
				// 時間で管理していない。0になったとき、強制的にチェックしている。
				// 残り時間を秒単位でだして、毎フレーム計算するとおかしくなる
				System.TimeSpan span = mFloorCtrl.GetDeliveryRemainSpan();
				text = string.Format( "{0:D2}:", span.Hours );
				text += string.Format( "{0:D2}:", span.Minutes );
				text += string.Format( "{0:D2}", span.Seconds );
				stockTime.Text = text;
				// クイック値
				needQuickJewel = mFloorCtrl.CalcQuickDeliveryJewel();
				itemValue.Text = needQuickJewel.ToString();
			}
			else if( state == ( int ) FloorData.EItemStatus.eOnSale && stockMax > 0 ) {
				// 販売中で最大値が判明しているばあい、毎秒リアルタイムに表示を切りかえる	
				int sales = cfd.Sales[ mIndex ];
				if( itemStock != null ) {
					itemStock.Text = sales.ToString();
				}
				needQuickJewel = cfd.CalcQuickSaleJewel( mIndex );
				itemValue.Text = needQuickJewel.ToString();
			}
			// When the stored slot status no longer matches, the whole layout is rebuilt for the
			// new state.
			if( cfd != null && state != cfd.ItemStatus[ mIndex ] ) {
				Setting( cfd.ItemStatus[ mIndex ] );
			}
		}
	}
	
	private bool Quick()
	{
		// On success, it stops updates and closes the menu. On failure, the caller shows the
		// jewel-shortage popup.
		bool result = FloorManager.Instance.QuickItem( floor, mIndex );
		if( result ) {
			isInit = false;
			UIController.Instance.EndMenu();
			return true;
		}
		else {
			return false;
		}
	}
	
	public void TapPopUpNextButton()
	{
		// Every choice first hides the popup, then acts by the popup's number. Both shortage
		// popups open a shop panel with floor 0.
		popup.Hide( true );
		switch( popup.No ) {
			case ( int ) EPopUp.eQuickJewel:
				{
					// 購入確認
					// クイック可能か判定する
					if( !Quick() ) {
						// ジュエルが足りない
						popup = UIController.InsufficientJewel( ( int ) EPopUp.eJewelError, this );
					}
				}
				break;
			case ( int ) EPopUp.eCoinError:
				// ショップへ
				UIController.Instance.CallMenu( "TradeMenuPanel", 0, false, false, true );
				break;
			case ( int ) EPopUp.eJewelError:
				// ショップへ
				UIController.Instance.CallMenu( "JewelMenuPanel", 0, false, false, true );
				break;
			default:
				break;
		}
	}
	
	public void TapPopUpBackButton()
	{
		// The back and close buttons only hide the popup and take no further action.
		popup.Hide( true );
	}
	
	
	/**
	 *	中途キャンセル
	 */
	public void TapPopUpCloseButton()
	{
		popup.Hide( true );
	}
}
