/*
 * Holds one floor event made of a criminal avatar and a target avatar, built from an EventData
 * row. Setup checks that the floor can supply enough existing avatars. It then creates or borrows
 * each avatar, places it under the floor's transform, and applies its direction, equipment and
 * looping animation. Complete pays the event's jewels and shows a message. Reset returns borrowed
 * avatars to their saved positions or sends created ones to the pool, tells EventManager the event
 * ended, and allows Setup again.
 */
using UnityEngine;

public class EventParameter : MonoBehaviour
{
    //発生した階
    private int mFloor;

    //イベントに参加するアバター
    //MEMO
    // 今後、増える可能性を考え、List別で生成する.
    private GameObject criminal;        //犯罪者
    private GameObject target;          //ターゲット

    /// <summary>
    /// World positions of borrowed avatars, restored by Reset.
    /// </summary>
    private Vector3    originCriminal;
    private Vector3    originTarget;

    /// <summary>
    /// True when equipment was put on, so Reset knows to undo it.
    /// </summary>
    private bool       isEquipCriminal;
    private bool       isEquipTarget;

    private EventData eventData;

    private bool isSetup;

    /// <summary>
    /// World position of the criminal after placement; it stays zero until a Setup succeeds.
    /// </summary>
    public  Vector3 jewelPos = Vector3.zero;

    /// <summary>
    /// Vipフロアの個数から発動可能かチェック
    /// </summary>
    private bool IsConditionCheck(EventData evd, int _floor)
    {
        int vipCnt = 0;
        // Type 2 borrows an existing floor avatar, and each such role needs one usable avatar on
        // the floor. With both roles type 2 and GetUseEventNum returning 1, the check fails.
        if( evd.CriminalType == 2 )
        {
            vipCnt++;
        }

        if( evd.TargetType == 2 )
        {
            vipCnt++;
        }

        int useEvNum = FloorManager.Instance.GetUseEventNum( _floor );
        if( vipCnt > useEvNum )
        {
            return false;
        }

        return true;
    }

    public bool Setup(int _floor, EventData _eventData, Transform floorTransform )
    {
        // Only one event at a time; Reset clears isSetup.
        if( isSetup )
        {
            return false;
        }

        if( !IsConditionCheck( _eventData, _floor ) )
        {
            return false;
        }

        // mFloor must be set before CreateEventAvatar, which reads it when borrowing avatars.
        mFloor    = _floor;
        eventData = _eventData;
        
        //犯罪者を生成する
        criminal = CreateEventAvatar( eventData, floorTransform );
        // A criminal is required, so a criminal type of 0 always fails Setup, with nothing created
        // yet. A missing target is allowed.
        if( criminal == null )
        {
            return false;
        }

        //ターゲットを生成する
        target = CreateEventAvatar( eventData, floorTransform, true );

        if( criminal != null )
        {
            jewelPos = criminal.transform.position;
        }

        isSetup = true;

        return true;
    }

    /// <summary>
    /// イベント発生アバターを生成する
    /// </summary>
    /// <returns>イベント発生アバター</returns>
    private GameObject CreateEventAvatar(EventData eventData, Transform floorTransform, bool isTarget = false)
    {
        int    type;
        int    gender;

        if( isTarget )
        {
            type = eventData.TargetType;
            gender = eventData.TargetGender;
        }
        else
        {
            type = eventData.CriminalType;
            gender = eventData.CriminalGender;
        }

        GameObject obj = null;

        switch( type )
        {
            case 0:
                //変化がない
                break;

            case 1:
                //ランダムで追加する
                obj = AvatarManager.CreateAvatar( false, gender );
                if( obj != null )
                {
                    if( isTarget )
                    {
                        obj.name = "TargetlEventAvatar";
                    }
                    else
                    {
                        obj.name = "CriminalEventAvatar";
                    }
                }
                break;

            case 2:
                //既存のアバターを使用
                obj = FloorManager.Instance.GetBelongAvatar( mFloor );
                if( obj != null )
                {
                    if( isTarget )
                    {
                        originTarget = obj.transform.position;
                    }
                    else
                    {
                        originCriminal = obj.transform.position;
                    }
                }
                break;

            default:
                Debug.Log( "None Type: " + type );
                break;
        }

        if( obj != null )
        {
            //アバターのセットアップ
            Vector3 pos;
            if( isTarget )
            {
                SetupEventAvatar( obj, eventData.TargetDir, eventData.TargetEquip, eventData.TargetAnim, ref isEquipTarget );
                pos = eventData.TargetPos;
            }
            else
            {
                SetupEventAvatar( obj, eventData.CriminalDir, eventData.CriminalEquip, eventData.CriminalAnim, ref isEquipCriminal );
                pos = eventData.CriminalPos;
            }

            // Parenting to the floor makes EventData positions local to that floor.
            obj.transform.parent        = floorTransform;
            obj.transform.localPosition = Vector3.zero + pos;
        }
        
        return obj;
    }

