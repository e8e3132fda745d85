/*
 * A list entry for one numbered player avatar. Setup looks up the avatar's data, draws it, and
 * loops its "hanged" animation if there is one. A tap on the list button starts the parent's
 * "Select" coroutine with this avatar, so Setup must run before any tap.
 */
using UnityEngine;

public class UIPlayerItem : MonoBehaviour
{
	public AvatarController avatarCtrl;
	AvatarData avd;
	
	UIListButton button;
	MonoBehaviour parent;
	
	void Awake()
	{
		if (button == null)
		{
			button = GetComponent<UIListButton>();
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "TapListItem";
		}
	}
	
	public void Setup(MonoBehaviour src, int index)
	{
		parent = src;
		
		// Zero-pads to three digits, so index 7 gives "Player007".
		string id = string.Format("Player{0:D3}", index);
		avd = VIPLibrary.GetData(id);
	
		avatarCtrl.SetSprite(avd, Color.white, true);
		avatarCtrl.SetSkinColor(avd.SkinColor, avd.IsBody2SkinColor == 1);
		
		Animation anime = avatarCtrl.GetComponent<Animation>();
        if (anime != null && anime["hanged"] != null)
        {
            anime.clip = anime["hanged"].clip;
			anime.wrapMode = WrapMode.Loop;
            anime.playAutomatically = true;
			anime.Play("hanged");
        }
	}
	
	public void TapListItem()
	{
		parent.StartCoroutine("Select", avatarCtrl);
	}
}
