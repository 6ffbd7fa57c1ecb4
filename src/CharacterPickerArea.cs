/*
 * Lays out the picker scene once at startup from sprite heights. The sidewalk is lifted so its
 * bottom edge rests at a fixed local y, and the wall's top hangs just below a fixed world y.
 */
using UnityEngine;

public class CharacterPickerArea : MonoBehaviour {
	
	public Wall Wall;
	public Sidewalk Sidewalk;
	public SidewalkSurface SidewalkSurface; 
	private float sidewalkBottomPos = -4.155f;
	
	void Start () {
		// Position sidewalk
		Vector3 newPosition = Vector3.zero;
		newPosition.y = sidewalkBottomPos+Sidewalk.Height * 0.5f;
		Sidewalk.transform.localPosition = newPosition;
		
		// Position wall
		Vector3 newWallPosition = Vector3.zero;
		newWallPosition.y = -6.69f - Wall.Height * 0.5f - 0.04f;
		Wall.transform.position = newWallPosition;
		
		// Center wall horizontally
		Vector3 position = Wall.transform.localPosition;
		// Only x and z are reset, in local space, so the y placed above is left as it is.
		position.x = 0.0f;
		position.z = 0.0f;
		Wall.transform.localPosition = position;
	}
	
}
