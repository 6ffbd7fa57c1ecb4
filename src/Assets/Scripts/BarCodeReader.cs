using UnityEngine;
using System.Collections;

// The checkout scanner: beeps and flashes when an item passes over it.
// The same item is scanned again only after it has been away from the reader for a while.
public class BarCodeReader : MonoBehaviour {

	public string scanSound = "barcodeScanner";
	public SpriteRenderer flashSprite;
	public Color flashColor = Color.red;
	public float flashTime = 0.15f;
	public float cooldown = 1f;

	private GeneralItem lastItem;
	private float lastScanTime = -1000f;
	private bool isFlashing = false;

	private void Awake () {
		if (flashSprite == null)
			flashSprite = GetComponent<SpriteRenderer>();
	}

	public void Scan (GeneralItem item) {
		bool isRepeat = item == lastItem && Time.time - lastScanTime < cooldown;
		lastItem = item;
		lastScanTime = Time.time;
		if (isRepeat)
			return;

		AudioManager.Play(AudioParams.Create(scanSound, transform));
		if (flashSprite != null && !isFlashing)
			StartCoroutine(Flash());
	}

	private IEnumerator Flash () {
		isFlashing = true;
		Color color = flashSprite.color;
		flashSprite.color = flashColor;
		yield return new WaitForSeconds(flashTime);
		flashSprite.color = color;
		isFlashing = false;
	}
}
