using UnityEngine;

public class InputManipulation : MonoBehaviour, InfMobileInputInterface
{
    private static InputManipulation self;

    private bool isTouch = false;

    // カメラの参照
    private Camera mainCamera;
    private Transform transformCamera;

    // 上下限
    private float maxY;
    private float minY;
    // tmp
    private float lowerY = 0.7f;
    private float higherY;
    // higherYからのオフセット
    private float higherOffsetY = 0.5f;

    // 1タップ慣性ブレーキ 
    private bool isAccelRemain = false;
    private float internalDecel;
    private float yDiff = 0;

    // 端に来たら戻す(オートスクロールとか名前気に入らん)
    private bool isCameraUpper = false;
    private bool isTouchUpper = false; // 慣性中なら端で戻らない
    private bool isCameraLower = false;

    private int prevFloorCount; // 4月後更新

    // 慣性カメラ速度制限
    private static readonly float yScrollMax = 90f;
    private static readonly float yScrollBrakeCoeff = 10f;
    public double cameraSensitivity = 0.01;
     // 初期カメラ位置
    private Vector3 initPos = new Vector3(0.0f, 0.7f, -10.0f);
    private Vector3 defaultCameraPosition = new Vector3(0.0f, 0.0f, -10.0f);

    // 更新フラグ
    private bool isUpdate = true;

    /// <summary>
    /// インスタンス
    /// </summary>
    public static InputManipulation Instance
    {
        get { return self; }
    }

    /// <summary>
    /// 入力中フラグ
    /// </summary>
    public bool IsTouch
    {
        get { return isTouch; }
    }

    /// <summary>
    /// 上限座標Y
    /// </summary>
    public float MaxY
    {
        get { return maxY; }
    }

    /// <summary>
    /// 上限座標Y static
    /// </summary>
    public static float MoveCameraMaxY
    {
        get
        {
            if (Instance == null)
            {
                return 0.0f;
            }

            return Instance.MaxY;
        }
    }

    /// <summary>
    /// 下限座標Y
    /// </summary>
    public float LowerY
    {
        get { return lowerY; }
    }

    /// <summary>
    /// 下限座標Y static
    /// </summary>
    public static float MoveCameraLowerY
    {
        get
        {
            if (Instance == null)
            {
                return 0.0f;
            }

            return Instance.LowerY;
        }
    }

    /// <summary>
    /// 基準座標Y(マックスオーバー時に戻る)
    /// </summary>
    public float HigherY
    {
        get { return higherY; }
    }

    /// <summary>
    /// 基準座標Y(マックスオーバー時に戻る) static
    /// </summary>
    public static float MoveCameraHigherY
    {
        get
        {
            if (Instance == null)
            {
                return 0.0f;
            }

            return Instance.HigherY;
        }
    }

    /// <summary>
    /// 上限オーバー時フラグ
    /// </summary>
    public bool IsCameraUpper
    {
        get
        {
            return isCameraUpper;
        }

        set
        {
            isCameraUpper = value;
        }
    }

    /// <summary>
    /// 下限オーバー時フラグ
    /// </summary>
    public bool IsCameraLower
    {
        get
        {
            return isCameraLower;
        }

        set
        {
            isCameraLower = value;
        }
    }


    /// <summary>
    /// 他の端末情報読み込み
    /// </summary>
    public struct AndroidDeviceScreenProperty
    {
        public float AndroidHeightResolution;
        public float AndroidDensity;
        public float AndroidDensityDPI;
    }

    // 他の端末情報読み込み
    AndroidDeviceScreenProperty AndroidDisplay = new AndroidDeviceScreenProperty();

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        if (self == null)
        {
            self = this;
        }

