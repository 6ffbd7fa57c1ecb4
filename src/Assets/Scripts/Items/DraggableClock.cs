/*
 * The clock re-sorts its hands after each layer-order change and puts the waterline one order
 * above itself.
 */
using UnityEngine;

[RequireComponent(typeof(ClockBehaviour))]
public class DraggableClock : DraggableItem {

    public override void SetOrderInLayer(int order) {
        base.SetOrderInLayer(order);
        GetComponent<ClockBehaviour>().sortHands();
        if (GetWaterLine() != null) {
            GetWaterLine().GetComponent<SpriteRenderer>().sortingOrder = order + 1;
        }
    }

}
