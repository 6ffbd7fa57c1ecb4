using UnityEngine;

// Keeps a clock's hands drawn above its face.
public class ClockBehaviour : MonoBehaviour {

    public SpriteRenderer face;
    public SpriteRenderer[] hands;	// drawn at the face's order + 1, + 2, ...

    private void Awake () {
        FindParts();
    }

    private void FindParts () {
        if (face == null)
            face = GetComponent<SpriteRenderer>();

        if (hands == null || hands.Length == 0) {
            int count = 0;
            foreach (Transform child in transform) {
                if (child.GetComponent<SpriteRenderer>() != null)
                    count++;
            }
            hands = new SpriteRenderer[count];
            int i = 0;
            foreach (Transform child in transform) {
                if (child.GetComponent<SpriteRenderer>() != null)
                    hands[i++] = child.GetComponent<SpriteRenderer>();
            }
        }
    }

    public void sortHands () {
        if (face == null)
            FindParts();
        if (face == null)
            return;

        for (int i = 0; i < hands.Length; i++) {
            hands[i].sortingLayerName = face.sortingLayerName;
            hands[i].sortingOrder = face.sortingOrder + 1 + i;
        }
    }
}
