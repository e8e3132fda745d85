using UnityEngine;

/// <summary>
/// A button that, when tapped, starts the owner's coroutine of the given name with its index.
/// </summary>
public class UICustomButton : UIButton
{
	private int index;
	private MonoBehaviour owner;
	private string coroutine;
	private UIScrollList scrollList;		// the list the button scrolls with

	public void CustomSetup( int _index, MonoBehaviour _owner, string _coroutine )
	{
		index = _index;
		owner = _owner;
		coroutine = _coroutine;
		scriptWithMethodToInvoke = this;
		methodToInvoke = "CustomTap";
	}

	public void CustomSetScrollList( UIScrollList list )
	{
		scrollList = list;
	}

	private void CustomTap()
	{
		owner.StartCoroutine( coroutine, index );
	}
}
