using UnityEngine;
using System.Collections.Generic;

// Common base of everything with a head that can wear hats: characters and animals.
public class BaseCharacter : MonoBehaviour {

    public bool isSleeping;

    // Worn hats, from the one on the head up to the top of the stack
    private List<GameObject> hats = new List<GameObject>();

    public List<GameObject> Hats {
        get {
            hats.RemoveAll(hat => hat == null);
            return hats;
        }
    }

    public void AddHat(GameObject hat, bool initial = false) {
        if (!hats.Contains(hat)) {
            hats.Add(hat);
        }

        // hats already stacked on this one come along with it
        foreach (DraggableHat stackedHat in hat.GetComponentsInChildren<DraggableHat>(true)) {
            if (!hats.Contains(stackedHat.gameObject)) {
                hats.Add(stackedHat.gameObject);
            }
        }
    }

    public void RemoveHat(GameObject hat) {
        // the hats stacked on it leave with it
        hats.RemoveAll(worn => worn == null || worn == hat || worn.transform.IsChildOf(hat.transform));
    }

    public HatSurface TopHatSurface() {
        HatSurface top = null;
        for (int i = hats.Count - 1; i >= 0 && top == null; i--) {
            if (hats[i] != null) {
                top = hats[i].GetComponent<HatSurface>();
            }
        }

        if (top == null) {
            return null;
        }

        // a hat can sit on the top hat without having been added yet (stacked hats are sorted in at load)
        HatSurface above = HatOn(top);
        while (above != null) {
            top = above;
            above = HatOn(top);
        }

        return top;
    }

    private HatSurface HatOn(HatSurface hatSurface) {
        foreach (Transform child in hatSurface.transform) {
            if (child.GetComponent<DraggableHat>() != null && child.GetComponent<HatSurface>() != null) {
                return child.GetComponent<HatSurface>();
            }
        }
        return null;
    }
}
