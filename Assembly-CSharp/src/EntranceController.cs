/*
 * Runs the entrance floor's slot machine and the visitors its results bring in. Each frame Update
 * decides whether a spin is allowed and stores that in myAppData.IsPlaySlot, which TapFloorButton
 * reads before spinning. AddVisitor queues visitor types and CallVisitor spawns them, picking a
 * floor for each. Update then follows the tracked visitor until it boards the elevator or is
 * deactivated, and flags the slot for reset. The visitor arrays, visitorCount and the
 * isCallVisitor and isResetSlot flags carry this state between calls, and the lock and front
 * sprites follow slot level and rank.
 */
using System;
using UnityEngine;
using System.Collections;

public class EntranceController : FloorController
{
    public ElevatorController elvCtrl;
    public Transform[] appearancePoint;
	public AudioClip nekoSe;

    private Slot slot;
	public tk2dSprite lineLockUp;
	public tk2dSprite lineLockDown;
	public tk2dSprite frontL;
	public tk2dSprite frontR;

    private GameObject avatarObject;
    private AvatarController avatarCtrl;
    /// <summary>
    /// Parallel arrays indexed by visitorCount: vipTypeList[i] is the queued type and floorList[i]
    /// the floor drawn for it in CallVisitor.
    /// </summary>
    private int[] vipTypeList = new int[10];
    private int[] floorList = new int[10];
    private int visitorCount = 0;
    private bool isCallVisitor = false;
    private bool isResetSlot = false;
    private bool isCat = false;
	/// <summary>
	/// Slot level last applied to the lock sprites, so Update only changes them when the level
	/// moves.
	/// </summary>
	int preSlotLevel;

    //Single instance
    private static EntranceController self = null;
    public static EntranceController Instance
    {
        get { return self; }
    }

    public GameObject SlotObject
    {
        get { return slot.gameObject; }
    }

    protected override void Awake()
    {
        // Only the first instance becomes the singleton, but OnDestroy clears it whichever
        // instance is destroyed.
        if (self == null)
        {
            self = this;
        }
        base.Awake();
    }
    
    void OnDestroy()
    {
        self = null;
    }

    void Start()
    {
        if (elvCtrl == null)
        {
            // Falls back to a root-level object lookup when the inspector reference is empty.
            GameObject objElvCtrl = GameObject.Find("/ElevatorController");
            if (objElvCtrl != null)
            {
                elvCtrl = (ElevatorController)objElvCtrl.GetComponent("ElevatorController");
            }
        }

        if (slot == null)
        {
            // The Slot prefab is parented to this floor and given this controller through Setup.
            GameObject slotObject = Instantiate(Resources.Load("Slot")) as GameObject;
            if (slotObject != null)
            {
                slotObject.transform.parent = myTransform;
                slotObject.transform.localPosition = new Vector3(0.0f, 0.42f, 0.1f);
                slot = (Slot)slotObject.GetComponent(typeof(Slot));
                slot.Setup(this);
            }
        }

        InitSprite(false);
        GetSpriteSize();
        InitButton(width, height);

		//LineLockView
		int slotLevel = myAppData.SlotLevel;
		// Level 2 hides only the upper lock, level 3 hides both, and any other level shows both.
		if (lineLockUp != null && lineLockDown != null) {
			if (slotLevel == 2) lineLockUp.Hide(true);
		 	else if (slotLevel == 3) {
				lineLockUp.Hide(true);
				lineLockDown.Hide(true);
			}
			else {
				lineLockUp.Hide(false);
				lineLockDown.Hide(false);
			}
		}
		preSlotLevel = slotLevel;


        // The elevator stays hidden until the sell-start tutorial is done; after that the slot
        // either plays or its how-to tutorial starts on the slot object.
        elvCtrl.Hide(true);
        if (TutorialManager.IsFinish("t_Sellstart"))
        {
            if (TutorialManager.IsFinish("t_Slothowto"))
            {
                slot.Play();
                elvCtrl.Hide(false);
            }
            else
            {
                elvCtrl.Hide(false);
                TutorialManager.Instance.StartTutorial("t_Slothowto", slot.gameObject);
            }
        }

        if (floorName != null)
        {
            floorName.Text = LanguageLibrary.GetText("EntranceLabel");
        }
    }

