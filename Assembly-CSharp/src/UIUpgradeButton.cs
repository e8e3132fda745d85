using UnityEngine;

/// <summary>
/// The shop menu's rebuild button: shows the shop's name in its industry colour; a tap opens the
/// build menu for this floor.
/// </summary>
public class UIUpgradeButton : MonoBehaviour
{
	public SpriteText label;

	private FloorData data;

	public void Setup( FloorData data, MonoBehaviour owner, string name, Color color )
	{
		this.data = data;
		if( label != null ) {
			label.Text = name;
			label.color = color;
		}
		UIButton button = GetComponent<UIButton>();
		if( button != null ) {
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "Rebuild";
		}
	}

	void Rebuild()
	{
		if( data != null ) {
			UIController.Instance.CallMenu( "BuildMenuPanel", data.Floor, true, false, true );
		}
	}
}
