using UnityEngine;

/// <summary>
/// A button of the add-resident menu with its jewel price; a tap calls the owner's method.
/// </summary>
public class UIAddAvatarButton : MonoBehaviour
{
	public int price = 0;
	public UIButton button;
	public SpriteText priceLabel;

	public int Price
	{
		get { return price; }
	}

	public void InitSetting( MonoBehaviour src, string method )
	{
		button.scriptWithMethodToInvoke = src;
		button.methodToInvoke = method;
		button.controlIsEnabled = true;
		if( priceLabel != null ) {
			priceLabel.Text = price.ToString();
		}
	}

	public void Disable()
	{
		button.controlIsEnabled = false;
	}
}
