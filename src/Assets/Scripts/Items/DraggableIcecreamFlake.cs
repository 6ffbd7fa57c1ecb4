/*
 * Uses bounds rotated by rotationOnIcecream on a StackableFoodSurface, and the base bounds on any
 * other surface.
 */
using UnityEngine;

public class DraggableIcecreamFlake : DraggableItem {

	public float rotationOnIcecream;

	public override Bounds BoundsOnSurface (Surface surface)
	{
		Bounds bounds = base.BoundsOnSurface (surface);

		if (surface is StackableFoodSurface) {
			bounds = BoundsForRotation (rotationOnIcecream);
		}

		return bounds;
	}


}
