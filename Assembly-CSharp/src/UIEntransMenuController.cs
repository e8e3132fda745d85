/*
 * Builds the gate upgrade menu with two entries, slot and elevator, each priced from an array
 * indexed by its current level minus one. Each button opens a jewel-use confirmation popup tagged
 * with No 0 for slot or 1 for elevator. Confirming runs the matching purchase, which spends
 * jewels, upgrades, closes the submenu and plays a sound. Init must run first because it caches
 * the app data the other methods read.
 */
using UnityEngine;

// 성문 업그레이드 메뉴
public class UIEntransMenuController : UISubController
{
    public UIEntransMenu slotMenu;
    public UIEntransMenu elvMenu;

    /// <summary>
    /// Indexed by SlotLevel - 1: level 1 costs 25 and level 2 costs 100; an index at or past the
    /// length counts as max.
    /// </summary>
    public int[] slotPrice = { 25, 100 };
    public int[] elvPrice = { 25, 100, 200 };

    public AudioClip seButton;
    public AudioClip seUpgrade;

    // 앱 데이터
    ApplicationData myAppData;

    // 튜토리얼 체크(자식 클래스에서 구현한다)
    protected override void CheckTutorial()
    {
        if (TutorialManager.IsFinish("t_EntranceUpgrade") == false)
            TutorialManager.Instance.StartTutorial("t_EntranceUpgrade", null);
    }

    // 데이터 초기화(자식 클래스에서 구현한다)
    public override void Init()
    {
        // Cached only once, so CheckBuySlot, BuySlot and their elevator counterparts fail on null
        // if Init never ran.
        if (myAppData == null) myAppData = ApplicationDataManager.AppData;

        // 슬롯 정보
        int price = 0;
        string path = string.Empty;
        bool isMax = false;

        // 슬롯 최대 레벨
        isMax = myAppData.IsSlotMaxLevel();
        Debug.Log("Max SlotLevel" + isMax);

        // 서브 조건
        if (!isMax)
        {
            // Example: SlotLevel 2 gives price 100 and path "slotline2".
            price = slotPrice[(myAppData.SlotLevel - 1)];
            path = string.Format("slotline{0:D}", myAppData.SlotLevel);
        }

        // The callback is bound by method name string, so renaming CheckBuySlot silently breaks
        // the button.
        slotMenu.SetupButton(this, "CheckBuySlot");
        slotMenu.Setup(price, path, isMax);

        // 엘리베이터 정보
        price = 0;
        path = string.Empty;
        isMax = false;

        // 엘리베이터 최대 레벨
        isMax = myAppData.IsElvMaxLevel();

        // 서브 조건
        if (!isMax)
        {
            price = elvPrice[(myAppData.ElvLevel - 1)];
            // Unlike the slot path, this names level + 1: ElvLevel 1 gives price 25 and path
            // "elv2".
            path = string.Format("elv{0:D}", myAppData.ElvLevel + 1);
        }

        elvMenu.SetupButton(this, "CheckBuyElv");
        elvMenu.Setup(price, path, isMax);
    }

    // 슬롯 건설 체크
    public void CheckBuySlot()
    {
        BriterenSoundManager.playSe(seButton, 1f, 1f, false);

        int index = (myAppData.SlotLevel - 1);

        // Max체크
        if (index >= slotPrice.Length) return;

        int price = slotPrice[index];

        PopUpData data = PopUpLibrary.GetData("UseJewel");
        if (data == null) return;

        string title = LanguageLibrary.GetText(data.Title);
        string text = string.Format(LanguageLibrary.GetText(data.Text), price);

        popup.Setup(title, text, data.Icon, this, true);

        // Tells TapPopUpNextButton which purchase to run when the player confirms.
        popup.No = 0;

        popup.Hide(false);
    }

    // 슬롯 건설
    void BuySlot()
    {
        // Price is recomputed at purchase time instead of being carried over from the confirmation
        // popup.
        int index = (myAppData.SlotLevel - 1);

        // Max체크
        if (index >= slotPrice.Length) return;

        int price = slotPrice[index];

        if (myAppData.IsSubJewel(price))
        {
            // 보석 삭감
            myAppData.AddJewel(-price, 20, true);

            myAppData.UpgradeSlot();
            UIController.Instance.EndMenu(-1); // 서브메뉴 종료

            BriterenSoundManager.playSe(seUpgrade, 1f, 1f, false);
        }
        else
        {
            // The popup is replaced, and its No decides whether confirming routes to the jewel
            // menu instead of a purchase.
            popup = UIController.InsufficientJewel(2, this);
        }
    }

    // 엘리베이터 건설 체크
    public void CheckBuyElv()
    {
        BriterenSoundManager.playSe(seButton, 1f, 1f, false);

        int index = (myAppData.ElvLevel - 1);

        // Max레벨인 경우 취소
        if (index >= elvPrice.Length) return;

        int price = elvPrice[index];

        PopUpData data = PopUpLibrary.GetData("UseJewel");
        if (data == null) return;

        string title = LanguageLibrary.GetText(data.Title);
        string text = string.Format(LanguageLibrary.GetText(data.Text), price);

        popup.Setup(title, text, data.Icon, this, true);

        popup.No = 1;

        popup.Hide(false);
    }

    // 엘리베이터 건설
    void BuyElv()
    {
        int index = (myAppData.ElvLevel - 1);

        // Max레벨인 경우 취소
        if (index >= elvPrice.Length) return;

        int price = elvPrice[index];

        if (myAppData.IsSubJewel(price))
        {
            // 보석 삭감
            myAppData.AddJewel(-price, 10, true);

            // 엘리베이터 업그레이드
            myAppData.UpgradeElv();
            // Called after UpgradeElv so the elevator receives the already-incremented level.
            ElevatorController.Instance.UpgradeElevator(myAppData.ElvLevel);

            UIController.Instance.EndMenu(-1); // 서브메뉴 종료
            BriterenSoundManager.playSe(seUpgrade, 1f, 1f, false);
        }
        else
        {
            popup = UIController.InsufficientJewel(2, this);
        }
    }

    protected override void TapPopUpNextButton()
    {
        popup.Hide(true);

        // Any No other than 0 or 1, such as a shortage popup, opens the jewel menu.
        if( popup.No == 0 ) BuySlot();
        else if (popup.No == 1) BuyElv();
        else UIController.Instance.CallMenu("JewelMenuPanel", 0, true, false, true);
    }

    protected override void TapPopUpBackButton()
    {
        // Cancelling only hides the popup; nothing is bought.
        popup.Hide(true);
    }
}
