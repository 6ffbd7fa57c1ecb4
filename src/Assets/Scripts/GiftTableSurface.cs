/*
 * A tabletop that turns eligible items placed on it into a randomly chosen wrapped gift. Gifts,
 * gashapons, containers, stackable and tabletop surfaces, animals, and hats holding items are
 * excluded. For an eligible item, the collider is disabled at once and the coroutine swaps it for
 * a gift prefab 0.4 s later. Every item, eligible or not, is still added through the base
 * tabletop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftTableSurface : TabletopSurface {

	protected override void AddItemToSurface( GeneralItem item, float itemPositionY ){
		
		print("add!"); 
		bool isSafeToWrap = true;
		if(item.transform.GetComponent<DraggableGift>() != null)isSafeToWrap = false;
		if(item.transform.GetComponent<DraggableGashapon>() != null)isSafeToWrap = false;
		if(item.transform.GetComponent<DraggableContainer>() != null)isSafeToWrap = false;
		if(item.transform.GetComponent<StackableSurface>() != null)isSafeToWrap = false;
		if(item.transform.GetComponent<TabletopSurface>() != null)isSafeToWrap = false;
		
		if( item.transform.GetComponent<DraggableAnimal>() != null ){ 
      isSafeToWrap = false; 
    }
		
		if(item.transform.GetComponent<HatSurface>() != null && item.transform.GetComponent<HatSurface>().NumberOfItems() > 0){
			isSafeToWrap = false;
		}

		if(isSafeToWrap){
			// Disabling the collider stops the item from being handled again during the 0.4 s
			// wait.
			item.transform.GetComponent<BoxCollider2D>().enabled = false;
			StartCoroutine("wrapItemAfterDelay", item);
		}else{
			print("Can not giftwrap this item!");
		}
		
		base.AddItemToSurface( item, itemPositionY ); 
		
	}
	
	
	IEnumerator wrapItemAfterDelay(GeneralItem item){
		yield return new WaitForSeconds(0.4f);
		AudioManager.Play( AudioParams.Create("puff", transform, 1, false, 0, 1, 60, 3, 0, 0, 113) );
		// The item leaves the surface before the gift takes its place, and the gift then holds it
		// through wrapItem.
		RemoveItemFromSurface(item);
		
		AudioManager.Play( AudioParams.Create("wrapGift", transform, 1, false, 0, 1, 60, 3, 0, 0, 113) );
		
		
		string wrappingName = GiftWrap.getRandomWrapping();
		GameObject giftWrap = Utilities.Instance.LoadAndAddPrefabToScene(item.transform.position, "Prefabs/Store/Items/"+wrappingName, "Graphics/Store/Items_SUFFIX/Items_4", wrappingName);
		
		ColliderTools.SetMinSizeForCollider(giftWrap.GetComponent<BoxCollider2D>());
		
		// The gift takes the item's parent, position and sorting order so it appears where the
		// item was.
		giftWrap.transform.parent = item.transform.parent;
		giftWrap.transform.position = item.transform.position;
		giftWrap.renderer.sortingLayerName = "Items";
		giftWrap.renderer.sortingOrder = item.renderer.sortingOrder;
		
		giftWrap.GetComponent<DraggableGift>().wrapItem(item);
		
		// Settles the gift onto whatever surface lies below.
		giftWrap.GetComponent<DraggableItem>().DropDownToNearestSurface(true, null);
		
		// The gift stays hidden for 0.2 s while the smoke effect plays, then it appears.
		giftWrap.renderer.enabled = false;
		
		ParticleManager.addTransformEffect(giftWrap, ParticleManager.PARTICLE_TRANSFORM_SMOKE);
		
		yield return new WaitForSeconds(0.2f);
		giftWrap.renderer.enabled = true;
	}
	
}
