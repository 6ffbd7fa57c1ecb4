/*
 * Runs the start-screen parade. The child characters are shuffled into random slots, each given a
 * shadow, and walked from off screen left toward a point off screen right. Some start spread
 * across the screen at once; the rest wait in waitingList and are released one at a time.
 * Characters that stop walking while on the sidewalk rejoin the queue, so the parade loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartScreenCharacters : MonoBehaviour
{
	private Character[] characters;
	private Transform[] shadows;
	private List<Character> waitingList = new List<Character> ();
	private Vector3 startPosition;
	private Vector3 endPosition;
	private float timer;
	private float timeUntilNextCharacter;

	private Transform shadowParent;

	void Start ()
	{
		shadowParent = GameObject.Find ("Shadows").transform;

		endPosition = Vector3.zero;
		// Both ends are measured from the camera in this object's local x, at half a screen width
		// plus a margin: 10 units past the right edge and 4 before the left.
		endPosition.x = transform.InverseTransformPoint(Camera.main.transform.position).x + ( ( RoomDimensions.Instance.ScreenWidthInPixels / RoomDimensions.Instance.PixelsPerUnit ) * 0.5f + 10);

		startPosition = Vector3.zero;
		startPosition.x = transform.InverseTransformPoint(Camera.main.transform.position).x - ( ( RoomDimensions.Instance.ScreenWidthInPixels / RoomDimensions.Instance.PixelsPerUnit ) * 0.5f + 4 );

		SetupCharacters ();
	}

	private void SetupCharacters ()
	{
		foreach (Surface s in GetComponentsInChildren<Surface>())
		{
			// Sorts each surface now and stops any coroutine of that name on it, before the
			// characters are set up.
			s.DoInitialSorting ();
			s.StopCoroutine ("DoInitialSortingAfterDelay");
		}

		characters = new Character[GetComponentsInChildren<Character> ().Length];
		shadows = new Transform[characters.Length];

		foreach (Character c in GetComponentsInChildren<Character>()) {
			bool found = false;
			var randomIndex = 0;
			// Draws random slots until an empty one turns up; the array has one slot per child
			// character, so each character finds one.
			while (!found) {
				randomIndex = UnityEngine.Random.Range (0, characters.Length);
				if (characters [randomIndex] == null) {
					found = true;
				}
			}
			characters [randomIndex] = c;

			//--- Shadow -----------

			GameObject charShadowPref = Resources.Load ("Prefabs/Other/CharacterShadow") as GameObject;

			if (!charShadowPref) {
				Debug.LogError ("Could not load shadow prefab");
			} else {

				GameObject charShadow = Instantiate (charShadowPref) as GameObject;
                SpriteTextureLoader loader = charShadow.AddComponent<SpriteTextureLoader>();
                loader.spritePath = "Graphics/StartScreen/SUFFIX/StartScreen";
                loader.spriteName = "CharacterShadow";
                loader.LoadSprite();

				charShadow.name = "Shadow " + c.gameObject.name;
				charShadow.transform.parent = shadowParent;

				// Each shadow shares its character's slot index, so UpdateShadows can pair them.
				shadows [randomIndex] = charShadow.transform;
			}
		}

		int order = 10;
		foreach (Character c in characters) {
			waitingList.Add (c);
			c.transform.localPosition = startPosition;
			c.SetupForStartMenu ();

			c.draggableCharacter.SetOrderInLayer (order);
			// Draw orders grow by 10 per slot: 10, 20, 30.
			order += 10;

			if (c.ItemInLeftHand != null) {
				c.ItemInLeftHand.GetComponent<DraggableItem> ().FreezeRotation (true);
			} 
			if (c.ItemInRightHand != null) {
				c.ItemInRightHand.GetComponent<DraggableItem> ().FreezeRotation (true);
			}
			foreach (GameObject hat in c.Hats) {
				hat.GetComponent<DraggableHat> ().FreezeRotation (true);
			}
		}

		PopulateLineup ();
	}

	private void PopulateLineup ()
	{
		Vector3 targetPosition = startPosition;
		targetPosition.x += 3.8f;

		// With a 1000-pixel screen at 100 pixels per unit and the camera at x 0, start is -9 and
		// end is 15. Characters are placed at -5.2, -1.4, 2.4, 6.2, 10.0 and 13.8, six in all,
		// each nudged by up to half a unit.
		while (targetPosition.x < endPosition.x) {
			//select random
			int randomIndex = UnityEngine.Random.Range (0, waitingList.Count);

			Character character = waitingList [randomIndex];
			waitingList.Remove (character);
			
			Vector3 randomOffset = Vector3.right * UnityEngine.Random.Range (-0.5f, 0.5f);
			character.transform.localPosition = targetPosition + randomOffset;

			StartCharacter (character);

			targetPosition.x += 3.8f;
		}
	}

	private IEnumerator StartCharacterAfterDelay (float delay, Character character)
	{
		//wait for the delay
		yield return new WaitForSeconds(delay);
		
		StartCharacter (character);
	}

	private void StartCharacter (Character character)
	{
		character.SetSidewalkPosition (endPosition,false);
		character.IsWalking = true;
		character.IsOnSidewalk = true;
		character.WalkSpeed = UnityEngine.Random.Range (2.8f, 3.2f);
	}

	void Update ()
	{
		if (characters != null && characters.Length > 0) {
			UpdateShadows ();

			timer += Time.deltaTime;

			foreach (Character c in characters) {
				// A character that has stopped walking while still flagged as on the sidewalk is
				// reset to the start and queued again.
				if (!c.IsWalking && c.IsOnSidewalk && !waitingList.Contains (c)) {
					c.transform.localPosition = startPosition;
					c.IsOnSidewalk = false;
					waitingList.Add (c);			
				}
			}

			// timeUntilNextCharacter starts at zero, so the first Update with a queued character
			// releases one at once; later gaps are 2.5 to 3 seconds.
			if (timer >= timeUntilNextCharacter && waitingList.Count > 0) {
				NextCharacter ();
			}
		}
	}

	private void NextCharacter ()
	{
		timer = 0;
		
		//next up is a random number between 2.5 and 3 seconds
		timeUntilNextCharacter = UnityEngine.Random.Range (2.5f, 3.0f);

		//select random
		int randomIndex = UnityEngine.Random.Range (0, waitingList.Count);

		Character character = waitingList [randomIndex];
		waitingList.Remove (character);

		StartCoroutine (StartCharacterAfterDelay (0, character));
	}

	private void UpdateShadows ()
	{
		for (int i = 0; i < characters.Length; i++) {
			Character c = characters[i];			
	
			Transform shadow = shadows[i];
			Vector3 pos = c.transform.position;
			pos.y = -5.95f;
			shadow.position = pos;
		}
	}
}