    public override void TapFloorButton(int floor)
    {
        if (myAppData.IsBattleMode())
        {
            return;
        }

        // While the slot how-to tutorial is unfinished, a tap only counts when that help is
        // showing, and the tap then finishes it.
        if (!TutorialManager.IsFinish("t_Slothowto"))
        {
            if (TutorialManager.Instance.IsCurrentHelp("t_Slothowto"))
            {
                TutorialManager.Finish("t_Slothowto");
                elvCtrl.Hide(false);
            }
            else
            {
                return;
            }
        }
        // IsPlaySlot comes from CheckPlaySlot in Update; clearing it here blocks a second spin
        // until the next frame recomputes it.
        if (myAppData.IsPlaySlot)
        {
            InputManipulation.Instance.CompulsionLowerMovePosition();
            isCallVisitor = false;

            //抽選処理のみ
            if (slot != null)
            {
                int slotLevel = myAppData.SlotLevel;
                // The slot level sets how many lines the spin uses; clearing visitorCount empties
                // the queue for the visitors this spin produces.
                int lineCount = GameParameter.Instance.GetSlotEffectiveLine(slotLevel);
                slot.Spin(lineCount);
                visitorCount = 0;
                isResetSlot = false;

                // チュートリアル条件
                CrazyTowerDatabaseHelper.Instance.PlaySlot();
            }
            myAppData.IsPlaySlot = false;
        }
    }

    /// <summary>
    /// Spinning is refused while a menu is open, while only one floor exists, while visitors are
    /// still being handled, while the elevator moves, or while the slot is already started.
    /// </summary>
    private bool CheckPlaySlot()
    {
        if (UIController.Instance.IsOpenMenu())
        {
            return false;
        }

        int floorCount = FloorManager.FloorCount;
        if (floorCount <= 1)
        {
            return false;
        }

        if (isCallVisitor)
        {
            return false;
        }

        if (elvCtrl.IsMove)
        {
            return false;
        }

        if (slot.IsStart)
        {
            return false;
        }
        return true;
    }

    void Update()
    {
        myAppData.IsPlaySlot = CheckPlaySlot();
        if (myAppData.IsBattleMode())
        {
            return;
        }

        // CallVisitor builds index 0 last, so avatarObject and avatarCtrl track the visitor whose
        // floor is in floorList[0].
        if (isCallVisitor && visitorCount > 0)
        {
            if (avatarCtrl != null)
            {
                if (avatarCtrl.IsInElevator)
                {
                    // A floor of 0 marks the cat, which is not sent up in the elevator.
                    if (floorList[0] != 0)
                    {
                        elvCtrl.ElvRide(avatarObject, floorList[0], vipTypeList[0]);
                        elvCtrl.Go();
                    }
                    avatarObject = null;
                }
                else
                {
                    // A visitor that is deactivated without boarding is dropped, and the
                    // VIP-without tutorial starts unless the lucky container tutorial sits between
                    // steps 3 and 4.
                    if (avatarObject.active == false)
                    {
                        avatarObject = null;

                        if (!TutorialManager.IsFinish("t_VIPWithout"))
                        {
                            if (TutorialManager.IsFinish("t_LuckyTime3") &&
                                !TutorialManager.IsFinish("t_LuckyTime4"))
                            {
                                // lucky containerのチュートリアル処理中
                            }
                            else
                            {
                                TutorialManager.Instance.StartTutorial("t_VIPWithout", null);
                            }
                        }
                    }
                }
            }

            // Once nothing is tracked, the visit is over and the slot may be reset.
            if (avatarObject == null)
            {
                isCallVisitor = false;
                isResetSlot = true;
            }
        }

		int slotLevel = myAppData.SlotLevel;
		if (preSlotLevel != slotLevel) {
			// Only hides locks: level 2 hides the upper one and level 3 the lower one.
			if (slotLevel == 2 && lineLockUp != null)
				lineLockUp.Hide(true);
			else if (slotLevel == 3 && lineLockDown != null)
				lineLockDown.Hide(true);
			preSlotLevel = slotLevel;
		}

        // Reset waits until the elevator is idle, no visitor is pending, the slot has been started
        // and a finished visit has flagged it.
        if (slot != null && !elvCtrl.IsMove && !isCallVisitor && slot.IsStart && isResetSlot)
        {
            slot.Reset();
        }
    }

