// Stand-in for EZ GUI's controls: IUIObject, POINTER_INFO, AutoSpriteControlBase, UIButton,
// UIListButton, UIStateToggleBtn and UIPanel. A tap (EZInput.Tap) calls the input delegates with
// TAP, then scriptWithMethodToInvoke.Invoke(methodToInvoke, 0).
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }
	public INPUT_EVENT evt;
}

public interface IUIObject
{
	bool controlIsEnabled { get; set; }
	void AddInputDelegate(EZInputDelegate del);
}

public interface IUIListObject
{
}

public abstract class AutoSpriteControlBase : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public SpriteText spriteText;
	[SerializeField] bool m_controlIsEnabled = true;
	[SerializeField] bool hidden;
	[SerializeField] string text = "";
	[System.NonSerialized] EZInputDelegate inputDelegate;

	public bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }

	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

	public string Text
	{
		get { return spriteText != null ? spriteText.Text : text; }
		set
		{
			text = value ?? "";
			if (spriteText == null) spriteText = GetComponentInChildren<SpriteText>();
			if (spriteText != null) spriteText.Text = text;
		}
	}

	public virtual void Hide(bool tf)
	{
		hidden = tf;
		if (spriteText != null) spriteText.Hide(tf);
	}

	public bool IsHidden() { return hidden; }

	// Called by EZInput.Tap once the control has taken the tap.
	internal void Tapped()
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		if (inputDelegate != null) inputDelegate(ref ptr);
		OnTap();
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
	}

	protected virtual void OnTap() { }
}

public class UIButton : AutoSpriteControlBase
{
	public Color color = Color.white;
	public float width;
	public float height;
	public int state;

	public Color Color { get { return color; } set { color = value; } }
	public void Setup(float w, float h) { width = w; height = h; }
	public void SetState(int s) { state = s; }
}

// A button that is an item of a UIScrollList; a tap selects it in its list.
public class UIListButton : UIButton, IUIListObject
{
	protected override void OnTap()
	{
		Transform p = transform.parent;
		UIScrollList list = p != null ? p.GetComponent<UIScrollList>() : null;
		if (list != null) list.SelectItem(gameObject);
	}
}

// A button with states 0..stateCount-1; a tap advances to the next state.
public class UIStateToggleBtn : AutoSpriteControlBase
{
	public int defaultState;
	public int stateCount = 2;
	[SerializeField] int curState;

	public void SetToggleState(int s) { curState = s; }
	protected override void OnTap() { curState = (curState + 1) % stateCount; }
}

public class UIPanel : MonoBehaviour
{
}

// Host hook: taps the control on go, if it is shown, enabled, its collider (if any) enabled and
// its GameObject and parents active. Returns false when nothing took the tap.
public static class EZInput
{
	public static bool Tap(GameObject go)
	{
		if (go == null) return false;
		if (!go.active) return false;
		AutoSpriteControlBase c = go.GetComponent<AutoSpriteControlBase>();
		if (c == null || !c.enabled || !c.controlIsEnabled || c.IsHidden()) return false;
		Collider col = c.collider;
		if (col != null && !col.enabled) return false;
		c.Tapped();
		return true;
	}
}
