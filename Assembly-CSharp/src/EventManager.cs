/*
 * Runs a timed lottery that starts random floor events, with at most five running at once. Once
 * the business tutorial is done and outside battle mode, each Update checks whether the next
 * lottery time has passed. If it has, it runs one lottery per elapsed interval: a success plays a
 * sound and counts the event, and a failure schedules the next time. RestoreEventList replays
 * saved events and catches up on lotteries missed while away, and EndEvent lowers the shared
 * static count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameTables;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class EventManager : MonoBehaviour
{
    public static EventManager self = null;

    const int  MAX_EVENT = 5;    //イベント最大数
    /// <summary>
    /// Static, so it is shared with RestoreEventList and outlives any single manager instance. It
    /// rises with each started or restored event and is lowered only by EndEvent.
    /// </summary>
    static int eventCount;       //現在起きているイベント数

    public AudioClip seEvent;    //イベント発生

    private DateTime stTime;     //抽選判定開始時刻
    private bool     isSetTime;  //抽選判定開始時刻が設定されたかどうか

    private ApplicationData myAppData;
    private bool            isInit;

    public static EventManager Instance
    {
        get { return self; }
    }

    public static int EventCount
    {
        get { return eventCount; }
    }

    public DateTime StartTime
    {
        get { return stTime; }
        set { stTime = value; }
    }

    //----------------------------------------------------------
    // MonoBehaviour Functions
    //----------------------------------------------------------
    private void Awake()
    {
        if( self == null )
        {
            self = this;
        }

        myAppData = ApplicationDataManager.AppData;
    }

    // Use this for initialization
    private void Start( )
    {
        // The first time is set without saving to the database; RestoreEventList may later replace
        // it with the saved time.
        SetEventStartTime( false );
        isInit = true;
    }
    
    // Update is called once per frame
    private void Update( )
    {
        if( isInit )
        {
            //ビジネスチュートリアルが終わっていない場合は抽選を開始しない
            if( !TutorialManager.IsFinishBusinessTutorial() )
            {
                return;
            }

            //対戦モードの時は抽選を開始しない
            if( myAppData.IsBattleMode() )
            {
                return;
            }

            if( eventCount < MAX_EVENT )
            {
                // isSetTime is cleared after a successful event, so the next frame schedules and
                // saves a fresh time instead of running more lotteries.
                if( isSetTime )
                {
                    TimeSpan st = stTime - DateTime.Now;
                    if( (int)st.TotalSeconds < 0 )
                    {
                        // Integer division truncates toward zero. With a 60 s interval: 30 s late
                        // gives |0-1|=1 lottery, and 200 s late gives |-3-1|=4.
                        int cnt = (int)( st.TotalSeconds ) / GameParameter.Instance.EventLotterySecond - 1;
                        // The loop also stops once the cap is reached, so a long absence cannot
                        // push the count past five.
                        for (int i = 0; i < Mathf.Abs( cnt ) && eventCount < MAX_EVENT; i++)
                        {
                            StartEvent();
                        }
                    }
                }
                else
                {
                    SetEventStartTime( );
                }
            }
        }
    }

    /// <summary>
    /// 次回抽選開始時刻を設定する
    /// </summary>
    /// <param name="isSave">true: DBに保存する</param>
    private void SetEventStartTime(bool isSave = true)
    {
        stTime   = DateTime.Now.AddSeconds( GameParameter.Instance.EventLotterySecond );
        isSetTime = true;

        if( isSave )
        {
            CrazyTowerDatabaseHelper.Instance.InsertNextEventTime( stTime );
        }
    }

    /// <summary>
    /// 抽選処理
    /// </summary>
    private int EventLottery()
    {
        int floorCount = FloorManager.FloorCount;
        // Integer Random.Range excludes its upper bound, so no runs from 1 to FloorCount minus 1.
        int no         = UnityEngine.Random.Range( 1, floorCount );

        // The same offset is applied to FloorSeq in RestoreEventList.
        int floor = FloorManager.FloorOffset + no;

        FloorController fc = FloorManager.GetFloorController( floor );
        if( fc != null )
        {
            // A positive result means an event started; zero or less counts as a failed lottery.
            return fc.GeneratingEvent();
        }

        return 0;
    }

    //----------------------------------------------------------
    // Public Functions
    //----------------------------------------------------------

    public static void RestoreEventList()
    {
        List<EventData> evdatas = CrazyTowerDatabaseHelper.Instance.SelectEventData();

        int size = evdatas.Count;
        for (int i = 0; i < size; i++)
        {
            FloorController fc = FloorManager.GetFloorController( evdatas[i].FloorSeq + FloorManager.FloorOffset );
            if( fc != null )
            {
                int type = fc.PlayEvent( evdatas[i].ID );
                // Every saved event whose replay returns a positive type is counted.
                if( type > 0 )
                {
                    eventCount++;
                }
            }
        }

        if( TutorialManager.IsFinishBusinessTutorial() && Instance != null )
        {
            // The saved time is loaded only after the business tutorial and when a manager exists;
            // the catch-up below mirrors Update.
            Instance.StartTime = CrazyTowerDatabaseHelper.Instance.SelectNextEventTime();

            TimeSpan st = Instance.StartTime - DateTime.Now;
            if( (int)st.TotalSeconds < 0 )
            {
                int cnt = (int)( st.TotalSeconds ) / GameParameter.Instance.EventLotterySecond - 1;
                for( int i = 0; i < Mathf.Abs( cnt ) && eventCount < MAX_EVENT; i++ )
                {
                    Instance.StartEvent();
                }
            }
        }
    }

    private void StartEvent( )
    {
        int success = EventLottery();
        if( success > 0 )
        {
            BriterenSoundManager.playSe( seEvent );
            // Clearing isSetTime instead of setting a time lets Update choose the next time on a
            // later frame, with saving.
            isSetTime = false;
            eventCount++;
        }
        else
        {
            SetEventStartTime( );
        }
    }

    public void EndEvent( int floor )
    {
        eventCount--;
    }
}
