/*
 * Runs one elevator trip per passenger. ElvRide parents an avatar to the car and records its
 * target floor and VIP type. Go then starts a coroutine that moves up, unloads, waits and returns
 * to floor 0. On arrival ElvGetDown applies the passenger's VIP effect, which can pay coins or
 * jewels, trigger floor actions, show a marquee message and start a tutorial, and then either
 * places the avatar on the floor or plays a coin effect. moveDirection and isMove expose the trip
 * phase to other code, and the first instance to wake becomes the static Instance.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Elevator Controller.
/// </summary>
public class ElevatorController : MonoBehaviour
{
    public static ElevatorController self;

    public Elevator elevator;

    private GameObject avatarObject;
    public  int        vipType;
    public  int        targetFloorNo;

    private bool isMove;
    private int  moveDirection;       // 0: stop, 1: move up, 2: move down, 3: wait
    
    private ApplicationData myAppData;
    /// <summary>
    /// Set by the jeweler case and read by ArrivalMessage within the same vipEffect call, then
    /// cleared to 0.
    /// </summary>
    int mGetJewel;
    /// <summary>
    /// Holds the item index from the last wholesaler or celebrity effect. It is not reset, and
    /// ArrivalMessage reads it for every type.
    /// </summary>
    int itemIndex = -1;

    public static ElevatorController Instance
    {
        get { return self; }
    }
    
    public bool IsMove
    {
        get { return isMove; }
    }

    public int MoveDirection
    {
        get { return moveDirection; }
    }

    public void Hide( bool _isHidden)
    {
        if( elevator )
        { 
            elevator.Hide( _isHidden );
        }
    }

    public void UpgradeElevator( int level )
    {
        if ( elevator != null )
        {
            elevator.UpgradeElevator( level );
        }
    }

//----------------------------------------------------------
// MonoBehaviour Functions
//----------------------------------------------------------

    private void Awake()
    {
        // Later instances leave self unchanged.
        if (self == null)
        {
            self = this;
        }

        myAppData = ApplicationDataManager.AppData;
    }

    // Use this for initialization
    private void Start( )
    {
        if (elevator != null)
        {
            elevator.InitSetting( ApplicationDataManager.AppData.ElvLevel );
        }
    }

    // Update is called once per frame
    private void Update( )
    {
        if (isMove && elevator != null)
        {
            // A touch or battle mode stops the camera from following the car; the trip itself
            // continues.
            if (InputManipulation.Instance.IsTouch || myAppData.IsBattleMode())
            {
                elevator.IsFocusCamera = false;
            }
        }
    }

//----------------------------------------------------------
// Elevator Function
//----------------------------------------------------------
    public void Go( )
    {
        moveDirection = 0;    // stop

        isMove = true;

        // StartCoroutine runs Move up to its first yield at once, so moveDirection is already 1
        // when Go returns if an elevator is set.
        StartCoroutine( Move() );
    }

    private IEnumerator Move()
    {
        if (elevator != null)
        {
            moveDirection = 1;    // move up

            elevator.SetupMove( targetFloorNo );
            elevator.IsFocusCamera = true;

            while (elevator.IsMove)
            {
                // In battle mode the car is frozen but the loop keeps yielding, so the trip
                // resumes where it stopped.
                if( !myAppData.IsBattleMode() )
                { 
                    elevator.Move();
                }
                yield return null;
            }

            moveDirection = 3;    // wait

            // wait with get down people
            ElvGetDown( );

            // The pause length comes from the elevator's current level through WaitTime.
            yield return new WaitForSeconds( elevator.WaitTime );

            moveDirection = 2;    // move down

            // Floor 0 is the return target; since the car sits above it, SetupMove picks the
            // downward direction.
            elevator.SetupMove( 0 );

            while (elevator.IsMove)
            {
                if( !myAppData.IsBattleMode() )
                { 
                    elevator.Move();
                }
                yield return null;
            }

            // The car ends at the local origin with floor 0, whatever position SetupMove(0)
            // targeted.
            elevator.Reset();
        }

        moveDirection = 0;    // stop
        isMove        = false;

        yield return null;
    }

    public void ElvRide( GameObject obj, int floorNo, int type )
    {
        avatarObject = obj;
        // Parenting makes the avatar ride with the car; the z of 0.1 sets its depth in the car's
        // local space.
        avatarObject.transform.parent = elevator.transform;
        Vector3 objPos = avatarObject.transform.localPosition;
        objPos.z = 0.1f;
        avatarObject.transform.localPosition = objPos;

        // targetFloorNo is 0-based; display numbers and floor-data lookups add one.
        targetFloorNo = floorNo;
        vipType       = type;
    }

    public void ElvGetDown( )
    {
        // vipEffect must run first, because it applies the rewards and decides getDown before the
        // avatar is handed to the floor.
        bool getDown = vipEffect( vipType );

        FloorManager.Instance.LiveFloor( avatarObject, targetFloorNo, avatarObject.transform.position, true, getDown );

        AvatarController ac = avatarObject.GetComponent<AvatarController>();
        if( ac != null )
        {
            ac.PlayAnimation( "getdown", false, 1.0f, WrapMode.Once );

            // Only VipType.NORMAL returns false. Those passengers show a coin effect instead
            // of getting off.
            if( !getDown )
            {
                ac.CoinEffect( );
            }
        }

        // Clearing the reference means the next ElvRide must supply a new avatar before another
        // ElvGetDown.
        avatarObject = null;
    }

    /// VIPタイプに合わせた効果発動
    /// 返り値で乗客をフロアに出すか決める
    private bool vipEffect( int type )
    {
        // Every type except VipType.NORMAL lets the passenger get off onto the floor.
        bool getDown = true;

        string tutorialName    = string.Empty;
        bool   isDispMarquee   = true;

        switch( type )
        {
            case (int)VipType.NORMAL: // コムギ

                getDown = false;
                isDispMarquee = false;

                // 降機時の住民利用チェック
                //     住民の場合は従業員があふれるため。
                FloorData fd = FloorManager.GetDispFloorData( targetFloorNo+1 );
                if( fd.IsResidential() )
                {                    
                    ResidentialFloorData rfd = (ResidentialFloorData)fd;
                    if( rfd.IsStay() )
                    {
                        // A staying resident on the floor turns the marquee back on, and then no
                        // coins are paid below.
                        isDispMarquee = true;
                    }
                }

                if( !TutorialManager.IsFinish( "t_Slotresident" ) )
                {
                    TutorialManager.Instance.StartTutorial( "t_Slotresident", null );
                }

                // チュートリアルにより変動 
                if( !TutorialManager.IsFinish( "t_Staff2" ) )
                {
                    TutorialManager.Finish( "t_Staff2" );
                }
                else if( !TutorialManager.IsFinish( "t_Staff3" ) )
                {
                    TutorialManager.Finish( "t_Staff3" );
                }

                if( !isDispMarquee )
                {
                    // Coins scale with the 0-based floor: targetFloorNo 4 pays 4 × ElevatorCoin,
                    // and floor 0 pays nothing.
                    int value = targetFloorNo * GameParameter.ElevatorCoin;
                    myAppData.AddCoin(  value, true, true );
                }

                break;

            case (int)VipType.JEWELER: // ジュエル

                // One jewel per five floors, counted from one: targetFloorNo 0 to 4 gives 1 and 5
                // to 9 gives 2, since (4+5)/5.0 = 1.8 truncates to 1.
                mGetJewel = (int)( (targetFloorNo + 5) / 5.0f );

                myAppData.AddJewel( mGetJewel, -20, true );

                tutorialName = "t_VIPJewel";

                break;

            case (int)VipType.DOCTOR: // 警部
                break;

            case (int)VipType.CARDBOARD: // 卸売り
                
                itemIndex = FloorManager.QuickMaxDelivering( targetFloorNo );

                tutorialName = "t_VIPWholesaler";

                break;

            case (int)VipType.CELEBRITY: // 有名人

                itemIndex = FloorManager.QuickSellItem( targetFloorNo );

                tutorialName = "t_VIPCeleb";

                break;

            case (int)VipType.REALTOR: // 不動産
                
                // One new avatar is created and housed for each free bed on the floor, so zero
                // free beds adds none.
                int addAvatarNum = FloorManager.Instance.GetBlankBed( targetFloorNo );
                for (int i = 0; i < addAvatarNum; i++)
                {
                    GameObject childAvatar = AvatarManager.CreateAvatar( false );
                    FloorManager.Instance.LiveFloor( childAvatar, targetFloorNo, Vector3.zero, false, false );
                }

                tutorialName = "t_VIPRealEstate";

                break;

            case (int)VipType.WORKCLOTH: // ビル

                FloorManager.ShorteningBuild( targetFloorNo );
                tutorialName      = "t_VIPBuilding";

                break;

            case (int)VipType.REVIEWER: // 魅力

                FloorManager.QuickSelling( targetFloorNo ); // フロアより、個数分回収　売上げたら出す機能
                tutorialName = "t_VIPCharisma";

                break;

            // The thief and unknown types show no marquee, and unknown types are also logged as
            // errors.
            case (int)VipType.CAT: // 怪盗
                isDispMarquee = false;
                break;
            default:
                isDispMarquee = false;
                Debug.LogError( "VipEffect None VipType: " + type );
                break;
        }

        // ArrivalMessage runs before mGetJewel is cleared below, so the jeweler message shows the
        // amount just paid.
        if( isDispMarquee )
        {
            ArrivalMessage( type );
        }

        // tutorial
        if (!TutorialManager.IsFinish( tutorialName ))
        {
            var luckyTime3Flag = TutorialManager.IsFinish("t_LuckyTime3");
            var luckyTime4Flag = TutorialManager.IsFinish("t_LuckyTime4");
            // The tutorial starts unless t_LuckyTime3 is finished while t_LuckyTime4 is not.
            if (!(luckyTime3Flag && !luckyTime4Flag))
            {
                TutorialManager.Instance.StartTutorial( tutorialName );
            }
        }

        mGetJewel = 0;

        return getDown;
    }

    public void ArrivalMessage( int type )
    {
        // Floor data is looked up by the 1-based display number, matching vipEffect.
        FloorData fd      = FloorManager.GetDispFloorData( targetFloorNo + 1 );
        if( fd == null )
        {
            Debug.Log( "No FloorData: " + (targetFloorNo + 1) );
            return;
        }

        int    floorDisp = targetFloorNo + 1;
        // The shop name and item name are fetched for every type, although only some message
        // formats use them.
        ShopData sd      = ShopLibrary.GetData( fd.FloorId );
        string floorName = sd.GetName();
        string itemName  = sd.GetItemName( itemIndex );

        string text = string.Empty;
        switch( type )
        {
            case (int)VipType.NORMAL: // コムギ
                text = LanguageLibrary.GetText( "Elv_Normal" );
                text = string.Format( text, floorDisp, floorName );
                break;
            case (int)VipType.JEWELER: // ジュエル
                text = LanguageLibrary.GetText( "Elv_Jewel" );
                text = string.Format( text, mGetJewel );
                break;
            case (int)VipType.DOCTOR: // 警部
                text = LanguageLibrary.GetText( "Elv_Police" );
                break;
            case (int)VipType.CARDBOARD: // 卸売り
                text = LanguageLibrary.GetText( "Elv_Wholesaler" );
                text = string.Format( text, floorName, itemName );
                break;
            case (int)VipType.CELEBRITY: // 有名人
                text = LanguageLibrary.GetText( "Elv_Celeb" );
                text = string.Format( text, floorName, itemName );
                break;
            case (int)VipType.REALTOR: // 不動産
                text = LanguageLibrary.GetText( "Elv_RealEstate" );
                text = string.Format( text, floorName );
                break;
            case (int)VipType.WORKCLOTH: // ビル
                text = LanguageLibrary.GetText( "Elv_Building" );
                text = string.Format( text, floorDisp );
                break;
            case (int)VipType.REVIEWER: // 魅力
                text = LanguageLibrary.GetText( "Elv_Charisma" );
                text = string.Format( text, floorName );
                break;
            case (int)VipType.CAT: // 怪盗
                break;
            default:
                Debug.LogError( "VipEffect None VipType: " + type );
                break;
        }

        // Types that leave text empty, such as the thief, show nothing.
        if( text != string.Empty )
        {
            UIController.Instance.SetMarquee( text );
        }
    }

    public void Focus( )
    {
        if ( elevator != null )
        {
            elevator.Focus();
        }
    }
}