        InfMobileInputManager.Instance.addInputInterface(this);
        mainCamera = Camera.main;
        transformCamera = mainCamera.transform;
        transformCamera.position = initPos;
        defaultCameraPosition.y = lowerY;
        internalDecel = 0.0f;
        this.maxY = FloorManager.MaxFloorPosition();
        this.higherY = this.maxY - higherOffsetY;
        prevFloorCount = FloorManager.FloorCount; // 4月加筆分
        InitAndroidDisplayDeviceInfo(); // スクロールの感度変更対応
    }

    /// <summary>
    /// 削除時処理
    /// </summary>
    public void OnDestroy()
    {
        self = null;
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        if (!isUpdate)
        {
            return;
        }

        if (!mainCamera.enabled)
        {
            return;
        }


        if (prevFloorCount != FloorManager.FloorCount) // 最大座標到達
        {
            this.maxY = FloorManager.MaxFloorPosition();
            this.higherY = this.maxY - higherOffsetY;
            prevFloorCount = FloorManager.FloorCount;
        }

        Vector3 cameraPos = transformCamera.position;

        // 慣性運動
        if (this.isAccelRemain)
        {
            float cameraV = cameraPos.y; // tmp
            if (this.yDiff > 0)
            {
                if (cameraPos.y > lowerY) // ロワーY定数(基準カメラポジ)
                {
                    float decel = this.yDiff / 150.0f; // 4月後変更
                    if (prevFloorCount < 13)
                    {
                        decel = this.yDiff / (prevFloorCount * 10); // 13以下は慣性を弱める
                    }

                    if (decel < 0.0f)
                    {
                        decel = 0.0f;
                    }

                    this.internalDecel = decel * yScrollBrakeCoeff;
                    if (this.internalDecel < 0.0f)
                    {
                        this.internalDecel = 0.0f;
                    }

                    this.yDiff = this.yDiff - this.internalDecel;
                }

                if ((this.yDiff / 200.0f) < 0.001f || cameraPos.y < lowerY)
                {
                    stopCameraAndResetVariable();
                    if (cameraPos.y < lowerY)
                    {
                        isCameraLower = true;
                    }
                }
            }
            else if (this.yDiff < 0)
            {
                float decel = this.yDiff / 150.0f;
                if (prevFloorCount < 13)
                {
                    decel = this.yDiff / (prevFloorCount * 10); // 13以下は慣性を弱める
                }

                if (decel > 0.0f)
                {
                    decel = 0.0f;
                }

                this.internalDecel = decel * yScrollBrakeCoeff;
                this.yDiff = this.yDiff - this.internalDecel;

                if ((this.yDiff / 200.0f) > -0.001f || cameraPos.y > higherY)
                {
                    stopCameraAndResetVariable();
                    if (cameraPos.y > higherY)
                    {
                        isCameraUpper = true;
                    }
                }
            }
            else
            {
                stopCameraAndResetVariable();
            }

            cameraV -= this.yDiff / 200.0f;
            cameraPos.y = cameraV;
            transformCamera.position = cameraPos;
        }

        // 限界座標判定
        if (cameraPos.y < minY)
        {
            stopCameraAndResetVariable();
            cameraPos.y = minY;
            transformCamera.position = cameraPos;
        }
        else if (cameraPos.y > maxY)
        {
            stopCameraAndResetVariable();
            cameraPos.y = maxY;
            transformCamera.position = cameraPos;
        }

        // 現状ちょっとカクついて戻る動きになっている
        if (!isTouch)
        {
            if (isCameraLower)
            {
                float compulsionY = cameraPos.y;
                float snapMarginY = 0.01f; // ちょっと足らない分を補填

                if (compulsionY + snapMarginY >= lowerY)
                {
                    transformCamera.position = defaultCameraPosition;
                    isCameraLower = false;
                }
                else
                {
                    float miniMoveV = defaultCameraPosition.y - compulsionY;
                    // (刻み幅)
                    transformCamera.position = new Vector3(0.0f, compulsionY + (miniMoveV / 6.0f), -10f);
                }
            }
            else if (isCameraUpper)
            {
                float snapMarginY = 0.01f; // ちょっと足らない分を補填

                if (cameraPos.y - snapMarginY <= higherY)
                {
                    cameraPos.y = higherY;
                    transformCamera.position = cameraPos;
                    isCameraUpper = false;
                }
                else
                {
                    float miniMoveV = cameraPos.y - higherY;
                    cameraPos.y = cameraPos.y - (miniMoveV / 6.0f);
                    transformCamera.position = cameraPos;
                }
            }
        }
    }

    /// <summary>
    /// 慣性変数リセット
    /// </summary>
    private void stopCameraAndResetVariable()
    {
        this.yDiff = 0;
        this.internalDecel = 0f;
        this.isAccelRemain = false;
    }

    /// <summary>
    /// InputDevice イベントトリガー集
    /// </summary>
    /// <param name="pos">Position.</param>
    public void inputTouchDown(Vector2 pos)
    {
        isTouch = true;
        this.maxY = FloorManager.MaxFloorPosition(); // フロアを建てていたときのために記載
        this.higherY = this.maxY - higherOffsetY; // 建てた分上限を上げる
        stopCameraAndResetVariable();
    }

    /// <summary>
    /// inputTouchMove
    /// </summary>
    /// <param name="pos">Position.</param>
    public void inputTouchMove(Vector2 pos)
    {
    }

    /// <summary>
    /// inputTouchMoveDelta
    /// </summary>
    /// <param name="pos">Position.</param>
    public void inputTouchMoveDelta(Vector2 pos)
    {
        isAccelRemain = false;

        // 画面タッチによる慣性スクロール
        yDiff = pos.y;
        if (pos.y > yScrollMax)
        {
            yDiff = yScrollMax;
        }
        else if (pos.y < -yScrollMax)
        {
            yDiff = -yScrollMax;
        }

        // 高さ差分算出 高さ1024ピクセル前提の当初（カメラy=0.5、カメラサイズ 5.0）2.5割る512
        Vector3 cameraPos = transformCamera.position;
        cameraPos.y = cameraPos.y - yDiff * 0.2f * (float)cameraSensitivity;

        transformCamera.position = cameraPos;
        if (transformCamera.position.y > higherY)
        {
            isTouchUpper = true;
        }
    }

    /// <summary>
    /// inputTouchEnd
    /// </summary>
    /// <param name="pos">Position.</param>
    public void inputTouchEnd(Vector2 pos)
    {
        if (Mathf.Abs(this.yDiff) > 0.00f)
        {
            this.isAccelRemain = true;
        }
        else
        {
            this.isAccelRemain = false;
        }

        if (transformCamera.position.y < lowerY)
        {
            isCameraLower = true;
        }

        if (isTouchUpper)
        {
            if (transformCamera.position.y > higherY)
            {
                isCameraUpper = true;
            }
        }
        isTouchUpper = false;

        isTouch = false;
    }

    /// <summary>
    /// InputDevice イベントトリガー集
    /// </summary>
    /// <param name="pos">Position.</param>
    public void inputTouchCancel(Vector2 pos)
    {
    }

    /// <summary>
    /// InputDevice イベントトリガー集
    /// </summary>
    /// <param name="pos">Position.</param>
    public void inputTouchTap(Vector2 pos)
    {
    }

    /// <summary>
    /// InputDevice イベントトリガー集
    /// </summary>
    /// <param name="dist">Dist.</param>
    public void inputTouchPinch(float dist)
    {
    }

    /// <summary>
    /// InputDevice イベントトリガー集
    /// </summary>
    /// <param name="pos">Position.</param>
    public void inputTouchFlick(Vector2 pos)
    {
    }
    
    /// <summary>
    /// InputDevice イベントトリガー集
    /// </summary>
    public void inputTouchBackButton()
    {
    }
    
    /// <summary>
    /// InputDevice イベントトリガー集
    /// </summary>
    /// <param name="isEnabled">True if is enabled.</param>
    public void inputEnabled(bool isEnabled)
    {
        isUpdate = isEnabled;
    }

    // 外部から座標を強制的に移動させる

    // マックスまで戻したいとき
    public void CompulsionUpperMovePosition()
    {
        Vector3 cameraPos = transformCamera.position;

        // これでマックスすれ
        this.maxY = FloorManager.MaxFloorPosition();
        this.higherY = this.maxY - higherOffsetY;

        cameraPos.y = higherY;
        transformCamera.position = cameraPos;
    }

    // ロワーだけ戻したいとき
    public void CompulsionLowerMovePosition()
    {
        Vector3 cameraPos = transformCamera.position;
        cameraPos.y = lowerY;
        transformCamera.position = cameraPos;
    }

    /// <summary>
    /// 他端末情報読み込み
    /// </summary>
    private void InitAndroidDisplayDeviceInfo()
    {
#if UNITY_ANDROID
        using (AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaClass DisplayMetricsCls = new AndroidJavaClass("android.util.DisplayMetrics"))
        using (AndroidJavaObject DisplayMetrics = new AndroidJavaObject("android.util.DisplayMetrics"))
        using (AndroidJavaObject currentActivityObject = Player.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject windowManager = currentActivityObject.Call<AndroidJavaObject>("getWindowManager"))
        using (AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
        {
            display.Call("getMetrics", DisplayMetrics);

            this.AndroidDisplay.AndroidDensity = DisplayMetrics.Get<float>("density");
            this.AndroidDisplay.AndroidDensityDPI = DisplayMetrics.Get<int>("densityDpi");
            this.AndroidDisplay.AndroidHeightResolution = DisplayMetrics.Get<int>("heightPixels");
        }

        // 実機テストでY=-10になるスクロール幅を調べる
        // ギャラクシー 2560 -10
        // Xperia 3120 -14.5
        // nexus7 1280 -5.7
        // HtcOne 1794 -8.7
        // Arrows 2048 -9.3
        // nexusPlayer 720 -0.5 -1
        // これ用に1平方インチ当たりのピクセル数指数から垂直方向のUnity座標を指数化算出
        double fixUnityScreenHeight = this.AndroidDisplay.AndroidDensityDPI * -0.02291667 + 40.3333;

        this.cameraSensitivity = fixUnityScreenHeight / 1000;
#endif
    }
}