    public void AddVisitor(int type)
    {
        // Appends one visitor type at the current count.
        vipTypeList[visitorCount] = type;
        ++visitorCount;
    }

    public void CallVisitor()
    {
        int floorNo = 0;
        isCat = false;
        // Walks the queue from last to first, so with visitorCount 2 index 1 is spawned before
        // index 0.
        for (int i = visitorCount-1; i >= 0 ; --i)
        {
            int type = vipTypeList[i];
            // A cat ends the loop; the cat spawned below replaces the tracked visitor and gets
            // floor 0.
            if( type == (int)VipType.CAT )
            {
                isCat = true;
                break;
            }
            //raindoctorはフロア抽選無し
            else if (type == (int)VipType.DOCTOR)
            {
                // Doctors are drawn and spawned as normal visitors.
                type = (int)VipType.NORMAL;
            }
            
            floorNo = FloorLottery(type);
            avatarObject = CreateVisitor(type, floorNo);
            floorList[i] = floorNo;
            AnalyticManager.Instance.StoreVIPType(type);
        }

        if(isCat)
        {
            avatarObject = CreateVisitor((int)VipType.CAT, 0);
            floorList[0] = 0;

			BriterenSoundManager.playSe(nekoSe, 1.0f, 1.0f,false);
        }

        isCallVisitor = true;
    }

    private int FloorLottery(int type)
    {
        // Random.Range with ints excludes the upper bound, so with 5 floors it returns 1 to 4 and
        // never floor 0, the entrance.
        int floorCount = FloorManager.FloorCount;
        int floorNo = 0;
        switch (type)
        {
            case (int)VipType.NORMAL:
            case (int)VipType.JEWELER:
                floorNo = UnityEngine.Random.Range(1, floorCount);
                // Until the resident and all three staff tutorials are done, every normal or
                // jeweler visitor goes to floor 1.
                if (!TutorialManager.IsFinish("t_Slotresident") ||
                    !TutorialManager.IsFinish("t_Staff1") ||
                    !TutorialManager.IsFinish("t_Staff2") ||
                    !TutorialManager.IsFinish("t_Staff3"))
                {
                    floorNo = 1;
                }
                break;

            // -1 is the doctor's free floor; CreateVisitor also forces it for doctors.
            case (int)VipType.DOCTOR:
                floorNo = -1;
                break;

            case (int)VipType.CARDBOARD:
                floorNo = FloorManager.SearchMaxDeliveringTimeFloor();
                break;

            case (int)VipType.CELEBRITY:
                floorNo = FloorManager.SearchMaxStockFloor();
                break;

            case (int)VipType.REALTOR:
                floorNo = FloorManager.SearchLeastStayFloor();
                break;

            case (int)VipType.WORKCLOTH:
                floorNo = FloorManager.SearchLeastBuildingTimeFloor();
                break;

            case (int)VipType.REVIEWER:
                floorNo = FloorManager.SearchMaxTotalStockFloor();
                break;

            case (int)VipType.CAT:
                break;

            default:
                Debug.LogError("None VipType: " + type);
                break;
        }
        return floorNo;
    }

