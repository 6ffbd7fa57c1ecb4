using UnityEngine;

// The base of every item: what kind of thing it is, how big it is and how it is lit and sorted.
public class GeneralItem : MonoBehaviour
{

	public enum AudioType { hard, light, soft, wet }

	public enum ChewAudioType { normal, chrispy, sloppy, silent }

	public bool isEdible = false;
	public bool isCooked = false;

	public AudioType audioType = AudioType.hard;
	public ChewAudioType chewAudioType = ChewAudioType.normal;
	public Color eatParticlesColor = Color.white;

	public bool isLitAsBackground = false;

	public SpriteRenderer sprite;
	public AnimatedSprite animatedSprite;
	public LightSource lightSource;

	// Measured at first use (an item at rest) and kept until InvalidateBounds,
	// so the 1.2 scale-up of a drag does not change where the item lands
	private bool hasSize = false;
	private Vector2 size;
	private Vector2 center;

	// The last bounds handed out and the angle they were made for
	private bool hasBounds = false;
	private float boundsAngle;
	private Bounds bounds;

	public virtual void Awake()
	{
		if (sprite == null)
		{
			sprite = GetComponent<SpriteRenderer>();
		}
		Events.Instance.AddListener<LightingEvent>(OnLightingChanged);
	}

	public virtual void Start()
	{
		if (animatedSprite == null)
		{
			animatedSprite = GetComponent<AnimatedSprite>();
		}
		if (lightSource == null)
		{
			lightSource = GetComponent<LightSource>();
		}
	}

	private void OnDestroy()
	{
		Events.Instance.RemoveListener<LightingEvent>(OnLightingChanged);
	}

	public void OnLightingChanged(LightingEvent e)
	{
		if (LightManager.Instance == null)
		{
			return;
		}

		if (this is DraggableCharacter)
		{
			// Every body part; the items a character holds or wears tint themselves
			foreach (SpriteRenderer part in GetComponentsInChildren<SpriteRenderer>())
			{
				if (OwnerOf(part.transform) == this)
				{
					part.color = LightManager.Instance.getTintForSprite(part.transform.position, isLitAsBackground);
				}
			}
			foreach (GeneralItem item in GetComponentsInChildren<GeneralItem>())
			{
				if (item != this)
				{
					item.OnLightingChanged(e);
				}
			}
			return;
		}

		Color tint = LightManager.Instance.getTintForSprite(transform.position, isLitAsBackground);
		if (sprite != null)
		{
			sprite.color = tint;
		}
		if (GetComponent<DrinkContainerSurface>() != null)
		{
			GetComponent<DrinkContainerSurface>().SetLightColor(tint);
		}
		if (GetComponent<JarSurface>() != null)
		{
			GetComponent<JarSurface>().SetLightColor(tint);
		}
	}

	private GeneralItem OwnerOf(Transform part)
	{
		for (Transform t = part; t != null; t = t.parent)
		{
			GeneralItem item = t.GetComponent<GeneralItem>();
			if (item != null)
			{
				return item;
			}
		}
		return null;
	}

	public void InvalidateBounds()
	{
		hasSize = false;
		hasBounds = false;
	}

	// The sprite's own size and centre (colliders are often enlarged to be easier to touch), else the BoxCollider2D's,
	// under the item's world scale
	private void MeasureSize()
	{
		if (hasSize)
		{
			return;
		}
		if (sprite != null && sprite.sprite != null)
		{
			size = sprite.sprite.bounds.size;
			center = sprite.sprite.bounds.center;
		}
		else if (GetComponent<BoxCollider2D>() != null)
		{
			size = GetComponent<BoxCollider2D>().size;
			center = GetComponent<BoxCollider2D>().center;
		}
		else
		{
			size = Vector2.zero;
			center = Vector2.zero;
			return;
		}

		Vector3 scale = Vector3.one;
		for (Transform t = transform; t != null; t = t.parent)
		{
			scale = new Vector3(scale.x * t.localScale.x, scale.y * t.localScale.y, 1f);
		}
		size = new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y));
		center = new Vector2(center.x * scale.x, center.y * scale.y);
		hasSize = true;
	}

	public virtual Vector2 Center()
	{
		MeasureSize();
		return center;
	}

	public virtual Vector2 ItemSize()
	{
		MeasureSize();
		return size;
	}

	public virtual Bounds BoundsForRotation(float angleInDegrees)
	{
		if (hasBounds && hasSize && boundsAngle == angleInDegrees)
		{
			return bounds;
		}

		Vector2 itemSize = ItemSize();
		float cos = Mathf.Abs(Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
		float sin = Mathf.Abs(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad));
		Vector3 rotatedSize = new Vector3(itemSize.x * cos + itemSize.y * sin, itemSize.x * sin + itemSize.y * cos, 0f);

		bounds = new Bounds(Center(), rotatedSize);
		boundsAngle = angleInDegrees;
		hasBounds = true;
		return bounds;
	}

	public virtual Bounds BoundsOnSurface(Surface surface)
	{
		return BoundsForRotation(transform.eulerAngles.z);
	}

	public virtual float GetBottomPos()
	{
		return transform.position.y + Center().y - BoundsForRotation(transform.eulerAngles.z).extents.y;
	}

	public virtual int GetSortingOrder()
	{
		if (sprite == null)
		{
			return 0;
		}
		return sprite.sortingOrder;
	}

	public virtual void SetOrderInLayer(int order)
	{
		if (sprite != null)
		{
			sprite.sortingOrder = order;
		}
	}

	// itemPosition is the y of the item's pivot (its transform)
	public virtual void UpdateSortingLayer(float itemPosition)
	{
		float itemBottomY = itemPosition - BoundsForRotation(transform.eulerAngles.z).extents.y + Center().y;
		Vector3 spritePos = new Vector3(transform.position.x, itemBottomY, transform.position.z);
		SetOrderInLayer(Utilities.Instance.LayerOrderForPosition(spritePos));
	}
}
