/// <summary>
/// Empty sub-controller that adds nothing to the inherited UISubController behaviour.
/// </summary>
public class UIBattleMemberController : UISubController
{
}
