// Stand-in for EZ GUI's UIScrollList: its items are the children of its GameObject, in order.
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public Camera renderCamera;
	public bool activateWhenAdding = true;
	public float scrollPosition;
	[SerializeField] int selectedIndex = -1;

	public int Count { get { return transform.childCount; } }
	public float ScrollPosition { get { return scrollPosition; } set { scrollPosition = value; } }

	public IUIListObject SelectedItem { get { return GetItem(selectedIndex); } }
	public void SetSelectedItem(int index) { selectedIndex = index; }

	public IUIListObject GetItem(int index)
	{
		if (index < 0 || index >= Count) return null;
		return transform.GetChild(index).GetComponent(typeof(IUIListObject)) as IUIListObject;
	}

	public void AddItem(GameObject itemGO)
	{
		itemGO.transform.parent = transform;
		if (activateWhenAdding) itemGO.SetActiveRecursively(true);
	}

	// Items leave the list at once; with destroy they are destroyed as well.
	public void ClearList(bool destroy)
	{
		while (transform.childCount > 0)
		{
			GameObject item = transform.GetChild(0).gameObject;
			item.transform.parent = null;
			if (destroy) Destroy(item);
		}
		selectedIndex = -1;
		scrollPosition = 0f;
	}

	internal void SelectItem(GameObject item)
	{
		for (int i = 0; i < Count; i++)
			if (transform.GetChild(i).gameObject == item) selectedIndex = i;
	}
}
