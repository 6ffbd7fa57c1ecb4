/*
 * Swaps the container's sprite between its original and an empty variant through
 * SpriteTextureLoader. Start records the original sprite name and shows the empty one if no
 * servings remain. Emptying does the same at zero servings, and refilling restores the original.
 * Start must run before either loader method so that originalSpriteName is set.
 */
using UnityEngine;

public class PopDrinkContainerSurface : DrinkContainerSurface
{
	string originalSpriteName;

	public override void Start ()
	{
		base.Start ();

		originalSpriteName = gameObject.GetComponent<SpriteRenderer>().sprite.name;

		if(numberOfDrinkServings == 0)
			LoadEmptySprite();
	}

	public override void RefillDrinkItem (Color newLiquidColor)
	{
		base.RefillDrinkItem (newLiquidColor);

		LoadOriginalSprite();
	}

	public override void EmptyDrinkItem (bool shouldRotate)
	{
		base.EmptyDrinkItem (shouldRotate);

		if(numberOfDrinkServings == 0)
			LoadEmptySprite();
	}

	void LoadEmptySprite()
	{
		string[] spriteNameSplitted = originalSpriteName.Split ('_');
		SpriteTextureLoader spriteTextureLoader = gameObject.GetComponent<SpriteTextureLoader> ();
		// Keeps the text before the first underscore, so a name like A_B becomes A_Empty.
		spriteTextureLoader.spriteName = spriteNameSplitted [0] + "_Empty";
		spriteTextureLoader.LoadSprite ();
	}

	void LoadOriginalSprite()
	{
		SpriteTextureLoader spriteTextureLoader = gameObject.GetComponent<SpriteTextureLoader> ();
		spriteTextureLoader.spriteName = originalSpriteName;
		spriteTextureLoader.LoadSprite ();
	}
}
