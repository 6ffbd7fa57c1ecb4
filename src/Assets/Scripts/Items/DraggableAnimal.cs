/*
 * Finds the animal's head surface among its children so items worn on the head re-sort whenever
 * the animal's layer order changes. Puts the waterline one order above the animal. A tap plays one
 * of three numbered clips named after the object.
 */
using UnityEngine;

// Draggableanimal
public class DraggableAnimal : DraggableItem {

    public Surface headSurface;

    public override void Awake() {
        base.Awake();

        // GetComponentsInChildren also covers this object. If several renderers carry a
        // CharacterHeadSurface, the last one found is kept.
        SpriteRenderer[] subSprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer item in subSprites) {
            if (item.gameObject.GetComponent<CharacterHeadSurface>()!=null) {
                headSurface = item.gameObject.GetComponent<CharacterHeadSurface>();
            }
        }
    }

    public override void SetOrderInLayer(int order) {
        base.SetOrderInLayer(order);

        if (headSurface != null) {
            headSurface.SortItems();
        }

        if (GetWaterLine() != null) {
            GetWaterLine().GetComponent<SpriteRenderer>().sortingOrder = order + 1;
        }

    }

    public override void PlayTapSound(){
        // Plays only when the helper finds no params for this category, which is the object name.
        // The clip is the name plus 1, 2 or 3, because the int Random.Range excludes 4.
        if (AudioHelper.GetAudioParamsFromCategory(name,transform) == null){
            string clipName = name + Random.Range(1,4);
            AudioParams param = AudioParams.Create(clipName, transform, 0.3f, false, 0, 1, 60, 300/100.0f, 0, 0, 113);
            param.category = name;
            AudioManager.Play(param);
        }
    }
}
