/*
 * Remembers the parent named "IcecreamSurface" when a drag begins from it, then calls
 * TestVisibility with this ball's name on each IceCreamController of that surface once the drag
 * has started.
 */
using UnityEngine;

public class DraggableIceBall : DraggableItem {

	public bool testVisibility;
	public Transform icecreamSurface;



	public override bool BeforeDragStarted (Vector2 position) {

		// Nothing here resets the flag or surface, so they persist into later drags.
		if (transform.parent != null && transform.parent.name == "IcecreamSurface") {
            testVisibility = true;
            icecreamSurface = transform.parent;
		}

		return base.BeforeDragStarted (position);
	}



	public override bool AfterDragStarted (Vector2 position) {


		if (testVisibility == true && icecreamSurface) {

			foreach (IceCreamController controller in icecreamSurface.GetComponents <IceCreamController> ()) {
				controller.TestVisibility (name);
			}
		}

		return base.AfterDragStarted (position);
	}
}
