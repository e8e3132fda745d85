/*
 * Shows a treasure sprite picked by its GameObject's name, kept hidden until Open is called.
 */
using UnityEngine;


public class TreasureController : MonoBehaviour
{
    tk2dSprite sprite;
    [HideInInspector]
    public string treasureName = string.Empty;
    
    
    void Awake()
    {
        sprite = this.gameObject.GetComponent<tk2dSprite>();
        // The treasure starts invisible, so only Open reveals it.
        this.gameObject.renderer.enabled = false;

        treasureName = gameObject.name;
    }
    
    void Start()
    {

        // Uses the sprite and name cached in Awake.
        sprite.spriteId = sprite.GetSpriteIdByName(treasureName);

    }
    
    public void Open()
    {
        this.gameObject.renderer.enabled = true;
    }
}
