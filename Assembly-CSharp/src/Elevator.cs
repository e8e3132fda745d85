/*
 * Drives the elevator car: it moves the car's local Y toward a target floor's position at a speed
 * set by its upgrade level, can drag the main camera along, and shows the target floor number on a
 * child label. A caller runs SetupMove with a target floor, then calls Move each frame until
 * IsMove turns false. Reset puts the car back at floor 0 at the local origin. The speed and wait
 * arrays are indexed by level minus one, so each needs at least as many entries as the highest
 * level used.
 */
using UnityEngine;

/// <summary>
/// エレベータ
/// </summary>
public class Elevator : MonoBehaviour
{
    /// <summary>
    /// Per-level divisor of FloorHeight in SetupMove, so a larger entry means a slower car.
    /// </summary>
    public float[] speed;
    public float[] wait;

    private tk2dSprite sprite;
    private SpriteText label;

    private Transform mTransform;
    private Transform cameraTransform;

    private bool  isMove;
    private float mMoveSpeed;

    /// <summary>
    /// Level is 1-based; level 1 reads index 0 of speed and wait.
    /// </summary>
    private int   mLevel       = 1;
    private int   mFloor;
    private float targetPosY;

    private bool isMovingUp;	//trueで上方向移動
    private bool isFocusCamera;

    public float WaitTime
    {
        get
        {
            int idx = mLevel - 1;
            return wait[idx];
        }
    }

    public bool IsMove
    {
        get { return isMove; }
    }

    public bool IsFocusCamera
    {
        get { return isFocusCamera; }
        set { isFocusCamera = value; }
    }

    //----------------------------------------------------------
    // MonoBehaviour Functions
    //----------------------------------------------------------

    private void Awake()
    {
        mTransform = transform;

        if (sprite == null)
        {
            sprite = GetComponent<tk2dSprite>();
        }

        if( label == null )
        {
            // Expects a child named TargetFloor with a SpriteText; Hide and SetupMove use label
            // without null checks.
            label = mTransform.Find( "TargetFloor" ).GetComponent<SpriteText>();
        }
    }

//----------------------------------------------------------
// Public Functions
//----------------------------------------------------------

    public void InitSetting( int level )
    {
        UpgradeElevator( level );

        // The upgrade comes first so the sprite and level are set before the car snaps back to
        // floor 0.
        Reset();
    }

    public void Reset()
    {
        mFloor = 0;

        isMove  = false;
        isMovingUp = false;

        mTransform.localPosition = Vector3.zero;
    }

    public void UpgradeElevator(int level)
    {
        if (sprite != null)
        {
            // Level 2 selects the sprite named elv2.
            string spriteName = string.Format( "elv{0:D}", level );
            sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
        }

        mLevel = level;
    }

    public void Hide( bool isHidden )
    {
        sprite.Hide( isHidden );
        label.Hide( isHidden );
    }

    //----------------------------------------------------------
    // move function
    //----------------------------------------------------------
    public void SetupMove( int target )
    {
        cameraTransform = Camera.main.transform;

        int idx = mLevel - 1;
        // Gives units per second: a FloorHeight of 100 and a speed entry of 0.5 yields 200, so one
        // floor takes half a second.
        mMoveSpeed = FloorManager.FloorHeight / speed[idx];

        targetPosY = FloorManager.CalcFloorPosition( target );

        // target is 0-based and the label shows it plus one, so target 0 reads 1.
        int targetDisp = target + 1;
        label.Text = targetDisp.ToString();

        // A target equal to the current floor takes the downward path: MoveDown steps below the
        // target, then snaps back to it and stops on the first frame.
        if( target > mFloor )
        {
            isMovingUp = true;
        }
        else
        {
            isMovingUp = false;
        }

        // mFloor is updated at setup rather than on arrival, so the next SetupMove compares
        // against this target.
        mFloor = target;

        isMove = true;
    }

    public void Move()
    {
        if( isMovingUp )
        {
            MoveUp( );
        }
        else
        {
            MoveDown();
        }
    }

    public bool MoveUp()
    {
        Vector3 pos = mTransform.localPosition;

        float distance = mMoveSpeed * Time.deltaTime;
        
        pos.y += distance;

        mTransform.localPosition = pos;

        if (cameraTransform != null && isFocusCamera)
        {
            Vector3 cameraPos = cameraTransform.localPosition;
            cameraPos.y += distance;
            // Going up, the camera stops at the upper limit but stays focused. Going down,
            // reaching the lower limit also clears isFocusCamera.
            if (cameraPos.y > InputManipulation.MoveCameraHigherY)
            {
                cameraPos.y = InputManipulation.MoveCameraHigherY;
            }
            cameraTransform.localPosition = cameraPos;
        }

        // Overshoot is clamped to the target, so the car never ends past it. The return value is
        // true only on the arrival frame.
        if (pos.y > targetPosY)
        {
            pos.y = targetPosY;
            mTransform.localPosition = pos;

            isMove = false;

            return true;
        }

        return false;
    }

    public bool MoveDown()
    {
        Vector3 pos = mTransform.localPosition;

        float distance = mMoveSpeed * Time.deltaTime;

        pos.y -= distance;

        mTransform.localPosition = pos;

        if (cameraTransform != null && isFocusCamera)
        {
            Vector3 cameraPos = cameraTransform.localPosition;
            cameraPos.y -= distance;
            if (cameraPos.y < InputManipulation.MoveCameraLowerY)
            {
                cameraPos.y   = InputManipulation.MoveCameraLowerY;
                isFocusCamera = false;
            }
            cameraTransform.localPosition = cameraPos;
        }

        if (pos.y < targetPosY)
        {
            pos.y = targetPosY;
            mTransform.localPosition = pos;

            isMove = false;

            return true;
        }

        return false;
    }

    public void Focus()
    {
        Transform cameraTrans = Camera.main.transform;
        if (cameraTrans != null)
        {
            isFocusCamera = true;

            float posY = mTransform.localPosition.y;
            // Clamps the camera into the range from MoveCameraLowerY to MoveCameraHigherY.
            if (posY < InputManipulation.MoveCameraLowerY)
            {
                posY = InputManipulation.MoveCameraLowerY;
            }
            else if (posY > InputManipulation.MoveCameraHigherY)
            {
                posY = InputManipulation.MoveCameraHigherY;
            }

            Vector3 cameraPos = cameraTrans.localPosition;
            cameraPos.y = posY;
            cameraTrans.localPosition = cameraPos;
        }
    }
}