    private GameObject CreateVisitor(int type, int floorNo)
    {
        // Only a positive floor makes the visitor ride, so floor 0 and -1 do not, except doctors,
        // which are forced to ride below.
        bool isRideElevator = floorNo > 0;
        GameObject visitor = null;
        switch (type)
        {
            case (int)VipType.NORMAL:
                visitor = AvatarManager.CreateAvatar(true, 0);
                break;

            case (int)VipType.JEWELER:
                visitor = AvatarManager.CreateVIP("Jeweler", isRideElevator);
                break;

            case (int)VipType.DOCTOR:
                floorNo = -1;   // 無料
                isRideElevator = true; // 必ずエレベータが呼ばれる
                visitor = AvatarManager.CreateVIP("Doctor", isRideElevator);
                break;

            case (int)VipType.CARDBOARD:
                visitor = AvatarManager.CreateVIP("Cardboard", isRideElevator);
                break;

            case (int)VipType.CELEBRITY:
                visitor = AvatarManager.CreateVIP("Celebrity", isRideElevator);
                break;

            case (int)VipType.REALTOR:
                visitor = AvatarManager.CreateVIP("Realtor", isRideElevator);
                break;

            case (int)VipType.WORKCLOTH:
                visitor = AvatarManager.CreateVIP("WorkCloth", isRideElevator);
                break;

            case (int)VipType.REVIEWER:
                visitor = AvatarManager.CreateVIP("Reviewer", isRideElevator);
                break;

            case (int)VipType.CAT:
                visitor = Instantiate(Resources.Load("AvatarRes/Cat")) as GameObject;
                break;

            default:
                Debug.LogError("Missing VIPType: " + type);
                break;
        }

        // Cleared first so a failed creation leaves no controller from an earlier visitor.
        avatarCtrl = null;
        if (visitor != null)
        {
            avatarCtrl = (AvatarController)visitor.GetComponent("AvatarController");
            int waitPositionNo = 0;
            // Riders appear at appearancePoint[0] and non-riders at appearancePoint[1].
            if (!isRideElevator)
            {
                waitPositionNo = 1;
            }
            visitor.transform.position = appearancePoint[waitPositionNo].position;
        }

        return visitor;
    }

    private IEnumerator Focus()
    {
        // チュートリアルレターが閉じるまで待つ
        while (TutorialManager.Instance.IsHiddenWindow == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        // 入力禁止
        InfMobileInputManager.Instance.Disable();

        // β024 カメラを下に移動
        float targetY = InputManipulation.MoveCameraLowerY;
        // SmoothDamp moves the camera toward the lower Y; the loop stops once the vertical speed
        // is within ±0.025, and input is disabled for the whole move.
        float yVelocity = 0.0f;
        Transform trans = Camera.main.transform;
        if (trans != null)
        {
            while (true)
            {
                Vector3 pos = trans.position;
                pos.y = Mathf.SmoothDamp(pos.y, targetY, ref yVelocity, 0.1f);
                trans.position = pos;
                if (yVelocity > -0.025f && yVelocity < 0.025f)
                {
                    break;
                }
                yield return null;
            }
        }

        // 入力許可
        InfMobileInputManager.Instance.Enable();

        yield return null;
    }

    /// <summary>
    /// Starts the slot and the camera move, and returns the slot object for the tutorial to use.
    /// </summary>
    public GameObject StartTutorial()
    {
        slot.Play();
        StartCoroutine(Focus());
        return slot.gameObject;
    }

    public override void UpdateRank(int rank)
    {
        if (elvSpaceSprite != null)
        {
            // Rank 0 hides the elevator space sprite; any other rank selects a sprite by name, for
            // example rank 3 gives "e_3".
            if (rank == 0)
            {
                elvSpaceSprite.Hide(true);
            }
            else
            {
                elvSpaceSprite.spriteId = elvSpaceSprite.GetSpriteIdByName("e_" + rank);
                elvSpaceSprite.Hide(false);
            }
        }

		if (frontL != null && frontR != null)
		{
			// Front sprites are renamed for every rank, rank 0 included, for example "left_0" and
			// "right_0".
			frontL.spriteId = frontL.GetSpriteIdByName("left_"+rank);
			frontR.spriteId = frontR.GetSpriteIdByName("right_"+rank);
		}
    }
}
