/*
 * Shared buy panel for an upgrade item: SetupButton points the buy button at a method on another
 * script, and Setup either shows icon, price and name or switches to the max-level display.
 */
using UnityEngine;

public class UIEntransMenu : MonoBehaviour {
	public UIButton buyButton;
	public SpriteText itemNameLabel;
	public string itemNameKey = string.Empty;
	public tk2dSprite itemIcon;
	public SpriteText priceLabel;
	public tk2dSprite jewelIcon;
	
	public tk2dSprite[] miscs;
	
	public SpriteText maxLabel;
	public string maxKey = string.Empty;
	
	public void Setup(int price, string spriteName, bool isHidden = false) {
		if(isHidden) {
			Hide(isHidden);
		}
		else {
			Hide(isHidden);
			// Icon, price and name are only filled in while the item is still buyable.
			if(itemIcon != null) {
				itemIcon.spriteId = itemIcon.GetSpriteIdByName(spriteName);
			}
			if(priceLabel != null) {
				priceLabel.Text = price.ToString();
			}
			itemNameLabel.Text = LanguageLibrary.GetText(itemNameKey);
		}
	}
	
	public void SetupButton(MonoBehaviour src, string method) {
		if(buyButton != null) {
			buyButton.scriptWithMethodToInvoke = src;
			buyButton.methodToInvoke = method;
		}
	}
	
	/// <summary>
	/// maxLabel works the other way round: it shows maxKey's text when everything else is hidden
	/// and is hidden otherwise. The name label is not touched here.
	/// </summary>
	public void Hide(bool isHidden) {
		if(buyButton != null) {
			buyButton.Hide(isHidden);
		}
		if(itemIcon != null) {
			itemIcon.Hide(isHidden);
		}
		if(priceLabel != null) {
			priceLabel.Hide(isHidden);
		}
		if(jewelIcon != null) {
			jewelIcon.Hide(isHidden);
		}
		if(maxLabel != null) {
			if(isHidden) {
				maxLabel.Text = LanguageLibrary.GetText(maxKey);
				maxLabel.Hide(false);
			}
			else {
				maxLabel.Hide(true);
			}
		}
		
		if(miscs != null) {
			foreach(tk2dSprite misc in miscs) {
				if(misc != null) {
					misc.Hide(isHidden);
				}
			}
		}
	}
}
