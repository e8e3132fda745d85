/*
 * Swaps the rocket arm's sprites to match two upgrade levels read from ApplicationData, and plays
 * its hit sound and legacy animation clips on request. Awake caches the Animation component and
 * the app data. Start and every Update then call CheckUpgrade, which re-skins only when a level
 * differs from the one last applied. isHit is raised by HitEvent and cleared only by Reset, so
 * callers poll IsHit between those two calls.
 */
using UnityEngine;

/// <summary>
/// ロケットアームコントローラ
/// </summary>
public class ArmController : MonoBehaviour
{
    public AudioClip seHit;

    private bool isHit;

    public bool IsHit
    {
        get { return isHit; }
    }

    public tk2dSprite[] parts;
    public tk2dSprite   tank;

    private Animation       myAnimation;

    private ApplicationData myAppData;

    //強化状態記憶用
    private int preChargeLevel;
    /// <summary>
    /// Both start at 0, so a stored level of 0 triggers no sprite swap on the first check; any
    /// other level does.
    /// </summary>
    private int preCostLevel;

    //----------------------------------------------------------
    // MonoBehaviour Functions
    //----------------------------------------------------------

    private void Awake()
    {
        if( myAnimation == null )
        {
            // Uses the legacy Animation component on this GameObject. It stays null if none is
            // attached, and every animation call then does nothing.
            myAnimation = animation;
        }

        myAppData = ApplicationDataManager.AppData;
    }

    // Use this for initialization
    private void Start()
    {
        CheckUpgrade();
    }

    // Update is called once per frame
    private void Update()
    {
        CheckUpgrade();
    }

//----------------------------------------------------------
// Public Functions
//----------------------------------------------------------

    public void HitEvent( )
    {
        isHit = true;

        BriterenSoundManager.playSe(seHit);
    }

    public void Reset()
    {
        isHit = false;
    }

    public void NextAnimation( string animName )
    {
        PlayAnimation( animName, 1.0f, WrapMode.Once );
    }

    public void PlayAnimation( string animName, float animSpeed = 1.0f, WrapMode mode = WrapMode.Once )
    {
        // Skips an empty name, a clip the component lacks, or a clip already playing, so repeated
        // calls don't restart it.
        if( myAnimation != null && animName != string.Empty && myAnimation[animName] != null && !myAnimation.IsPlaying( animName ) )
        {
            // Clip speed scales with the global game speed: animSpeed 1.0 at GameSpeed 2 plays at
            // 2.0.
            myAnimation[animName].speed = animSpeed * CrazyTower.GameSpeed;

            myAnimation.wrapMode = mode;

            myAnimation.Play( animName );
        }
    }

    /// <summary>
    /// アップグレードチェック
    /// </summary>
    private void CheckUpgrade()
    {
        if( myAppData != null )
        {
            //充填: アイテム受け渡しライン
            if( preChargeLevel != myAppData.BattleItemChargeLevel )
            {
                // Storing the level right after the swap means each change is applied once, not on
                // every frame.
                UpgradeCharge( myAppData.BattleItemChargeLevel );
                preChargeLevel = myAppData.BattleItemChargeLevel;
            }

            //節約: ゴンドラ
            if( preCostLevel != myAppData.BattleItemCostLevel )
            {
                UpgradeCost( myAppData.BattleItemCostLevel );
                preCostLevel = myAppData.BattleItemCostLevel;
            }
        }
    }

    /// <summary>
    /// 充填強化
    /// </summary>
    private void UpgradeCharge( int level )
    {
        for (int i = 0, length = parts.Length; i < length; i++)
        {
            if( parts[i] != null )
            {
                // The sprite name is the part's own object name plus the level, so a part named
                // arm at level 3 looks up arm3. Renaming the GameObject breaks the lookup. The
                // name itself never changes here, because only spriteId is replaced.
                string partName = string.Format( "{0:S}{1:D}", parts[i].name, level );
                parts[i].spriteId = parts[i].GetSpriteIdByName( partName );
            }
        }
    }

    /// <summary>
    /// 節約強化
    /// </summary>
    private void UpgradeCost( int level )
    {
        // The tank follows the same name-plus-level rule, keyed on the cost level.
        if( tank != null )
        {
            string spriteName = string.Format("{0:S}{1:D}", tank.name, level );
            tank.spriteId = tank.GetSpriteIdByName( spriteName );
        }
    }

//----------------------------------------------------------
// MonoBehaviour Functions
//----------------------------------------------------------

    private void OnBecameVisible()
    {
        if( myAnimation != null )
        {
            // Animation runs only while a renderer is on screen; OnBecameInvisible turns it off
            // again.
            myAnimation.enabled = true;
        }
    }

    private void OnBecameInvisible()
    {
        if( myAnimation != null )
        {
            myAnimation.enabled = false;
        }
    }
}
