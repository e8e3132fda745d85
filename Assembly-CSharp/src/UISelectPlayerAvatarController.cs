/*
 * Adds no members of its own, so it behaves exactly like UISubController.
 */
using UnityEngine;

public class UISelectPlayerAvatarController : UISubController 
{
}
