/*
 * Combines two food items into a cooked dish by looking up their sprite names in a static table of
 * ingredient pairs. getCombineToRecipe validates both objects and asks getRecipeContaining for a
 * match. On success it spawns the result prefab at the resting item, copies both items' origin
 * records onto it and drops it to a surface. It then disables the inputs and schedules their
 * destruction, plays sounds and smoke, and runs checkValid's frying-fish radio effect. initRecipes
 * builds the table from Awake or Reset, or lazily on the first combine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RecipeBank : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance and by the static methods; initRecipes replaces it wholesale. The
	/// lookups other than getCombineToRecipe read it without initializing, so initRecipes must have
	/// run before they are called directly.
	/// </summary>
	private static List<Recipe> recipes;

	public static void initRecipes()
	{
		// A fresh list means repeated calls from Awake, Reset or lazy init never duplicate
		// entries. Each Recipe takes the two ingredient sprite names, the result prefab path, and
		// the atlas name that gets appended to Graphics/Food/Items_SUFFIX/.
		recipes = new List<Recipe>();
		
		//Breakfast
		recipes.Add( new Recipe( "Tortillas", "Chicken",	"Prefabs/Food/ChickenWrap",			"Food_1" ) );
		recipes.Add( new Recipe( "Tortillas", "Steak",		"Prefabs/Food/SteakTaco",			"Food_2" ) );
		// Pair order carries no meaning, because either name may match either slot. Tomato dropped
		// on Tortillas and Tortillas dropped on Tomato both yield TomatoPizza.
		recipes.Add( new Recipe( "Tortillas", "Tomato",		"Prefabs/Food/TomatoPizza",			"Food_2" ) );
		recipes.Add( new Recipe( "Tortillas", "Sausage",	"Prefabs/Food/SausageWrap",			"Food_2" ) );
		recipes.Add( new Recipe( "Tortillas", "Tofu",		"Prefabs/Food/TofuWrap",			"Food_2" ) );
		recipes.Add( new Recipe( "Tortillas", "Shrimp",		"Prefabs/Food/ShrimpTaco",			"Food_2" ) );
		recipes.Add( new Recipe( "Tortillas", "Fish",		"Prefabs/Food/FishTaco",			"Food_1" ) );

		//Lunch.
		recipes.Add( new Recipe( "Potato", "Steak",			"Prefabs/Food/SwedishMeatballs",	"Food_2" ) );
		recipes.Add( new Recipe( "Potato", "Chicken",		"Prefabs/Food/ChickenPotatoWedges",	"Food_1" ) );
		recipes.Add( new Recipe( "Potato", "Sausage",		"Prefabs/Food/SausageMashPotato",	"Food_2" ) );
		recipes.Add( new Recipe( "Potato", "Fish",			"Prefabs/Food/FishNChips",			"Food_1" ) );
		recipes.Add( new Recipe( "Potato", "Cheese",		"Prefabs/Food/PotatoGratin",		"Food_2" ) );
		recipes.Add( new Recipe( "Potato", "Leek",			"Prefabs/Food/PotatoSallad",		"Food_2" ) );

		//Dinner.
		recipes.Add( new Recipe( "Pasta", "Steak",			"Prefabs/Food/SpaghettiBolognese",	"Food_2" ) );
		recipes.Add( new Recipe( "Pasta", "Chicken",		"Prefabs/Food/ChickenPadThai",		"Food_1" ) );
		recipes.Add( new Recipe( "Pasta", "Sausage",		"Prefabs/Food/ChorizoPasta",		"Food_1" ) );
		recipes.Add( new Recipe( "Pasta", "Fish",			"Prefabs/Food/FishPasta",			"Food_1" ) );
		recipes.Add( new Recipe( "Pasta", "Cheese",			"Prefabs/Food/CheesePasta",			"Food_1" ) );
		recipes.Add( new Recipe( "Pasta", "Tomato",			"Prefabs/Food/TomatoSaucePasta",	"Food_2" ) );
		recipes.Add( new Recipe( "Pasta", "Tofu",			"Prefabs/Food/TofuNoodles",			"Food_2" ) );
		recipes.Add( new Recipe( "Pasta", "Shrimp",			"Prefabs/Food/ShrimpNoodles",		"Food_2" ) );

		//Wild West.
		recipes.Add( new Recipe( "Bun", "Steak",			"Prefabs/Food/Burger",				"Food_1" ) );
		recipes.Add( new Recipe( "Bun", "Chicken",			"Prefabs/Food/ChickenBurger",		"Food_1" ) );
		recipes.Add( new Recipe( "Bun", "Sausage",			"Prefabs/Food/HotDog",				"Food_1" ) );
		recipes.Add( new Recipe( "Bun", "Cheese",			"Prefabs/Food/CheeseSandwich",		"Food_1" ) );
		recipes.Add( new Recipe( "Bun", "Tomato",			"Prefabs/Food/TomatoSandwich",		"Food_2" ) );
		recipes.Add( new Recipe( "Bun", "Brie",				"Prefabs/Food/BrieSandwich",		"Food_1" ) );
		// Two pairs may share a result: Bun with Sausage and Bun with HotDog_Stick both give
		// HotDog.
		recipes.Add( new Recipe( "Bun", "HotDog_Stick",		"Prefabs/Food/HotDog",				"Food_1" ) );
		
		//French Cafe.
		recipes.Add( new Recipe( "Baguette", "Sausage",		"Prefabs/Food/FrenchHotdog",		"Food_1" ) );
		recipes.Add( new Recipe( "Baguette", "Chicken",		"Prefabs/Food/ChickenBaguette",		"Food_1" ) );
		recipes.Add( new Recipe( "Baguette", "Steak",		"Prefabs/Food/KebabBaguette",		"Food_1" ) );
		recipes.Add( new Recipe( "Baguette", "Tofu",		"Prefabs/Food/BanhMi",				"Food_1" ) );

		//Sushi
		recipes.Add( new Recipe( "Rice", "Fish",			"Prefabs/Food/FishSushi",			"Food_1" ) );
		recipes.Add( new Recipe( "Rice", "Cucumber",		"Prefabs/Food/CucumberSushi",		"Food_1" ) );
		recipes.Add( new Recipe( "Rice", "Shrimp",			"Prefabs/Food/ShrimpSushi",			"Food_1" ) );


	}

	void Awake(){
		initRecipes();
	}
	
	/// <summary>
	/// Reset is called by the editor when the component is reset, so the table is rebuilt there
	/// too.
	/// </summary>
	void Reset(){
		initRecipes();
	}
	
	/// <summary>
	/// Gets the recipe from combining two drag objects 
	/// </summary>
	/// <returns>The recipe from combining.</returns>
	/// <param name="dragObj">Drag object.</param>
	/// <param name="restObj">Rest object.</param>
	public static GameObject getCombineToRecipe(GameObject dragObj ,GameObject restObj) {
		// Lazy init lets combining work even before any RecipeBank has run Awake.
		if(recipes == null) {
			initRecipes();
		}

		GameObject combinedObject = null;

		//Deny combining items if trying to combine an item resting on food prep table.
		if(restObj.transform.parent                      				        !=null && 
		   
		   restObj.transform.parent.GetComponent<ContainerSurface>()			!=null && 
		   
		   restObj.transform.parent.GetComponent<ContainerSurface>().canCookFood == false) {
				// Only a parent ContainerSurface with canCookFood false blocks combining. A
				// resting item with no parent, or with a parent that isn't a container, passes.
				// The dragged item's parent is not checked.
				return null;
		}

		// Sprite names are the ingredient keys, so both items need a GeneralItem with a sprite.
		if(dragObj.GetComponent<GeneralItem>() == null || dragObj.GetComponent<GeneralItem>().sprite == null) {
			return null;
		}
		
		if(restObj.GetComponent<GeneralItem>() == null || restObj.GetComponent<GeneralItem>().sprite == null) {
			return null;
		}

		string dragSpriteName = dragObj.GetComponent<GeneralItem>().sprite.name;
		string restSpriteName = restObj.GetComponent<GeneralItem>().sprite.name;

		// Without this check one name could match a pair twice: Fish with Fish would find
		// FishTaco, whose pair contains Fish.
		if(dragSpriteName == restSpriteName) {
			return null;
		}
		// For example, drag Chicken onto a resting Tortillas. The recipes containing Tortillas are
		// gathered first, and the first of those containing Chicken is ChickenWrap.
		Recipe recipe = getRecipeContaining(dragSpriteName, restSpriteName);
		// A null result counts as no match, and the method then returns null.
		if( recipe.result != null ) {
			// Result paths need at least three segments. Prefabs/Food/ChickenWrap splits into
			// Prefabs, Food and ChickenWrap, and index 2 names the file.
			string[] pathAndFileName = recipe.result.Split('/');
			
			//Instaniate result food on the same position as restobj and on the same surface.
			combinedObject = Utilities.Instance.LoadAndAddPrefabToScene(restObj.transform.position,
																		recipe.result, 
			                               						     	"Graphics/Food/Items_SUFFIX/" + recipe.atlas, 
			                               							pathAndFileName[2]
			                               							);
			
			combinedObject.GetComponent<BoxCollider2D>().SetMinSizeForCollider();
			
			
			combinedObject.transform.position = restObj.transform.position;
			
			// Both inputs are handed to TravelObjectsHandler for removal before their data is
			// copied to the new item.
			TravelObjectsHandler.Instance.HandleObjectSceneRemoval(dragObj.GetComponent<DraggableItemData>(), false);
			TravelObjectsHandler.Instance.HandleObjectSceneRemoval(restObj.GetComponent<DraggableItemData>(), false);
			
			// The resting item's records are added first and then the dragged one's, so
			// combinedFrom lists the rest entries ahead of the drag entries.
			TransferInheritedItemDatas(combinedObject.GetComponent<DraggableItemData>(), restObj.GetComponent<DraggableItemData>());
			TransferInheritedItemDatas(combinedObject.GetComponent<DraggableItemData>(), dragObj.GetComponent<DraggableItemData>());
			
			// The resting item is taken off its Surface before the new dish is dropped below.
			if(restObj.transform.parent != null && restObj.transform.parent.GetComponent<Surface>() != null) {
				
				restObj.transform.parent.GetComponent<Surface>().RemoveItemFromSurface(restObj.GetComponent<DraggableItem>());
				
			}
			//this is very slow, use it once, in the end.
			combinedObject.GetComponent<DraggableItem>().DropDownToNearestSurface(true, null);
			
			if(LightManager.Instance) {
				LightManager.Instance.setTintForSprite(combinedObject.GetComponent<SpriteRenderer>(), false);
			}
			
			// Both inputs are hidden at once, but their destruction waits 1.5 seconds. Their
			// components and parents therefore still exist when checkValid reads them below.
			dragObj.GetComponent<DraggableItem>().CancelAllAnimations();
			restObj.GetComponent<DraggableItem>().CancelAllAnimations();
			
			dragObj.SetActive(false);
			restObj.SetActive(false);
			
			Destroy(restObj, 1.5f);
			Destroy(dragObj, 1.5f);
			
			AudioManager.Play(AudioParams.Create("makeFood", combinedObject.transform, 0.6f, false, 1f), false);
			AudioManager.Play(AudioParams.Create("puff", combinedObject.transform, 0.6f, false, 0f), false);
			
			checkValid(dragObj.GetComponent<GeneralItem>(), restObj.GetComponent<GeneralItem>(), combinedObject.GetComponent<GeneralItem>());
			
			//Spawn particles where the food is created.
			ParticleManager.addTransformEffect(combinedObject, ParticleManager.PARTICLE_TRANSFORM_SMOKE);
			
			return combinedObject;
		}
		return combinedObject;

	}

	/// <summary>
	/// Runs only for results whose name contains fish or Fish. For each input whose parent has a
	/// FryingContainerSurface, it scans every GeneralItem under that parent, the inputs included,
	/// for names containing Radio. A match hides the new dish. If the radio also has a ToggleRadio,
	/// it is set to musicTooHot and toggled, reskinned with the Fish sprite from the restaurant
	/// atlas and tinted green, and the lights go disco.
	/// </summary>
	static private void checkValid(GeneralItem item1, GeneralItem item2, GeneralItem result)
	{
		if(result.name.Contains("fish") || result.name.Contains("Fish")) 
		{
			GeneralItem[] items = {item1, item2};
			
			foreach(GeneralItem item in items) 
			{
				// If both inputs share one pan, that pan's radios are handled twice.
				if(item.transform.parent && item.transform.parent.GetComponent<FryingContainerSurface>()) 
				{
					foreach(GeneralItem radio in item.transform.parent.GetComponentsInChildren<GeneralItem>()) 
					{
						if(radio.name.Contains("Radio")) 
						{
							// The dish is hidden for any radio that matches, even one without a
							// ToggleRadio.
							result.renderer.enabled = false;
							if(radio.GetComponent<ToggleRadio>()) 
							{
								radio.GetComponent<ToggleRadio>().musicName = "musicTooHot";
								radio.GetComponent<ToggleRadio>().ToggleState();
								
								// A second toggle runs if the first one left hasBeenToggled false.
								if (!radio.GetComponent<ToggleRadio>().hasBeenToggled) 
								{
									radio.GetComponent<ToggleRadio>().ToggleState();
								}
								radio.GetComponent<SpriteTextureLoader>().spriteName = "Fish";
								radio.GetComponent<SpriteTextureLoader>().spritePath = "Graphics/Restaurant/Items_SUFFIX/Items_1";
								radio.GetComponent<SpriteTextureLoader>().LoadSprite();
								radio.GetComponent<SpriteTextureLoader>().forceAlphaUpdate();
								radio.GetComponent<SpriteRenderer>().color = Color.green;
								if(LightManager.Instance)
								{
									LightManager.Instance.GoDisco();
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Transfers the inherited item datas, used for undoing combination/transformation
	/// </summary>
	/// <param name="transferTo">Transfer to.</param>
	/// <param name="transferFrom">Transfer from.</param>
	static void TransferInheritedItemDatas(DraggableItemData transferTo, DraggableItemData transferFrom) {
		
		// An item made by earlier combining passes on its own list of originals instead of itself.
		// Combining A and B gives [[A id, A scene], [B id, B scene]]. Combining that dish with C
		// copies both lists and then adds [C id, C scene].
		if(transferFrom.combinedFrom.Count > 0) {	
			//We do not need to add uniqueID:s to itemData if transferring itemDatas from already combined item. 
			//Just transfer the original.
			
			Debug.LogError("ERROR! " + transferFrom + " has already been combined");
			
			foreach(List<string> stringList in transferFrom.combinedFrom) {
				// Each inner list is copied, so the two items don't share lists.
				transferTo.combinedFrom.Add(new List<string>(stringList));
			}
		}
		else {
			//transferFrom is a original item then add its uniqueID to transferTo
			List<string> toBeCombined = new List<string>();
			
			// Each entry is a pair: the unique ID at index 0 and the original scene at index 1.
			toBeCombined.Add(transferFrom.uniqueID);
			toBeCombined.Add(transferFrom.originalScene);
			transferTo.combinedFrom.Add(toBeCombined);
			
		}
	}
	
	/// <summary>
	/// Gets the recipe contaning Two ingredients
	/// </summary>
	/// <returns>The recipe contain.</returns>
	/// <param name="ingredientX">Ingredient x.</param>
	/// <param name="ingredientY">Ingredient y.</param>
	public static Recipe getRecipeContaining(string ingredientX, string ingredientY) {
		//First get a list of all receipes containing ingredientY.
		//Return recipe containing ingredientX in recList
		return getRecipeContainingIngredient(
			ingredientX, 
			getAllRecipesContaintingIngretient(
			ingredientY
			)
			);
	}
	
	/// <summary>
	/// Gets all recipes containtin ingretient.
	/// </summary>
	/// <returns>The all recipes containtin ingretient.</returns>
	/// <param name="ingredient">Ingredient.</param>
	public static List<Recipe> getAllRecipesContaintingIngretient(string ingredient) {
		List<Recipe> recList = new List<Recipe>();
		// Collects every recipe that names the ingredient in either slot, in table order; an
		// unknown name gives an empty list.
		foreach(Recipe recipe in recipes) {
			if(recipe.ingredientX == ingredient || recipe.ingredientY == ingredient) {
				recList.Add(recipe);
			}
		}
		return recList;
	}
	
	/// <summary>
	/// Gets the recipe containing ingredient in a specific recipe list.
	/// </summary>
	/// <returns>The recipe containing ingredient.</returns>
	/// <param name="ingredient">Ingredient.</param>
	/// <param name="recList">Rec list.</param>
	public static Recipe getRecipeContainingIngredient(string ingredient, List<Recipe> recList) {
		// The first match in list order wins, so table order decides any tie.
		foreach(Recipe recipe in recList) {
			if(recipe.ingredientX == ingredient || recipe.ingredientY == ingredient) {
				return recipe;
			}
		}	
		// A Recipe built with no arguments signals no match, and getCombineToRecipe tests its
		// result for null.
		return new Recipe();
	}
}
