/*
 * Turns a raw food item into its cooked form when it is dropped on a frying surface, using a
 * static table keyed by the dragged item's sprite name. testSetNewState screens both objects and
 * finds the entry through getRecipeContainingIngredient. It then swaps the dragged item's sprite
 * and loader name in place, reshapes fried eggs, and marks the item cooked. Nothing is spawned or
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps a raw sprite name to an atlas folder containing a SUFFIX placeholder and to the sprite name
/// of its cooked state.
/// </summary>
public struct StateChangeRecipe {
	public string itemToChange;
	public string path;
	public string changedItem;

	public StateChangeRecipe(string itemToChange, string path, string changedItem) {
		this.itemToChange = itemToChange;
		this.path = path;
		this.changedItem = changedItem;
	}
}

public class StateChangeRecipeBank : MonoBehaviour
{
	private static List<StateChangeRecipe> recipes;
	
	void Awake(){
		initRecipes();
	}

	void Reset(){
		initRecipes();
	}

	public static void initRecipes()
	{
		recipes = new List<StateChangeRecipe>();

		recipes.Add( new StateChangeRecipe( "Chicken", "Graphics/Restaurant/Items_SUFFIX/", "ChickenFried" ) );
		recipes.Add( new StateChangeRecipe( "Steak", "Graphics/Restaurant/Items_SUFFIX/", "SteakFried" ) );
		recipes.Add( new StateChangeRecipe( "Fish", "Graphics/Restaurant/Items_SUFFIX/", "FishFried" ) );
		recipes.Add( new StateChangeRecipe( "Egg_Brown", "Graphics/Store/Items_SUFFIX/", "EggFried" ) );
		recipes.Add( new StateChangeRecipe( "Egg_Lightbrown", "Graphics/Store/Items_SUFFIX/", "EggFried" ) );
		recipes.Add( new StateChangeRecipe( "Egg_White", "Graphics/Store/Items_SUFFIX/", "EggFried" ) );
	}

	public static bool testSetNewState (GameObject dragObj, GameObject restObj, bool alreadyCooked = false) {

		if(restObj.GetComponent<SpriteRenderer>() == null) {
			return false;
		}

		if(dragObj.GetComponent<SpriteRenderer>() == null) {
			return false;
		}

		// Unless alreadyCooked is set, the resting object must itself be a FryingContainerSurface.
		if(restObj.GetComponent<FryingContainerSurface>() == null && !alreadyCooked) {
			return false;
		}

		if(recipes == null) {
			initRecipes();
		}

		// Both objects must carry a GeneralItem with a sprite by this point.
		string dragSpriteName = dragObj.GetComponent<GeneralItem>().sprite.name;
		string restSpriteName = restObj.GetComponent<GeneralItem>().sprite.name;

		// Any call with alreadyCooked true ends here with false.
		if(alreadyCooked) {
			return false;
		}

		if(dragSpriteName == restSpriteName && !alreadyCooked) {
			return false;
		}

		// Only the dragged item's name is looked up. For example, Egg_White becomes EggFried from
		// the Store atlas.
		StateChangeRecipe recipe = getRecipeContainingIngredient (dragSpriteName);
		if(recipe.changedItem != null) {

			string path = Utilities.Instance.SetDefaultSuffixInPath(recipe.path);

			dragObj.GetComponent<SpriteRenderer>().sprite = SpriteTextureLoader.GetSprite(path, recipe.changedItem);
			dragObj.GetComponent<SpriteTextureLoader>().spriteName = recipe.changedItem;
			
			// A fried egg gets a flat 0.79 by 0.15 collider centred 0.03 up, and its cached bounds
			// are invalidated. It is moved 0.2 down only when it isn't cooked yet, and isCooked is
			// set right after.
			if(recipe.changedItem == "EggFried") {
				//change bounds
				BoxCollider2D boxCollider = dragObj.GetComponent<BoxCollider2D>();
				boxCollider.size = new Vector2(0.79f, 0.15f);
				boxCollider.center = new Vector2(0f, 0.03f);
				if(dragObj.GetComponent<GeneralItem>() != null) {
					dragObj.GetComponent<GeneralItem>().InvalidateBounds();
				}
				//lower item onto workbench
				if (!dragObj.GetComponent<GeneralItem>().isCooked)
				dragObj.transform.position = new Vector3(dragObj.transform.position.x, dragObj.transform.position.y - 0.2f, dragObj.transform.position.z);
			}

			dragObj.GetComponent<GeneralItem> ().isCooked = true;

			return true;
		}
		return false;
	}

	public static StateChangeRecipe getRecipeContainingIngredient(string ingredient) {
		foreach(StateChangeRecipe recipe in recipes) {
			if(recipe.itemToChange == ingredient) {
				return recipe;
			}
		}	
		// A default struct has a null changedItem, which testSetNewState reads as no match.
		return new StateChangeRecipe();
	}
}
