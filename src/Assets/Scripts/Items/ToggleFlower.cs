using UnityEngine;

// A flower that opens or closes each time it is picked up. Its closed sprite is the one it starts with,
// its open sprite has the same name with "_Open" (as DraggableGift names its opened sprite).
public class ToggleFlower : BaseToggleSprite {
    private string closedSpriteName;

    protected override void ShowState() {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        SpriteTextureLoader loader = GetComponent<SpriteTextureLoader>();
        if(spriteRenderer.sprite == null || loader == null) {
            return;
        }
        if(closedSpriteName == null) {
            closedSpriteName = spriteRenderer.sprite.name;
        }
        string stateSpriteName = hasBeenToggled ? closedSpriteName + "_Open" : closedSpriteName;
        if(spriteRenderer.sprite.name != stateSpriteName) {
            loader.spriteName = stateSpriteName;
            loader.LoadSprite();
        }
    }
}
