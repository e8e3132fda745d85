using UnityEngine;

/// <summary>
/// One industry button of the build menu. A tap starts the owner's Decide(IndustryType); the
/// label shows the floors built of the industry and its maximum.
/// </summary>
public class UIBuildButton : MonoBehaviour
{
	public int IndustryType;
	public SpriteText countLabel;

	private MonoBehaviour owner;

	public int BuildCount
	{
		get { return FloorManager.CountIndustry( IndustryType ); }
	}

	UIButton Button
	{
		get { return GetComponent<UIButton>(); }
	}

	public void Enable()
	{
		if( Button != null ) {
			Button.controlIsEnabled = true;
		}
	}

	public void Disable()
	{
		if( Button != null ) {
			Button.controlIsEnabled = false;
		}
	}

	// owner null: the tap does nothing
	public void InitSetting( MonoBehaviour owner )
	{
		this.owner = owner;
		if( Button != null ) {
			Button.scriptWithMethodToInvoke = this;
			Button.methodToInvoke = "Decide";
		}
		if( countLabel != null ) {
			countLabel.Text = string.Format( "{0}/{1}", BuildCount, ShopLibrary.GetFloorTypeMax( IndustryType ) );
		}
	}

	void Decide()
	{
		if( owner != null ) {
			owner.StartCoroutine( "Decide", IndustryType );
		}
	}
}
