// An object of the current scene with its save record (tod is null until one is made).
public class ItemInScene {

	public ItemData itemData;
	public TravelObjectData tod;
}