    /// <summary>
    /// 髪色、アニメーションの設定
    /// </summary>
    /// <param name="obj">設定対象アバター</param>
    /// <param name="dir">向き: AnimationConst</param>
    /// <param name="equip">装備: AvatarEquipmentに存在する名称</param>
    /// <param name="anim">アニメーション名</param>
    private void SetupEventAvatar(GameObject obj, int dir, string equip, string anim, ref bool equipFlag)
    {
        if( obj != null )
        {
            AvatarController ac = obj.GetComponent<AvatarController>();
            if( ac != null )
            {
                ac.SetDirection( dir );

                // Cleared first so a flag from an earlier event never carries into this one.
                equipFlag = false;
                AvatarEquipmentData ae = AvatarLibrary.GetAvatarEquipmentData( equip );
                if( ae != null )
                {
                    ac.EquipParts( ae );

                    equipFlag = true;
                }

                // Loop mode holds the event pose until Reset plays wait.
                ac.PlayAnimation( anim, false, 1.0f, WrapMode.Loop );
            }
        }
    }

    //成功した場合
    public void Complete()
    {
        if( eventData != null )
        {
            // Complete only pays and announces; the avatars and the event count are left to Reset.
            int getJewel = eventData.GetJewel;

            ApplicationDataManager.AppData.AddJewel( getJewel, -10, true );

            string text = LanguageLibrary.GetText( "CompleteEvent" );
            text = string.Format( text, getJewel );

            UIController.Instance.SetMarquee( text );
        }
    }
    
    //失敗した場合
    public void Reset()
    {
        if( criminal != null )
        {
            // Borrowed avatars are moved back, not destroyed, since they still belong to the
            // floor.
            if( eventData.CriminalType == 2 )
            {
                criminal.transform.position = originCriminal;

                AvatarController ac = criminal.GetComponent<AvatarController>();
                if( ac != null )
                {
                    if( isEquipCriminal )
                    {
                        ac.UndoEquipParts();
                    }
                    ac.PlayAnimation( "wait", true, 1.0f, WrapMode.Loop );
                }
            }
            else
            {
                // Avatars created for the event go back to the object pool.
                ObjectPoolManager.DestroyPooled( criminal, true );
            }
        }

        if( target != null )
        {
            if( eventData.TargetType == 2 )
            {
                target.transform.position = originTarget;

                AvatarController ac = target.GetComponent<AvatarController>();
                if( ac != null )
                {
                    if( isEquipTarget )
                    {
                        ac.UndoEquipParts();
                    }
                    ac.PlayAnimation( "wait", true, 1.0f, WrapMode.Loop );
                }
            }
            else
            {
                ObjectPoolManager.DestroyPooled( target, true );
            }
        }

        // Runs on every Reset, so EventManager's count drops by one with each call.
        EventManager.Instance.EndEvent( mFloor );

        // Pool Completed.
        // Setup Switch refresh!
        isSetup = false;
    }


}
