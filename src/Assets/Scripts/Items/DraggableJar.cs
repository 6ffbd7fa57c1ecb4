using UnityEngine;

// A jar that scoops up lake water when it is dropped in the lake.
public class DraggableJar : DraggableItem {

    // Shows the jar's liquid child in the JarSurface's lake-water colour, under the light where the jar is
    public void FillJar() {
        JarSurface jar = GetComponent<JarSurface>();
        if (jar == null) {
            return;
        }

        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            if (child.name.Contains("Liquid")) {
                child.gameObject.SetActive(true);
                child.GetComponent<SpriteRenderer>().enabled = true;
                break;
            }
        }

        Color tint = Color.white;
        if (LightManager.Instance != null) {
            tint = LightManager.Instance.getTintForSprite(transform.position, isLitAsBackground);
        }
        jar.SetLightColor(tint);
    }
}
