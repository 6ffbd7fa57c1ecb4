using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The strip of characters standing on the sidewalk.
// The characters are children of the SidewalkSurface and stand in a row of slots that loops around: a character
// scrolled out at one end comes back in at the other. A horizontal drag on a character scrolls the row together
// with the sidewalk's tiles, a mostly upward drag pulls the character off the sidewalk into the room.
public class DraggableSidewalk : MonoBehaviour {

	private const float CharacterSpacing = 2.5f;
	// local y of the characters' feet in the SidewalkSurface
	private const float StandY = 0f;
	// world distance a finger moves before the drag is read as a scroll or a pull
	private const float DragThreshold = 0.25f;
	private const float SlowWalkSpeed = 3f;
	private const float FastWalkSpeed = 6f;
	private const float ScrollDuration = 0.4f;

	private Sidewalk sidewalk;

	// in slot order
	private List<Character> characters = new List<Character>();
	// local x of slot 0 in the SidewalkSurface
	private float firstSlotX;
	private bool hasArranged;

	private DraggableCharacter followingCharacter;
	private int followingFingerId = -1;
	private Vector3 dragStartPoint;
	private Vector3 lastDragPoint;
	private bool isScrolling;

	void Awake() {
		sidewalk = GetComponent<Sidewalk>();
	}

	void Update() {
		Transform surface = SurfaceTransform();
		if (surface == null) {
			return;
		}

		if (!hasArranged) {
			TakeCharactersAtStart(surface);
		} else {
			UpdateCharacters(surface);
		}
	}

	// ***************** INPUT (through the character that was touched) *****************

	public DraggableCharacter FollowingCharacter() {
		return followingCharacter;
	}

	public bool DragStartedWithCharacter(Vector2 position, int fingerId, DraggableCharacter character) {
		if (followingCharacter != null || !Utilities.Instance.SidewalkIsVisible()) {
			return false;
		}

		Character touched = character.GetComponent<Character>();
		if (touched == null || !characters.Contains(touched)) {
			return false;
		}

		StopCoroutine("ScrollOverTime");

		followingCharacter = character;
		followingFingerId = fingerId;
		isScrolling = false;
		dragStartPoint = ScreenToWorld(position);
		lastDragPoint = dragStartPoint;

		return true;
	}

	public void DragMoved(Vector2 position, float deltaTime, int fingerId) {
		if (followingCharacter == null || fingerId != followingFingerId) {
			return;
		}

		Vector3 point = ScreenToWorld(position);

		if (!isScrolling) {
			Vector3 moved = point - dragStartPoint;
			if (moved.magnitude < DragThreshold) {
				return;
			}

			if (moved.y > Mathf.Abs(moved.x)) {
				PullOff(followingCharacter, position, fingerId);
				return;
			}

			isScrolling = true;
		}

		float deltaX = point.x - lastDragPoint.x;
		lastDragPoint = point;
		ScrollStrip(deltaX);
	}

