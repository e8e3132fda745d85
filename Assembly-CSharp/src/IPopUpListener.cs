/// <summary>
/// Receiver of the pop-up's buttons.
/// </summary>
public interface IPopUpListener
{
	void TapPopUpNextButton();
	void TapPopUpBackButton();
	void TapPopUpCloseButton();
}
