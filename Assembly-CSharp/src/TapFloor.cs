/*
 * Links a tappable floor button to a FloorController: Awake clears the button's own method hook,
 * SetEvent registers TapFloorEvent as an input delegate, and a tap passes Index to TapFloorButton
 * unless a menu is open.
 */
using UnityEngine;

public class TapFloor : MonoBehaviour 
{
	public int Index;

	private FloorController floorController;

	private UIButton uiButton;

	//スクリプトアタッチ時に行う
	private void Awake()
	{
		uiButton = GetComponent<UIButton> ();

		//イベント管理の必要性がないため使用しない
		uiButton.scriptWithMethodToInvoke = null;
		// With both fields cleared, the button invokes nothing by itself; taps reach this class
		// only through the delegate that SetEvent adds.
		uiButton.methodToInvoke = string.Empty;
	}

	public void SetEvent()
	{
		IUIObject uiObject = (IUIObject)GetComponent (typeof(IUIObject));
		uiObject.AddInputDelegate (TapFloorEvent);
	}

	private void TapFloorEvent(ref POINTER_INFO ptr)
	{
		if (UIController.Instance != null &&
			UIController.Instance.IsOpenMenu ()) {
			//エリア拡張メニューを開いている場合は対象のイベントを受け取らない
			return;
		}

		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			// floorController must be set with SetFloorController before the first tap.
			floorController.TapFloorButton (Index);
		}
    }

	public void SetFloorController( FloorController _floorController)
	{
		floorController = _floorController;
	}

	public void SetIndex(int _index)
	{
		Index = _index;
	}

    // 階を追加
    public void BuildFloor()
    {
        UIController.Instance.CallMenu("BuildMenuPanel", 0, true, false, true);
    }
}
