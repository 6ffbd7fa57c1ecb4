/*
 * Sets a container's sorting order and pushes the same order to its surface's back side and to
 * every item on that surface, which cascades recursively.
 */
using UnityEngine;

public class Container : GeneralItem 
{
	public override void SetOrderInLayer( int order )
	{
		sprite.sortingOrder = order;

		if(gameObject.GetComponent<ContainerSurface>()!=null)
		{
			if(gameObject.GetComponent<ContainerSurface>().BackSide!=null)
			{
				gameObject.GetComponent<ContainerSurface>().BackSide.sortingOrder = order;
			}

			foreach( GeneralItem gen in gameObject.GetComponent<ContainerSurface>().ItemsOnSurface)
			{
				gen.SetOrderInLayer(order);
			}
		}

	}

}
