/*
 * Acts as a character's head. It accepts only DraggableHat items, passes each one to the character
 * as a hat, and draws hats at the character's own sorting order with local z -0.02. It also plays
 * the eating effect: a particle prefab spawned at the mouth and tinted by the light at the head.
 * From the editor, it feeds the nose position to the character.
 */
using UnityEngine;

public class CharacterHeadSurface : Surface
{
    public BaseCharacter character;
    public Vector3 hatPositionBottomEdge;
    public Vector3 mouthPosition;
    public Vector3 nosePosition;
	public Vector3 sleepZPosition;
    public ParticleSystem eatParticles;
    public ParticleSystem eatParticles2;
    
    public override void Awake()
    {
        base.Awake();

        // An assigned character wins; otherwise a BaseCharacter on this object is used, then one
        // on the parent.
        if (character == null)
        {
            if (gameObject.GetComponent<BaseCharacter>() != null)
            {
                character = gameObject.GetComponent<BaseCharacter>();
            }
            else if (transform.parent != null)
            {
                character = transform.parent.gameObject.GetComponent<BaseCharacter>();
            }
        }
    }

    public new void Start()
    {
        base.Start();

        // A mouth position left at zero in the inspector falls back to a fixed default.
        if (mouthPosition == Vector3.zero)
        {
            mouthPosition = new Vector3(0f, -0.8912225f, 0f);
        }
    }

	public override void DoInitialSorting ()
    {
        base.DoInitialSorting();

        foreach (GeneralItem item in itemsOnSurface)
        {
            character.AddHat(item.gameObject, true);

            if (item is DraggableHat)
            {
                // Each hat is placed by its own LocalPositionOnHead for this head, after it has
                // been handed to the character.
                item.gameObject.transform.localPosition = (item as DraggableHat).LocalPositionOnHead(this);
            }
        }

        SortItems();
    }

    protected override void AddItemToSurface(GeneralItem item, float itemPositionY)
    {
        // Non-hat items are logged as errors and refused; they never enter the list.
        if (!(item is DraggableHat))
        {
            Debug.LogError("ERROR! Trying to add " + item.gameObject.name + " as a hat to " + gameObject.name);
            return;
        }

        itemsOnSurface.Add(item);
        character.AddHat(item.gameObject, false);
        SortItems(item, itemPositionY);

        if (item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform))
        {
            Utilities.Instance.AddedToSidewalk(item as DraggableItem);
        }
    }

    public override void SortItems(GeneralItem itemToSort, float targetPosY)
    {
        foreach (GeneralItem item in itemsOnSurface)
        {
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -0.02f);
            item.SetOrderInLayer(character.GetComponent<DraggableItem>().GetSortingOrder());

            //check if this item has surfaces
            if (item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0)
            {
                item.GetComponent<Surface>().SortItems();
            }
        }

        //make sure eat particles get sorted properly as well
        if (eatParticles != null)
        {
            if (character == null)
            {
                Debug.Log("Character is null!");
            }

            // Both particle systems draw one order above the character, so the effect shows over
            // the head.
            eatParticles.renderer.sortingOrder = character.GetComponent<DraggableItem>().GetSortingOrder() + 1;
            eatParticles2.renderer.sortingOrder = character.GetComponent<DraggableItem>().GetSortingOrder() + 1;
        }
    }
    public void Eat(Color color)
    {
        //create eat particles
        GameObject particlesObject = (GameObject)Instantiate(Resources.Load("Prefabs/Effects/EatParticles", typeof(GameObject)));

        particlesObject.renderer.sortingLayerName = "Items";
        particlesObject.renderer.sortingOrder = character.GetComponent<DraggableItem>().GetSortingOrder() + 1;

        //make a child of this object
        particlesObject.transform.parent = transform;
        // Parenting the effect to the head keeps it at the mouth while the character moves.
        particlesObject.transform.localPosition = mouthPosition;

        eatParticles = particlesObject.GetComponent<ParticleSystem>();

        //do some light manager tint
        Color adjustedColor = color;

        if (LightManager.Instance && GetComponent<SpriteRenderer>())
        {
            Color tint = LightManager.Instance.getTintForSprite(GetComponent<SpriteRenderer>().transform.position, false); 
            // The tint multiplies per channel: color (1, 0.5, 0, 1) under tint (0.8, 0.8, 0.8, 1)
            // gives (0.8, 0.4, 0, 1).
            adjustedColor = color * tint;
        }

        eatParticles.startColor = adjustedColor;
        eatParticles.Play();

        //crumbs
        GameObject crumbsObject = particlesObject.transform.FindChild("EatParticles_Crumbs").gameObject;
        crumbsObject.renderer.sortingLayerName = "Items";
        crumbsObject.renderer.sortingOrder = character.GetComponent<DraggableItem>().GetSortingOrder() + 1;
        eatParticles2 = crumbsObject.GetComponent<ParticleSystem>();

        eatParticles2.startColor = adjustedColor;
        eatParticles2.Play();

        //destroy them after 2.5 secs
		float destroyTime = 2.5f;
        // Each Eat call overwrites these fields, so they point at the newest effect; all three
        // objects are destroyed after 2.5 seconds.
        Destroy(eatParticles2, destroyTime);
        Destroy(eatParticles, destroyTime);
        Destroy(particlesObject, destroyTime);
    }

    void OnValidate ()
    {
        // Unity calls OnValidate in the editor when inspector values change, so moving
        // nosePosition updates the snot position of a Character.
        if (character && character is Character)
        {
            (character as Character).setSnotPosition(nosePosition);
        }
    }

    public override bool ItemFitsOnSurface(Bounds itemBounds) 
    {
		return true;
    }
}
