// Two ingredients that combine into the prefab at result; atlas names its sprite sheet under Graphics/Food/Items_SUFFIX/.
public struct Recipe {
	public string ingredientX;
	public string ingredientY;
	public string result;
	public string atlas;

	public Recipe(string ingredientX, string ingredientY, string result, string atlas) {
		this.ingredientX = ingredientX;
		this.ingredientY = ingredientY;
		this.result = result;
		this.atlas = atlas;
	}
}
