/*
 * Works out which Surface a dragged item should land on, or what lies under a point, by raycasting
 * at sample points and filtering the Surface components it hits. Awake stores the singleton and
 * finds the bottom and lake surfaces by object name. Raycast results are cached per frame in two
 * dictionaries keyed by position, and LateUpdate clears them, so repeated queries at the same
 * point within one frame share a single RaycastAll. SurfaceBelowItem samples points around the
 * item's bounds and gathers candidates through NearestSurfacesAtPos, HandSurfacesAtPos and
 * NearestSurfaceBelowPos. Each candidate is checked by SurfaceIsValidForItem, and the one with the
 * highest sorting order is picked, with the lake or bottom surface as fallbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurfaceManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so Instance returns null until an Awake has run; if several managers exist,
	/// the last one to wake replaces the others.
	/// </summary>
	private static SurfaceManager instance;
	
	/// <summary>
	/// Found by the name "FloorSurfaceBottom" and used as the final fallback of SurfaceBelowItem;
	/// it is null if that object or its Surface component is absent.
	/// </summary>
	private Surface bottomSurface;
	/// <summary>
	/// Used as a presence flag for the lake checks and as the result when an item hangs past the
	/// room's left edge.
	/// </summary>
	private LakeSurface lakeSurface;

	/// <summary>
	/// Keys drop z, so points that differ only in z share an entry; keys match on exact floats, so
	/// a point a tiny distance away casts again.
	/// </summary>
	private Dictionary<Vector2, RaycastHit2D[]> hitsAtPosition = new Dictionary<Vector2, RaycastHit2D[]>();
	/// <summary>
	/// Holds downward casts with no distance limit; NearestSurfaceBelowPos uses this cache only
	/// when asked for a distance of exactly 100.
	/// </summary>
	private Dictionary<Vector2, RaycastHit2D[]> hitsBelowPosition = new Dictionary<Vector2, RaycastHit2D[]>();

	public static SurfaceManager Instance 
	{
		get 
		{
			return instance;
		}
	}

	/// <summary>
	/// Runs after every Awake and pushes the "Surfaces" container to z = 1, keeping its x and y.
	/// </summary>
	void Start()
	{
		GameObject surfaces = GameObject.Find("Surfaces");
		if (surfaces != null) surfaces.transform.position = new Vector3(surfaces.transform.position.x, surfaces.transform.position.y , 1f);
	}

	/// <summary>
	/// Runs before Start, so other objects' Start methods can already read Instance.
	/// </summary>
	void Awake()
	{
		instance = this;
		if (GameObject.Find("FloorSurfaceBottom") != null) bottomSurface = GameObject.Find("FloorSurfaceBottom").GetComponent<Surface>();
		if (GameObject.Find ("LakeSurface") != null) lakeSurface = GameObject.Find("LakeSurface").GetComponent<LakeSurface>();

	}

	/// <summary>
	/// A ray with a zero direction acts as a point test, returning the colliders under pos; the
	/// cached array is returned as is, so every caller in the same frame gets the same array
	/// object.
	/// </summary>
	RaycastHit2D[] HitsAtPosition(Vector3 pos)
	{
		Vector2 key = new Vector2(pos.x, pos.y);
		if (hitsAtPosition.ContainsKey(key))
		{
			return hitsAtPosition[key];
		}
		
		RaycastHit2D[] allHits = Physics2D.RaycastAll(pos, Vector2.zero);
		hitsAtPosition.Add(key, allHits);
		return hitsAtPosition[key];
	}

	/// <summary>
	/// Casts straight down from pos with no distance limit; it is cached the same way as
	/// HitsAtPosition.
	/// </summary>
	RaycastHit2D[] HitsBelowPosition(Vector3 pos)
	{
		Vector2 key = new Vector2(pos.x, pos.y);
		if (hitsBelowPosition.ContainsKey(key))
		{
			return hitsBelowPosition[key];
		}
		
		RaycastHit2D[] allHits = Physics2D.RaycastAll(pos, new Vector2(0f, -1f));
		hitsBelowPosition.Add(key, allHits);
		return hitsBelowPosition[key];
	}

	/// <summary>
	/// Characters are never scanned; every BarCodeReader under the point scans the item, so
	/// overlapping readers each get a scan.
	/// </summary>
	public void BarCodeReaderAtPosition(Vector3 startPosForRay, GeneralItem item)
	{
		if (item is DraggableCharacter) return;
		RaycastHit2D[] hits = HitsAtPosition(startPosForRay);
		
		foreach (RaycastHit2D hit in hits) 
		{
			BarCodeReader reader = hit.collider.gameObject.GetComponent<BarCodeReader>();
			if (reader) 
			{
				reader.Scan(item);
			}
		}
	}

	/// <summary>
	/// Returns the first head in hit order whose mouth lies within 0.35 units of the point.
	/// Example: mouth at (2,1) and query at (2.2,1.2) gives a distance of about 0.283, so that head
	/// is returned.
	/// </summary>
	public CharacterHeadSurface MouthAtPosition(Vector2 startPosForRay)
	{
		RaycastHit2D[] hits = HitsAtPosition(startPosForRay);
		
		foreach (RaycastHit2D hit in hits) 
		{
			CharacterHeadSurface headSurface = hit.collider.gameObject.GetComponent<CharacterHeadSurface>();
			if (headSurface) 
			{
				// mouthPosition is local to the head, so TransformPoint applies the head's
				// position, rotation and scale before the distance test.
				Vector2 mouthPosition = headSurface.transform.TransformPoint(new Vector2(headSurface.mouthPosition.x, headSurface.mouthPosition.y));
				float distance = Vector2.Distance(startPosForRay, mouthPosition);
				if (distance < 0.35f) return headSurface;
			}
		}

		return null;
	}

	/// <summary>
	/// Accepts a container whose pivot is within 0.3 units horizontally and at most 0.3 units above
	/// the point (0 ≤ dy &lt; 0.3). Example: query (1,1) and pivot (1.1,1.2) passes, while a pivot
	/// at y 0.9 gives dy = -0.1 and is rejected.
	/// </summary>
	public DrinkContainerSurface DrinkContainerAbovePosition(Vector2 startPosForRay, Surface ignoreSurface)
	{
		
		// This upward cast is not cached, unlike the point and downward casts.
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay, new Vector2(0f, 1f));
		
		foreach (RaycastHit2D hit in hits) 
		{
			DrinkContainerSurface surface = hit.collider.gameObject.GetComponent<DrinkContainerSurface>();
			if (surface && surface != ignoreSurface) 
			{
				if (Mathf.Abs(startPosForRay.x - surface.gameObject.transform.position.x) > 0.3f) continue;
				float calcPos = surface.gameObject.transform.position.y - startPosForRay.y;

				if (calcPos < 0.3f && calcPos >= 0f) 
				{
					return surface;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Measures from the container's top, taken as pivot y plus half its height, and accepts |dx| ≤
	/// 0.5 and a gap in [-0.5, 0.5). Example: pivot y 2 and height 1 put the top at 2.5, so a query
	/// at y 2.8 gives a gap of 0.3 and is accepted.
	/// </summary>
	public DrinkContainerSurface DrinkContainerBelowPosition(Vector2 startPosForRay, Surface ignoreSurface)
	{
		RaycastHit2D[] hits = HitsBelowPosition(startPosForRay);
		
		foreach (RaycastHit2D hit in hits) 
		{
			DrinkContainerSurface surface = hit.collider.gameObject.GetComponent<DrinkContainerSurface>();
			if (surface && surface != ignoreSurface) 
			{
				float surfaceSizeY;
				// Height comes from the sprite's bounds when a sprite exists; otherwise it comes
				// from the surface's Box.
				if (surface.gameObject.GetComponent<SpriteRenderer>() != null && surface.gameObject.GetComponent<SpriteRenderer>().sprite != null) 
				{
					surfaceSizeY = surface.gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.y;
				} else 
				{
					surfaceSizeY = surface.Box.size.y;
				}
				float calcPos = startPosForRay.y - (surface.gameObject.transform.position.y + surfaceSizeY * .5f);
				float dist =  Mathf.Abs(startPosForRay.x - surface.gameObject.transform.position.x) ;
				
				if (dist > 0.5f) continue;
				if (calcPos < 0.5f && calcPos >= -0.5f) 
				{
					return surface;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the general search, not the hands-only mode.
	/// </summary>
	public Surface SurfaceBelowItem(DraggableItem item)
	{
		return SurfaceBelowItem(item, false);
	}

	/// <summary>
	/// Either collects only valid hand surfaces, or runs the general search. The general search
	/// first returns a container or stackable just under the item's bottom centre. Otherwise it
	/// collects valid surfaces at six sample points and casts unlimited rays below the bottom
	/// corners if nothing was found. It then keeps the highest sorting order, redirects floors and
	/// hats, and finally tries the lake before falling back to bottomSurface.
	/// </summary>
	public Surface SurfaceBelowItem(DraggableItem item, bool onlyLookForHands)
	{
		// The bounds are recomputed for the current z rotation, so a rotated item samples its
		// rotated footprint.
		Bounds currentItemBounds = item.BoundsForRotation(item.transform.eulerAngles.z);
		// Example: pivot (0,0), extents (1,0.5) and Center().y 0.2 give centerPoint (0,-0.3),
		// leftSide (-1,0.7), leftSideBottom (-1,-0.3) and centerTop (0,0.2); the sides are the top
		// corners and the Bottom points are the bottom corners.
		Vector2 centerPoint = new Vector2(item.transform.position.x, item.transform.position.y - currentItemBounds.extents.y + item.Center().y);
		Vector2 leftSide = new Vector2(item.transform.position.x - currentItemBounds.extents.x, item.transform.position.y + currentItemBounds.extents.y + item.Center().y);
		Vector2 rightSide = new Vector2(item.transform.position.x + currentItemBounds.extents.x, item.transform.position.y + currentItemBounds.extents.y + item.Center().y);
		Vector2 leftSideBottom = new Vector2(item.transform.position.x - currentItemBounds.extents.x, item.transform.position.y - currentItemBounds.extents.y + item.Center().y);
		Vector2 rightSideBottom = new Vector2(item.transform.position.x + currentItemBounds.extents.x, item.transform.position.y - currentItemBounds.extents.y + item.Center().y);
		Vector2 centerTop = new Vector2(item.transform.position.x, item.transform.position.y +  item.Center().y);

		// Characters use ItemSize instead of rotated bounds: the corners sit at ±half the width,
		// the top points at 0.3 of the height and the bottom points at the pivot. Example: size
		// (1,2) at the origin gives leftSide (-0.5,0.6) and centerTop at y 0.3.
		if (item is DraggableCharacter)
		{
			leftSide = new Vector2(item.transform.position.x - item.ItemSize().x * .5f, item.transform.position.y + item.ItemSize().y * .3f);
			rightSide = new Vector2(item.transform.position.x + item.ItemSize().x * .5f, item.transform.position.y + item.ItemSize().y * .3f);
			leftSideBottom = new Vector2(item.transform.position.x - item.ItemSize().x * .5f, item.transform.position.y);
			rightSideBottom = new Vector2(item.transform.position.x + item.ItemSize().x * .5f, item.transform.position.y);
			centerPoint = new Vector2(item.transform.position.x, item.transform.position.y);
			centerTop = new Vector2(item.transform.position.x + item.Center().x, item.transform.position.y + item.ItemSize().y * .15f);
		}
		
		// Candidates are kept unique with Contains, and insertion order matters, because the
		// earlier surface wins ties in the selection loop.
		List<Surface> nearestSurfaces = new List<Surface>();

		// HandSurfacesAtPos does no validation, so each hand is checked here; centerPoint is not
		// sampled in this mode.
		if (onlyLookForHands)
		{
			foreach(Surface hit in HandSurfacesAtPos(leftSide, item))
			{
				if (!SurfaceIsValidForItem(hit, item)) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}
			
			foreach(Surface hit in HandSurfacesAtPos(rightSide, item))
			{
				if (!SurfaceIsValidForItem(hit, item)) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}
			
			foreach(Surface hit in HandSurfacesAtPos(leftSideBottom, item))
			{
				if (!SurfaceIsValidForItem(hit, item)) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}
			
			foreach(Surface hit in HandSurfacesAtPos(rightSideBottom, item))
			{
				if (!SurfaceIsValidForItem(hit, item)) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}

			foreach(Surface hit in HandSurfacesAtPos(centerTop, item))
			{
				if (!SurfaceIsValidForItem(hit, item)) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}
		} else
		{
			// Casts at most 0.5 units down, considering only containers and stackables.
			Surface containerBelow = NearestSurfaceBelowPos(centerPoint, item, true, .5f) ;

			// The type checks are false for null, so a missed cast falls through without
			// dereferencing. Example: a top edge at 1.0 and centerPoint.y of 1.25 give a gap of
			// 0.25, which returns immediately and skips the sorting-order comparison.
			if (containerBelow is ContainerSurface || containerBelow is StackableSurface)
			{
				if (centerPoint.y - containerBelow.TopEdge() >= 0f && centerPoint.y - containerBelow.TopEdge() < .4f) 
				{
					return containerBelow;
				}
			}


			// Any valid surface counts at centerTop and centerPoint, but the side points skip
			// heads for edible items. As a result, food reaches a head only through the centre
			// samples.
			foreach(Surface hit in NearestSurfacesAtPos(centerTop, item))
			{
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}

			foreach(Surface hit in NearestSurfacesAtPos(centerPoint, item))
			{
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}

			foreach(Surface hit in NearestSurfacesAtPos(leftSide, item))
			{
				if (item.isEdible && hit is CharacterHeadSurface) continue;
				// Containers are ignored at the two top corners only; the bottom corners can still
				// add them.
				if (hit is ContainerSurface) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}
			
			foreach(Surface hit in NearestSurfacesAtPos(rightSide, item))
			{
				if (item.isEdible && hit is CharacterHeadSurface) continue;
				if (hit is ContainerSurface) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}
			
			foreach(Surface hit in NearestSurfacesAtPos(leftSideBottom, item))
			{
				if (item.isEdible && hit is CharacterHeadSurface) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}
			
			foreach(Surface hit in NearestSurfacesAtPos(rightSideBottom, item))
			{
				if (item.isEdible && hit is CharacterHeadSurface) continue;
				if(!nearestSurfaces.Contains(hit)) nearestSurfaces.Add(hit);
			}

			// Fallback when no sample point hit anything: a distance of 100 routes to the cached
			// unlimited downward cast. These adds skip the Contains check, so one surface can
			// appear twice.
			if (nearestSurfaces.Count == 0)
			{
				containerBelow = null;
				containerBelow = NearestSurfaceBelowPos(leftSideBottom, item, false, 100f);
				if (containerBelow != null ) 
				{
					nearestSurfaces.Add(containerBelow);
				}

				containerBelow = NearestSurfaceBelowPos(rightSideBottom, item, false, 100f);
				if (containerBelow != null) 
				{
					nearestSurfaces.Add(containerBelow);
				}
			}
		}

		// The highest sorting order wins; on a tie the earlier candidate stays, except that a
		// container or a hand replaces a head. Example: a floor (0) and a shelf (1) yield the
		// shelf.
		Surface nearestTrueSurface = null;
		foreach(Surface hit in nearestSurfaces)
		{
			if (nearestTrueSurface == null) 
			{
				nearestTrueSurface = hit;
			} 
			else if (SortingOrderForSurface(hit) > SortingOrderForSurface(nearestTrueSurface)) 
			{
				nearestTrueSurface = hit;
			} else if (SortingOrderForSurface(hit) == SortingOrderForSurface(nearestTrueSurface))
			{
				if (hit is ContainerSurface && nearestTrueSurface is CharacterHeadSurface)
				{
					nearestTrueSurface = hit;
				} else if (hit is CharacterHandSurface && nearestTrueSurface is CharacterHeadSurface)
				{
					nearestTrueSurface = hit;
				}
			}
		}

		// Re-resolves a floor choice to the first valid surface under the bottom centre, but only
		// adopts it when that surface is also a floor.
		if (nearestTrueSurface is FloorSurface) 
		{
			Surface fallThroughSurface = NearestSurfaceBelowPos(centerPoint, item, false, 100f);
			if (fallThroughSurface != null && fallThroughSurface is FloorSurface) nearestTrueSurface = fallThroughSurface;
		}

		// bottomSurface is held back here so that the lake checks below can take priority over it.
		if (nearestTrueSurface != null && nearestTrueSurface != bottomSurface) 
		{
			// Hats stack, so a hat, or a hat dropped on a head, is redirected to the character's
			// topmost hat.
			if (nearestTrueSurface is HatSurface && ((HatSurface) nearestTrueSurface).AttachedToCharacter() != null) 
			{
				nearestTrueSurface = ((HatSurface) nearestTrueSurface).AttachedToCharacter().TopHatSurface();
			} else if (nearestTrueSurface is CharacterHeadSurface && item is DraggableHat && ((CharacterHeadSurface) nearestTrueSurface).character.TopHatSurface() != null) 
			{
				nearestTrueSurface = ((CharacterHeadSurface) nearestTrueSurface).character.TopHatSurface();
			}

			return nearestTrueSurface;
		}

		// Four uncached rays, up then down from each bottom corner, return the LakeSurface on the
		// first collider that has one. This may be a different object from the lakeSurface field.
		if (lakeSurface) 
		{
			RaycastHit2D[] rays = Physics2D.RaycastAll(leftSideBottom, new Vector2(0, 1));
			foreach ( RaycastHit2D ray in rays ) 
			{
				if (ray.collider.gameObject.GetComponent<LakeSurface>() != null) 
				{
					return ray.collider.gameObject.GetComponent<LakeSurface>();
				}
			}

			rays = Physics2D.RaycastAll(rightSideBottom, new Vector2(0, 1));
			foreach ( RaycastHit2D ray in rays ) 
			{
				if (ray.collider.gameObject.GetComponent<LakeSurface>() != null) 
				{
					return ray.collider.gameObject.GetComponent<LakeSurface>();
				}
			}

			rays = Physics2D.RaycastAll(leftSideBottom, new Vector2(0, -1));
			foreach ( RaycastHit2D ray in rays ) 
			{
				if (ray.collider.gameObject.GetComponent<LakeSurface>() != null) 
				{
					return ray.collider.gameObject.GetComponent<LakeSurface>();
				}
			}
			
			rays = Physics2D.RaycastAll(rightSideBottom, new Vector2(0, -1));
			foreach ( RaycastHit2D ray in rays ) 
			{
				if (ray.collider.gameObject.GetComponent<LakeSurface>() != null) 
				{
					return ray.collider.gameObject.GetComponent<LakeSurface>();
				}
			}

			// An item whose bottom-left corner is left of the room's minimum x lands in the lake.
			if (leftSideBottom.x < RoomDimensions.Instance.Bounds.min.x) 
			{
				return lakeSurface;
			}

		}

		return bottomSurface;


	}

	/// <summary>
	/// A SpriteRenderer's order takes precedence over every type rule, so a floor with a renderer
	/// uses that order instead of 0. A tabletop without its own sprite gets an order derived from
	/// the position of its bottom edge. Surfaces matching no rule get 2.
	/// </summary>
	int SortingOrderForSurface(Surface aSurface)
	{
		if (aSurface.gameObject.GetComponent<SpriteRenderer>() != null) 
		{
			return aSurface.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
		} else if (aSurface is TabletopSurface && ((TabletopSurface) aSurface).tabletopSprite != null)
		{
			return ((TabletopSurface) aSurface).tabletopSprite.sortingOrder;
		} else if (aSurface is TabletopSurface && ((TabletopSurface) aSurface).tabletopSprite == null)
		{
			return Utilities.Instance.LayerOrderForPosition (new Vector3(aSurface.transform.position.x,aSurface.BottomEdge(),aSurface.transform.position.z));
		} else if (aSurface is FloorSurface)
		{
			return 0;
		} else if (aSurface is ShelfSurface)
		{
			return 1;
		}

		return 2;
	}
	
	/// <summary>
	/// Hits without a Surface component may redirect to one through an ISurfaceRelay component,
	/// which is looked up by type name. Two colliders relaying to the same surface add it twice,
	/// and the callers remove the duplicates.
	/// </summary>
	List<Surface> NearestSurfacesAtPos (Vector2 startPosForRay, DraggableItem item)
	{
		RaycastHit2D[] hits = HitsAtPosition(startPosForRay);
		List<Surface> nearestSurfaces = new List<Surface>();

		foreach (RaycastHit2D hit in hits) 
		{
			Surface surface = hit.collider.gameObject.GetComponent<Surface>();
			if (surface == null && hit.collider.gameObject.GetComponent("ISurfaceRelay")  != null) 
			{
				surface = ((ISurfaceRelay)hit.collider.gameObject.GetComponent("ISurfaceRelay")).AssociatedSurface();
			}

			if (surface != null && SurfaceIsValidForItem(surface, item))
			{
				nearestSurfaces.Add(surface);
			}


		}

		return nearestSurfaces;
	}

	/// <summary>
	/// Returns every CharacterHandSurface at the point without validating it; item is not used
	/// here.
	/// </summary>
	List<Surface> HandSurfacesAtPos (Vector2 startPosForRay, DraggableItem item)
	{
		RaycastHit2D[] hits = HitsAtPosition(startPosForRay);
		List<Surface> nearestSurfaces = new List<Surface>();
		
		foreach (RaycastHit2D hit in hits) 
		{
			CharacterHandSurface surface = hit.collider.gameObject.GetComponent<CharacterHandSurface>();
			if (surface != null) 
			{
				nearestSurfaces.Add(surface);
			}
		}
		
		return nearestSurfaces;
	}

	/// <summary>
	/// Returns the first valid hit in array order. A rayDistance of exactly 100 uses the cached
	/// unlimited cast, and any other value casts uncached up to that distance.
	/// </summary>
	Surface NearestSurfaceBelowPos(Vector2 startPosForRay, DraggableItem item, bool shouldBeContainerOrStackable, float rayDistance)
	{
		RaycastHit2D[] hitArray;
		if (rayDistance == 100f)
		{
			hitArray = HitsBelowPosition(startPosForRay);
		} else {
			hitArray = Physics2D.RaycastAll(startPosForRay, new Vector2(0f,-1f), rayDistance);
		}
		
		foreach (RaycastHit2D hit in hitArray) 
		{
			Surface surface = hit.collider.gameObject.GetComponent<Surface>();
			if (surface == null && hit.collider.gameObject.GetComponent("ISurfaceRelay")  != null) 
			{
				surface = ((ISurfaceRelay)hit.collider.gameObject.GetComponent("ISurfaceRelay")).AssociatedSurface();
			}

			// In container mode a null surface also fails both type checks and is skipped.
			if (shouldBeContainerOrStackable && !(surface is ContainerSurface) && !(surface is StackableSurface)) continue;

			// Head, hat and hand surfaces are skipped when the item's bottom is more than 3 units
			// above their bottom edge. Example: item bottom 5 and surface bottom 1.5 give 3.5, so
			// the surface is skipped.
			if (surface is CharacterHeadSurface || surface is HatSurface || surface is CharacterHandSurface)
			{
				float distanceFromTopToBottom = item.GetBottomPos() - surface.BottomEdge();
				if (distanceFromTopToBottom > 3f) continue;


			}

			if (surface != null && SurfaceIsValidForItem(surface, item))
			{
				return surface;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Applies rejection rules in sequence and returns false at the first one that matches; true
	/// means every rule passed. The later rules use costlier work: character and door occlusion,
	/// the container order comparison, the surface's own fit test, and ancestor walks.
	/// </summary>
	bool SurfaceIsValidForItem(Surface nearestSurface, DraggableItem item)
	{
		if (nearestSurface == null)
		{
			return false;
		}

		if (nearestSurface is DrinkContainerSurface) return false; //never a valid surface, need to be checked first

		// Rejects surfaces that belong to an item currently being trashed.
		if (nearestSurface.gameObject.GetComponent<DraggableItem>() != null && nearestSurface.gameObject.GetComponent<DraggableItem>().isBeingTrashed) return false;
		
		// A sidewalk accepts only characters, and only while Utilities reports it visible.
		if (nearestSurface is SidewalkSurface && !Utilities.Instance.SidewalkIsVisible() ) 
		{
			return false;
		}

		if (nearestSurface is SidewalkSurface && !(item is DraggableCharacter)) return false;
		
		// A hand accepts no non-baby character and cannot hold its own character. A baby's hand
		// cannot take another baby. A sleeping character cannot receive the item, and the chosen
		// hand must be empty. Items carrying a ChairSurface are refused.
		if (nearestSurface is CharacterHandSurface)
		{
			if (item is DraggableCharacter && !(item is DraggableBaby))
			{
				return false;
			}
			
			if (((CharacterHandSurface)nearestSurface).character.draggableCharacter == item) 
			{
				return false;
			}

			if (((CharacterHandSurface)nearestSurface).character.draggableCharacter is DraggableBaby && item is DraggableBaby) 
			{
				return false;
			}
			
			if (((CharacterHandSurface)nearestSurface).character.isSleeping) 
			{
				return false;
			}
			
			if (((CharacterHandSurface)nearestSurface).leftHand && ((CharacterHandSurface)nearestSurface).character.ItemInLeftHand != null) 
			{
				return false;
			}

			if (!((CharacterHandSurface)nearestSurface).leftHand && ((CharacterHandSurface)nearestSurface).character.ItemInRightHand != null) 
			{
				return false;
			}
			
			if (item.GetComponent<ChairSurface>() != null) 
			{
				return false;
			}
		}
		
		// The cone holder takes only items with a StackableConeSurface, and only while it holds
		// nothing.
		if (nearestSurface is IcecreamConeHolderContainerSurface) 
		{
			if (item.GetComponent<StackableConeSurface>() == null || ((IcecreamConeHolderContainerSurface) nearestSurface).NumberOfItems() > 0) 
			{
				return false;
			}
		}
		
		if (nearestSurface is ContainerSurface && item is DraggableContainer) 
		{
			return false;
		}

		// Among containers, a balloon can enter only a trash can.
		if (nearestSurface is ContainerSurface && item is DraggableBalloon && !(nearestSurface is TrashCanSurface)) 
		{
			return false;
		}
		
		if (nearestSurface is ContainerSurface && item is DraggableCharacter) 
		{
			return false;
		}
		
		if (nearestSurface.onlyForCharacters && !(item is DraggableCharacter)) 
		{
			return false;
		}
		
		// A head accepts only hats and edible items.
		if (!(item is DraggableHat) && !item.isEdible && nearestSurface is CharacterHeadSurface) 
		{
			return false;
		}
		
		if (!(item is DraggableHat) && nearestSurface is HatSurface)
		{
			return false;
		}

		if (nearestSurface is HatSurface && ((HatSurface) nearestSurface).AttachedToCharacter() != null && ((HatSurface) nearestSurface).AttachedToCharacter().isSleeping)
		{
			return false;
		}
		
		// A hat is refused when the head's character is asleep, or when its grandparent transform
		// carries a sleeping Character.
		if (item is DraggableHat)
		{
			//do not place on sleeping characters
			if (nearestSurface is CharacterHeadSurface)
			{
				if (((CharacterHeadSurface) nearestSurface).character.isSleeping)
				{
					return false;
				}
				
				if (((CharacterHeadSurface) nearestSurface).character.transform.parent != null && 
				    ((CharacterHeadSurface) nearestSurface).character.transform.parent.parent != null && 
				    ((CharacterHeadSurface) nearestSurface).character.transform.parent.parent.gameObject.GetComponent<Character>() != null && 
				    ((CharacterHeadSurface) nearestSurface).character.transform.parent.parent.gameObject.GetComponent<Character>().isSleeping)
				{
					return false;		
				}
			} else if (nearestSurface is HatSurface)
			{
				// A hat cannot be stacked on a loose hat; the hat surface must be attached to a
				// character who is awake and not held by a sleeping Character.
				if (((HatSurface) nearestSurface).AttachedToCharacter() == null || ((HatSurface) nearestSurface).AttachedToCharacter().isSleeping)
				{
					return false;
				}
				
				
				if (((HatSurface) nearestSurface).AttachedToCharacter() != null &&
				    ((HatSurface) nearestSurface).AttachedToCharacter().transform.parent != null && 
				    ((HatSurface) nearestSurface).AttachedToCharacter().transform.parent.parent != null && 
				    ((HatSurface) nearestSurface).AttachedToCharacter().transform.parent.parent.gameObject.GetComponent<Character>() != null && 
				    ((HatSurface) nearestSurface).AttachedToCharacter().transform.parent.parent.gameObject.GetComponent<Character>().isSleeping)
				{
					return false;		
				}
			}
		}
		
		// An item cannot land on its own surface.
		if (nearestSurface == item.GetComponent<Surface>(  ))
		{
			return false;
		}
		
		// Beds are only for characters, characters use tabletops only if they are beds, and
		// characters never go on shelves.
		if (!(item is DraggableCharacter) && nearestSurface is BedSurface) 
		{
			return false;
		}
		
		if (item is DraggableCharacter && nearestSurface is TabletopSurface && !(nearestSurface is BedSurface)) 
		{
			return false;
		}
		
		if (item is DraggableCharacter && nearestSurface is ShelfSurface) 
		{
			return false;
		}
		
		if (nearestSurface is BedSurface && ((BedSurface) nearestSurface).taken) 
		{
			return false;
		}
		
		// Chairs take only characters or animals and honour the baby-only flag. A taken chair
		// refuses unless it is a sofa, and a chair parented under a hand refuses.
		if (nearestSurface is ChairSurface && ((ChairSurface) nearestSurface).onlyForBabies && !(item is DraggableBaby)) 
		{
			return false;
		}
		
		if (nearestSurface is ChairSurface && !(item is DraggableCharacter) && !(item is DraggableAnimal)) 
		{
			return false;
		}
		
		if (nearestSurface is ChairSurface && !(nearestSurface is SofaSurface) && ((ChairSurface) nearestSurface).taken) 
		{
			return false;
		}
		
		if (nearestSurface is ChairSurface && nearestSurface.transform.parent != null && nearestSurface.transform.parent.GetComponent<CharacterHandSurface>() != null) 
		{
			return false;
		}
		
		if (item.GetComponent<ChairSurface>() != null && item.GetComponent<ChairSurface>().taken && nearestSurface is CharacterHandSurface) 
		{
			return false;
		}
		
		// Stops a stack from being put into a container that already sits in that same stack.
		if (nearestSurface is ContainerSurface && item.GetComponent<StackableSurface>() != null) 
		{
			StackableSurface stack = item.GetComponent<StackableSurface>();
			foreach (GeneralItem itemOnSurface in stack.ItemsOnSurface) 
			{
				if (itemOnSurface.transform == nearestSurface.transform) 
				{
					return false;
				}
			}
		}
		
		if (nearestSurface is IceCreamShelfSurface && !(item is DraggableIceBall)) 
		{
			return false;
		}
		
		if (nearestSurface is StackableSurface && item.GetComponent<StackableConeSurface>()) 
		{
			return false;
		}
		
		if (nearestSurface is StackableSurface && nearestSurface.transform.GetComponent<DraggableItem>() != null && nearestSurface.transform.GetComponent<DraggableItem>().IsInTheWater()) 
		{
			return false;
		}
		
		// Cones still inside a dispenser, and the dispenser itself, never accept items.
		if (nearestSurface is StackableConeSurface && nearestSurface.transform.parent.GetComponent<ConeDispencerSurface>() != null ) 
		{
			return false;
		}
		
		if (nearestSurface is ConeDispencerSurface) 
		{
			return false;
		}
		
		if (nearestSurface is StackableFoodSurface && !item.isEdible) 
		{
			return false;
		}
		
		if (nearestSurface is StackableSurface && item.GetComponent<ContainerSurface>() != null) 
		{
			return false;
		}
		
		// The trash refuses animals, wrapped gifts, jars, hats, tabletops, and containers, stacks
		// or chairs that still hold items.
		if (nearestSurface is TrashCanSurface && item is DraggableAnimal) 
		{
			return false;
		}
		
		if (nearestSurface is TrashCanSurface && item is DraggableGift && !((DraggableGift) item).hasBeenUnwrapped) 
		{
			return false;
		}
		
		if (nearestSurface is TrashCanSurface && item is DraggableJar) 
		{
			return false;
		}
		
		if (nearestSurface is TrashCanSurface && item is DraggableHat) 
		{
			return false;
		}
		
		if (nearestSurface is TrashCanSurface && item.GetComponent<ContainerSurface>() != null && item.GetComponent<ContainerSurface>().NumberOfItems() > 0) 
		{
			return false;
		}

		if (nearestSurface is TrashCanSurface && item.GetComponent<StackableSurface>() != null && item.GetComponent<StackableSurface>().NumberOfItems() > 0) 
		{
			return false;
		}
		
		if (nearestSurface is TrashCanSurface && item.GetComponent<TabletopSurface>() != null) 
		{
			return false;
		}
		
		if (nearestSurface is TrashCanSurface && item.GetComponent<ChairSurface>() != null && item.GetComponent<ChairSurface>().NumberOfItems() > 0) 
		{
			return false;
		}
		
		// Stack rules: no characters, and no stack already topped by a stack. The target cannot be
		// part of the item's own stack, a stack goes only onto an empty stack, and the capacity is
		// three items.
		if (nearestSurface is StackableSurface && item is DraggableCharacter) 
		{
			return false;
		}
		
		if (nearestSurface is StackableSurface && ((StackableSurface) nearestSurface).IsOccupiedByStackableSurface()) 
		{
			return false;
		}
		
		if (nearestSurface is StackableSurface && item.GetComponent<StackableSurface>() != null && item.GetComponent<StackableSurface>().HasSurfaceInStack(nearestSurface)) 
		{
			return false;
		}
		
		if (nearestSurface is StackableSurface && nearestSurface.NumberOfItems() > 0 && item.GetComponent<StackableSurface>()) 
		{
			return false;
		}
		
		if (nearestSurface is StackableSurface && nearestSurface.NumberOfItems() >= 3) 
		{
			return false;
		}
		
		// Trays hold at most ten items; hooks need a hangable item and must be free.
		if (nearestSurface is TraySurface && nearestSurface.NumberOfItems() >= 10) 
		{
			return false;
		}
		
		if (nearestSurface is HookSurface && !item.isHangable) 
		{
			return false;
		}
		
		if (nearestSurface is HookSurface && ((HookSurface) nearestSurface).IsOccupied()) 
		{
			return false;
		}
		
		if (nearestSurface is TVSurface && !(item is DraggableMovieDisc)) 
		{
			return false;
		}
		
		if (nearestSurface is MoneySurface && !(item is DraggableMoney)) 
		{
			return false;
		}
		
		if (nearestSurface is VaseContainerSurface && !item.fitsInVase) 
		{
			return false;
		}
		
		// For non-characters, a character standing in front of the surface blocks it. Hands,
		// lakes, heads and hats on that same character are exempt.
		if (!(item is DraggableCharacter) && CharacterInFrontOfSurface(nearestSurface, item) != null && !(nearestSurface is CharacterHandSurface) && !(nearestSurface is LakeSurface) && !(nearestSurface is CharacterHeadSurface))
		{
			if (!(nearestSurface is HatSurface) || !(((HatSurface) nearestSurface).AttachedToCharacter() == CharacterInFrontOfSurface(nearestSurface, item)))
			{
				return false;
			}
		}


		// Except on conveyors, the item's bottom must be no lower than 0.01 below the shelf's
		// bottom edge. Example: a shelf bottom of 2.0 accepts an item bottom of 1.995 but refuses
		// 1.98.
		if (nearestSurface is ShelfSurface && !(nearestSurface is ConveyoringSurface) && !(nearestSurface.BottomEdge() - .010f <= item.GetBottomPos()))
		{
			return false;
		}
		
		if (DoorIsInFrontOfSurface(nearestSurface))
		{
			return false;
		}

		// Keeps the size from BoundsOnSurface but centres the bounds on the item's pivot for the
		// fit test.
		Bounds boundsOnSurface = item.BoundsOnSurface(nearestSurface);
		boundsOnSurface = new Bounds(item.transform.position, boundsOnSurface.size);

		// Refuses when a different, lower container under the item's bottom is drawn above this
		// one. That other container must also not be the item's own surface.
		if (nearestSurface is ContainerSurface)
		{
			ContainerSurface surface = LowestContainerAtPosition(item.transform.position - new Vector3(0f, boundsOnSurface.extents.y, 0f));
			if (surface != null && surface != nearestSurface) 
			{
				if (item.gameObject.GetComponent<Surface>() != surface && surface.gameObject.GetComponent<SpriteRenderer>().sortingOrder > nearestSurface.gameObject.GetComponent<SpriteRenderer>().sortingOrder)
				{
					return false;
				}
			}
		}
		
		
		// Containers cap at ten items; IsFull is invoked on the container before refusing.
		if (nearestSurface is ContainerSurface && ((ContainerSurface) nearestSurface).NumberOfItems() >= 10)
		{
			((ContainerSurface) nearestSurface).IsFull();
			return false;
		}
		
		// The ice cream vendor accepts only an object named "IceCream" that also carries
		// DraggableAnimal.
		if (nearestSurface is IceCreamGuySurface)
		{
			if (item.gameObject.name != "IceCream" || item.GetComponent<DraggableAnimal>() == null) 
			{
				return false;
			}
		}
		
		if (nearestSurface is ContainerSurface && nearestSurface.gameObject.name == "TreasureChest_Front" && item.gameObject.name == "IceCream") 
		{
			return false;
			
		}

		if (nearestSurface is ContainerSurface && nearestSurface.gameObject.GetComponent<DraggableItem>() != null && nearestSurface.gameObject.GetComponent<DraggableItem>().IsInTheWater() ) 
		{
			return false;
		}
		
		// The final size check is delegated to the surface's own ItemFitsOnSurface.
		if (!nearestSurface.ItemFitsOnSurface(boundsOnSurface))
		{
			return false;
		}
		
		
		// The sleeping-ancestor check is skipped only for edible items aimed at a head.
		if (!item.isEdible || !(nearestSurface is CharacterHeadSurface)) 
		{
			if (SurfaceIsChildOfSleepingCharacter(nearestSurface)) 
			{
				return false;
			}
		}

		if (SurfaceIsOnBottomOfLake(nearestSurface)) 
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Clamps the item's height into the surface's vertical span and finds the lowest character
	/// there. Example: for a surface spanning 1 to 2 and an item bottom at 3, the probe is taken at
	/// y 2.
	/// </summary>
	BaseCharacter CharacterInFrontOfSurface(Surface surface, DraggableItem item)
	{
		Vector2 posForRay = item.transform.position;
		if (item.GetBottomPos() > surface.TopEdge())
		{
			posForRay = new Vector2(posForRay.x, surface.TopEdge());
		} else if (item.GetBottomPos() < surface.BottomEdge())
		{
			posForRay = new Vector2(posForRay.x, surface.BottomEdge());
		}

		BaseCharacter characterInFront = LowestCharacterAtPosition(posForRay);

		if (characterInFront == null) return null;

		DraggableItem characterItem = characterInFront.gameObject.GetComponent<DraggableItem>();
		// The character counts as in front only if its bottom is below the surface's bottom edge
		// and it draws above the surface.
		if (characterInFront != null && characterItem.GetBottomPos() < surface.BottomEdge() && SortingOrderForSurface(surface) < characterItem.GetSortingOrder()) 
		{
			return characterInFront;
		}
		
		return null;
	}
	
	/// <summary>
	/// Probes at the surface's pivot for tappable or fridge doors whose sprite draws above the
	/// surface.
	/// </summary>
	public bool DoorIsInFrontOfSurface(Surface surface)
	{
		if (surface == null) return false;

		RaycastHit2D[] hits = HitsAtPosition(surface.transform.position);
		
		foreach (RaycastHit2D hit in hits) 
		{
			TappableDoorItem door = hit.collider.gameObject.GetComponent<TappableDoorItem>();
			if (door != null && door.GetComponent<SpriteRenderer>() != null && door.GetComponent<SpriteRenderer>().sortingOrder > SortingOrderForSurface(surface)) 
			{
				return true;
			}
			
			DraggableFridgeDoor fridgeDoor = hit.collider.gameObject.GetComponent<DraggableFridgeDoor>();
			if (fridgeDoor != null && fridgeDoor.GetComponent<SpriteRenderer>() != null && fridgeDoor.GetComponent<SpriteRenderer>().sortingOrder > SortingOrderForSurface(surface)) 
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Among the characters at the point, picks the one whose DraggableItem bottom is lowest; the
	/// first character found seeds the comparison.
	/// </summary>
	public BaseCharacter LowestCharacterAtPosition(Vector3 startPosForRay)
	{
		BaseCharacter lowestCharacter = null;
		
		RaycastHit2D[] hits = HitsAtPosition(startPosForRay);
		
		foreach (RaycastHit2D hit in hits) 
		{
			BaseCharacter character = hit.collider.gameObject.GetComponent<BaseCharacter>();
			if (character != null && lowestCharacter == null) 
			{
				lowestCharacter = character;
			} else if (character != null && character.gameObject.GetComponent<DraggableItem>().GetBottomPos() < lowestCharacter.gameObject.GetComponent<DraggableItem>().GetBottomPos()) 
			{
				lowestCharacter = character;
			}
		}
		
		return lowestCharacter;
		
	}


	
	/// <summary>
	/// Looks down from the point, including containers reached through ISurfaceRelay, and keeps the
	/// one with the lowest bottom edge. Containers whose top is more than 0.2 below the point are
	/// skipped. Example: a point at y 1.0 and a top at 0.7 differ by 0.3, so that container is
	/// skipped.
	/// </summary>
	public ContainerSurface LowestContainerAtPosition(Vector3 startPosForRay)
	{
		ContainerSurface lowestContainer = null;
		
		RaycastHit2D[] hits = HitsBelowPosition(startPosForRay);
		
		foreach (RaycastHit2D hit in hits) 
		{
			ContainerSurface container = hit.collider.gameObject.GetComponent<ContainerSurface>();
			if (container == null && hit.collider.gameObject.GetComponent("ISurfaceRelay")  != null) 
			{
				Surface surface = ((ISurfaceRelay)hit.collider.gameObject.GetComponent("ISurfaceRelay")).AssociatedSurface();
				if (surface is ContainerSurface)
				{
					container = (ContainerSurface) surface;
				}
			}

			if (container == null) continue;

			if (startPosForRay.y - container.TopEdge() > .2f) continue;

			if (container != null && lowestContainer == null) 
			{
				lowestContainer = container;
			} else if (container != null && container.BottomEdge() < lowestContainer.BottomEdge()) 
			{
				lowestContainer = container;
			}
		}
		
		return lowestContainer;
		
	}

	/// <summary>
	/// Runs after every Update in the frame, so each frame starts with empty caches; colliders
	/// moved after a query in the same frame are seen only in the next frame.
	/// </summary>
	void LateUpdate()
	{
		hitsAtPosition.Clear();
		hitsBelowPosition.Clear();
	}
	
	/// <summary>
	/// Walks every ancestor, not just the direct parent.
	/// </summary>
	bool SurfaceIsChildOfSleepingCharacter(Surface surface)
	{
		for (Transform t = surface.transform.parent; t != null; t = t.parent)
		{
			if (t.gameObject.GetComponent<Character>() != null && t.gameObject.GetComponent<Character>().isSleeping)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True only when the surface's top parent within the lake is a DraggableItem whose
	/// ItemShouldSink returns true.
	/// </summary>
	bool SurfaceIsOnBottomOfLake(Surface aSurface)
	{
		Transform topParent = aSurface.TopParentInLakeSurface();
		
		if (topParent == null) 
		{
			return false;
		}
		
		DraggableItem item = topParent.gameObject.GetComponent<DraggableItem>();
		
		if (item == null) 
		{
			return false;
		}
		
		if (!item.ItemShouldSink()) 
		{
			return false;
		}
		
		return true;
		
	}
}
