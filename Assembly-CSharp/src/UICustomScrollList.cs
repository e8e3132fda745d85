using UnityEngine;

/// <summary>
/// The clerk menu's resident list: an EZ GUI scroll list.
/// </summary>
public class UICustomScrollList : UIScrollList
{
}
