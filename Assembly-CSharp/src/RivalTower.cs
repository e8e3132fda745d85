/*
 * Shows one rival tower entry in a list. Awake blanks the level text, hides the star, info and
 * completion icons, and finds the button. Setup(src, id) then loads the tower's data, locks the
 * entry when the current floor count is below the tower's level, and points the button at
 * SelectTower only when unlocked. SelectTower has the parent start its "SetData" coroutine with
 * the tower's uid, so Setup must run first.
 */
using UnityEngine;

public class RivalTower : MonoBehaviour
{
	public tk2dSprite[] iconStar = new tk2dSprite[3];
	public tk2dSprite iconSprite;
	public tk2dSprite iconInfo;
	public tk2dSprite iconComp;
	public tk2dSprite iconLock;
	public SpriteText levelText;										// 층표시

	private RivalTowerData towerData = null;
	private UIListButton button = null;
	private bool isLock = true;
	private MonoBehaviour parent = null;

	private int rivalTowerId = 0;										// 라이벌 타워의 BD의 각 인덱스

	public bool IsLock
	{
		get
		{
			return isLock;
		}
	}

	void Awake()
	{
		if(levelText != null) { levelText.Text = "??"; }

		if(iconInfo != null)		{ iconInfo.Hide(true); }
		foreach(var s in iconStar)
		{
			if(s != null)
			{
				s.Hide(true);	
			}	
		}
		if(iconComp != null)		{ iconComp.Hide(true); }
	
		if(button == null)		{ button = GetComponent<UIListButton>(); }
	}

	public void Setup(MonoBehaviour src, int id)
	{
		parent = src;

		towerData = RivalTowerLibrary.GetData(id);
		// On unknown ids this returns early, leaving the entry locked and the button untouched.
		if(towerData == null)
		{
			Debug.LogWarning("No RivalTowerData " + id);
			return;
		}

		rivalTowerId = towerData.uid;
	
		// 현재 층날짜보다 작으면 오픈 아니면 클로즈
		int currentFloor = FloorManager.FloorCount;

		// Example: at floor count 4 a Level 5 tower is locked; at 5 it opens.
		isLock = (currentFloor) < towerData.Level;

		if(iconSprite != null)
		{
			iconSprite.spriteId = iconSprite.GetSpriteIdByName(towerData.GetImageName());
			iconSprite.Hide(false);
		}

		if(isLock)
		{
			iconSprite.color = Color.black;

			if(iconLock != null)		{ iconLock.Hide(false); }
            // Locked entries show the level needed; unlocked ones show nothing.
            if (levelText != null)      { levelText.Text = towerData.Level.ToString(); }
		}
		else
		{
			iconSprite.color = Color.white;

			if(iconLock != null)		{ iconLock.Hide(true); }
            if (levelText != null)      { levelText.Text = string.Empty; }
		}

		foreach(var s in iconStar)
		{
			if(s != null)
			{
				s.Hide(true);	
			}	
		}

		// 버튼 설정

		if(button != null)
		{
			float width = 0.0f;
			float height = 0.0f;
			// The button's hit area is sized from the icon's mesh.
			iconSprite.GetMeshSize(ref width, ref height);
			button.Setup(width, height);

			if(isLock)
			{
				button.Hide(true);
				button.scriptWithMethodToInvoke = null;
				button.methodToInvoke = string.Empty;
			}
			else
			{
				button.Hide(false);
				button.scriptWithMethodToInvoke = this;
				// The button calls SelectTower by name, so renaming that method breaks this link.
				button.methodToInvoke = "SelectTower";
			}
		}
	}

	public void SelectTower()
	{
		// 라이벌 층을 셋팅해 주고
		parent.StartCoroutine("SetData", rivalTowerId);
	}	

	public void Hide(bool isHidden)
	{
		if(iconSprite != null)			 iconSprite.Hide(isHidden);
		if(iconLock != null)         { iconLock.Hide(isHidden); }
	
		// Unhiding does not restore the level text; call Setup again to refresh it.
		if(levelText != null)			{ if(isHidden) { levelText.Text = string.Empty; } }
	}
}
