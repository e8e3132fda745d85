/*
 * Routes a floor button tap by that floor's data: an event floor is completed, a normal floor
 * opens the lover list menu, and any other floor does nothing.
 */
using UnityEngine;


public class OwnerRoomController : FloorController 
{
    public OwnerRoomController()
    {

    }

    public override void TapFloorButton(int floor)
    {
        var data = FloorManager.GetFloorData(floor);
        
        // A floor with no data is ignored.
        if (data == null)
        {
            return;
        }
        
        if (data.IsEvent())
        {
            TapEventComplete(data);
        }
        else if(data.IsNormal())
        { 
            UIController.Instance.CallMenu("LoverListMenuPanel",
                                                 0, true, false, true);
        }
    }
}
