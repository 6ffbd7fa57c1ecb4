using UnityEngine;
using System.Collections;

// A GUI button: a tap plays a short press animation (and the button's tap sound, if it has AudioParams for one), then runs the button's action.
public class AnimatedButton : MonoBehaviour, IInputReceiver {

	public float pressScale = 0.85f;
	public float pressTime = 0.2f;
	public float fadeAwayTime = 0.3f;

	protected bool hasBeenTapped = false;
	private Vector3 originalScale;

	private SpriteRenderer spriteRenderer;
	private bool isFadingAway = false;

	public virtual void Start () {
		originalScale = transform.localScale;
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void Tap (Vector2 position, Vector2 startPosition, int fingerId) {
		if (hasBeenTapped || isFadingAway)
			return;
		hasBeenTapped = true;
		RunTapAnimation();
		OnTapped();
	}

	// The button's action; a plain button has none.
	protected virtual void OnTapped () {
	}

	public virtual void RunTapAnimation () {
		AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap);
		StopCoroutine("Press");
		StartCoroutine("Press");
	}

	private IEnumerator Press () {
		return Pulse(pressScale, pressTime);
	}

	// Scales the button to scale and back over time.
	protected IEnumerator Pulse (float scale, float time) {
		float timer = 0f;
		while (timer < time) {
			yield return null;
			timer += Time.deltaTime;
			float pulse = Mathf.Sin(Mathf.Clamp01(timer / time) * 180f * Mathf.Deg2Rad);
			transform.localScale = originalScale * Mathf.Lerp(1f, scale, pulse);
		}
		transform.localScale = originalScale;
	}

	public void StartFadeAway () {
		if (isFadingAway)
			return;
		isFadingAway = true;
		StartCoroutine(FadeAway());
	}

	private IEnumerator FadeAway () {
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		Color[] startColors = new Color[sprites.Length];
		for (int i = 0; i < sprites.Length; i++) {
			startColors[i] = sprites[i].color;
		}

		float timer = 0f;
		while (timer < fadeAwayTime) {
			yield return null;
			timer += Time.deltaTime;
			float alpha = 1f - Mathf.Clamp01(timer / fadeAwayTime);
			for (int i = 0; i < sprites.Length; i++) {
				Color color = startColors[i];
				color.a *= alpha;
				sprites[i].color = color;
			}
		}
		gameObject.SetActive(false);
	}

	// A button is only tapped: drags go only to receivers that can be dragged.
	public void DragStarted (Vector2 position, int fingerId) {
	}

	public void DragMoved (Vector2 position, float deltaTime, int fingerId) {
	}

	public void DragEnded (Vector2 position, Vector2 startPosition, float deltaTime, int fingerId) {
	}

	public int GetSortingOrder () {
		if (spriteRenderer == null)
			return 0;
		return spriteRenderer.sortingOrder;
	}

	public float GetZValue () {
		return transform.position.z;
	}

	public bool CanBeDragged () {
		return false;
	}
}
