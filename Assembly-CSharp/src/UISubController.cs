/*
 * Serves as the abstract base for menu panels. Awake caches the UIPanel and clears isInit, and
 * Start finds the shared popup by its fixed scene path. Subclasses override the empty lifecycle
 * hooks, while Enable and Disable toggle isInit. CloseMenu and EndMenu forward to the UIController
 * singleton, and the popup button handlers call popup.Call.
 */
using UnityEngine;

/// <summary>
/// サブコントローラー
/// </summary>
public abstract class UISubController : MonoBehaviour
{
	public bool isDebug = false;
	public GameObject poolPrefab;
	/// <summary>
	/// SetupLabels uses each label's object name as its text key. DeleteLabels clears and deletes
	/// every non-null label.
	/// </summary>
	public SpriteText[] labels;
	
	protected UIPopUpMenu popup = null;
	protected bool isInit;					// 初期化判定
	protected UIPanel panel;
	
	protected GameObject markObject;
	
	protected virtual void Awake()
	{
		if( panel == null ) {
			panel = GetComponent<UIPanel>();
		}
		isInit = false;
	}
	
	void Start()
	{
		// ポップアップを探す
		if( popup == null ) {
			// The leading slash means the lookup starts from a root object named UIController.
			GameObject obj = GameObject.Find( "/UIController/PopUpMenu" );
			if( obj != null ) {
				popup = obj.GetComponent<UIPopUpMenu>();
			}
		}
	}
	
	// チュートリアルチェック
	protected virtual void CheckTutorial()
	{
	}
	
	// 言語のチェック
	private void SetupLabels()
	{
		if( labels != null ) {
			foreach( var item in labels ) {
				if( item != null ) {
					item.Text = LanguageLibrary.GetText( item.name );
				}
			}
		}
	}
	
	// 各グラフィックのdeleteを呼び出す
	private void DeleteLabels()
	{
		if( labels != null ) {
			foreach( var item in labels ) {
				if( item != null ) {
					item.Text = string.Empty;
					item.Delete();
				}
			}
		}
	}
	
	
	// 開始準備
	public virtual void Init(){}
	
	// 終了
	public virtual void Close(){}
	
	// UIコントローラーからに強制終了
	public virtual void End(){}
	
	// 有効
	public virtual void Enable(){ isInit = true; }
	
	// 無効
	public virtual void Disable(){ isInit = false; }
	
	// 復帰処理
	public virtual void Reset(){}
	
	// メニューを閉じる
	protected void CloseMenu()
	{
		UIController.Instance.CloseMenu();
	}
	
	/// <summary>
	/// The default id of -1 is passed to the controller unchanged.
	/// </summary>
	protected void EndMenu( int id = -1 )
	{
		UIController.Instance.EndMenu( id );
	}
	
	// ポップアップの決定ボタン
	protected virtual void TapPopUpNextButton()
	{
		// 無効にする
		popup.Call();
	}
	
	// ポップアップのBackボタン
	protected virtual void TapPopUpBackButton()
	{
		// 無効
		popup.Call();
	}
	
	// ポップアップCloseボタン
	protected virtual void TapPopUpCloseButton()
	{
		// 正常に終了した
		popup.Call();
	}
}