	public void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId) {
		StopFollowing();
	}

	// The character forwards its tap with fingerId -1
	public void Tap(Vector2 position, Vector2 startPosition, int fingerId) {
		StopFollowing();
	}

	// Scrolls the strip smoothly by a world distance (negative: the row moves left)
	public void ScrollByDistance(float distance) {
		StopCoroutine("ScrollOverTime");
		StartCoroutine("ScrollOverTime", distance);
	}

	private IEnumerator ScrollOverTime(float distance) {
		float time = 0f;
		float scrolled = 0f;

		while (time < ScrollDuration) {
			time += Time.deltaTime;
			float target = distance * Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(time / ScrollDuration));
			ScrollStrip(target - scrolled);
			scrolled = target;
			yield return null;
		}
	}

	private void StopFollowing() {
		followingCharacter = null;
		followingFingerId = -1;
		isScrolling = false;
	}

	private void PullOff(DraggableCharacter character, Vector2 position, int fingerId) {
		StopFollowing();

		Character pulled = character.GetComponent<Character>();
		int index = characters.IndexOf(pulled);
		if (index >= 0) {
			characters.RemoveAt(index);
			Arrange(false);
		}

		// the character leaves the sidewalk and carries on as an ordinary drag
		character.DraggedFromSidewalk(position, fingerId);
	}

	// ***************** SCROLLING *****************

	private void ScrollStrip(float worldDeltaX) {
		if (worldDeltaX == 0f) {
			return;
		}

		Transform surface = SurfaceTransform();
		if (surface != null) {
			float deltaX = surface.InverseTransformPoint(surface.position + new Vector3(worldDeltaX, 0f, 0f)).x;
			float windowLeft = WindowLeft(surface);
			float period = Period();

			for (int i = 0; i < characters.Count; i++) {
				Character character = characters[i];
				float oldTarget = SlotX(i, firstSlotX, windowLeft, period);
				float newTarget = SlotX(i, firstSlotX + deltaX, windowLeft, period);

				// moves with the strip; a character wrapped round to the other end keeps its distance to its slot,
				// one whose slot is now on the far side of the loop (the camera moved since) is put there at once
				Vector3 position = character.transform.localPosition;
				position.x += newTarget - oldTarget;
				character.transform.localPosition = position;

				Vector3 slot = new Vector3(newTarget, StandY, position.z);
				character.SetSidewalkPosition(slot, Mathf.Abs(newTarget - position.x) > period * 0.5f);
			}

			firstSlotX = Mod(firstSlotX + deltaX - windowLeft, period) + windowLeft;
		}

		// the tiles, unless the SidewalkSurface itself hangs below the sidewalk
		foreach (Transform tile in transform) {
			if (surface != null && surface.IsChildOf(tile)) {
				continue;
			}
			tile.position = tile.position + new Vector3(worldDeltaX, 0f, 0f);
		}

		if (sidewalk != null) {
			// each call moves at most one tile to the other end
			for (int i = 0; i < transform.childCount; i++) {
				sidewalk.UpdateWrapping();
			}
		}
	}

	// ***************** THE ROW OF CHARACTERS *****************

	private void TakeCharactersAtStart(Transform surface) {
		hasArranged = true;

		// keep the order they stand in (a new game has them all at 0)
		foreach (Transform child in surface) {
			Character character = child.GetComponent<Character>();
			if (character == null) {
				continue;
			}

			int index = characters.Count;
			while (index > 0 && characters[index - 1].transform.localPosition.x > character.transform.localPosition.x) {
				index--;
			}
			characters.Insert(index, character);
		}

		firstSlotX = WindowLeft(surface) + CharacterSpacing * 1.5f;

		foreach (Character character in characters) {
			character.IsOnSidewalk = true;
			if (character.draggableCharacter != null) {
				character.draggableCharacter.UpdateSortingLayer(surface.position.y);
			}
		}

		Arrange(true);
	}

	private void UpdateCharacters(Transform surface) {
		bool changed = false;

		// characters that left the sidewalk
		for (int i = characters.Count - 1; i >= 0; i--) {
			Character character = characters[i];
			if (character == null || character.transform.parent != surface) {
				if (character != null) {
					character.IsOnSidewalk = false;
				}
				characters.RemoveAt(i);
				changed = true;
			}
		}

		if (followingCharacter != null && !characters.Contains(followingCharacter.GetComponent<Character>())) {
			StopFollowing();
		}

		// characters dropped on the sidewalk
		foreach (Transform child in surface) {
			Character character = child.GetComponent<Character>();
			if (character == null || characters.Contains(character)) {
				continue;
			}

			AddCharacter(character, surface);
			changed = true;
		}

		if (changed) {
			Arrange(false);
		}
	}

	// A dropped character joins the row where it was dropped; the ones after it step aside
	private void AddCharacter(Character character, Transform surface) {
		Vector3 position = character.transform.localPosition;
		position.y = StandY;
		character.transform.localPosition = position;
		character.IsOnSidewalk = true;

		int count = characters.Count;
		if (count == 0) {
			firstSlotX = position.x;
			characters.Add(character);
			return;
		}

		float period = Period();
		float distanceFromFirst = Mod(position.x - firstSlotX, period);
		int index = (int)(distanceFromFirst / CharacterSpacing + 0.5f);

		if (index > count) {
			// dropped in the empty part of the loop: join whichever end is nearer
			if (distanceFromFirst > (count * CharacterSpacing + period) * 0.5f) {
				index = 0;
				firstSlotX -= CharacterSpacing;
			} else {
				index = count;
			}
		}

		characters.Insert(index, character);
	}

	// Sends every character to its slot: walking there, or put there at once when it is far (wrapped round) or
	// when immediately is set
	private void Arrange(bool immediately) {
		Transform surface = SurfaceTransform();
		if (surface == null) {
			return;
		}

		float windowLeft = WindowLeft(surface);
		float period = Period();

		for (int i = 0; i < characters.Count; i++) {
			Character character = characters[i];
			Vector3 position = character.transform.localPosition;
			float target = SlotX(i, firstSlotX, windowLeft, period);
			float distance = Mathf.Abs(target - position.x);
			Vector3 slot = new Vector3(target, StandY, position.z);

			if (immediately || distance > period * 0.5f) {
				character.SetSidewalkPosition(slot, true);
			} else {
				character.SetSidewalkPosition(slot, false);
				if (distance > 0.01f || Mathf.Abs(position.y - StandY) > 0.01f) {
					character.WalkSpeed = distance > CharacterSpacing ? FastWalkSpeed : SlowWalkSpeed;
					character.IsWalking = true;
				}
			}
		}
	}

	// The loop has a slot per character, and at least enough slots to reach past both edges of the screen
	private float Period() {
		int slots = Mathf.CeilToInt(RoomDimensions.Instance.CameraWidth / CharacterSpacing) + 2;
		if (characters.Count > slots) {
			slots = characters.Count;
		}
		return slots * CharacterSpacing;
	}

	// Local x where the loop starts: one slot left of the screen's left edge
	private float WindowLeft(Transform surface) {
		float screenLeft = Camera.main.transform.position.x - RoomDimensions.Instance.CameraWidth * 0.5f;
		return surface.InverseTransformPoint(new Vector3(screenLeft, surface.position.y, surface.position.z)).x - CharacterSpacing;
	}

	private float SlotX(int index, float first, float windowLeft, float period) {
		return windowLeft + Mod(first + index * CharacterSpacing - windowLeft, period);
	}

	private float Mod(float value, float period) {
		return value - period * (float)System.Math.Floor(value / period);
	}

	private Transform SurfaceTransform() {
		if (Utilities.Instance.GetSidewalkSurface() == null) {
			return null;
		}
		return Utilities.Instance.GetSidewalkSurface().transform;
	}

	private Vector3 ScreenToWorld(Vector2 position) {
		return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
	}
}
