using UnityEngine;


/// <summary>
/// Functions for handling particle effects,
/// Might make sense to move functions to particlemanager.cs/
/// </summary>
public class ParticleController : MonoBehaviour {
	
	/// <summary>
	/// Systems assigned in the Inspector, handled in addition to children. A system that is both is
	/// handled twice.
	/// </summary>
	public ParticleSystem[] particleSystems;

	/// <summary>
	/// Added to the item's order so particles draw above the item.
	/// </summary>
	public int sortOffset = 1;

	public void toggleParticles(bool active) {

		//Find particles as children
		ParticleSystem[] childParticles = transform.GetComponentsInChildren<ParticleSystem>();
		
		// GetComponentsInChildren also returns a system on this object itself.
		foreach	(ParticleSystem s in childParticles) {
			if(active) {
				s.Play();
			}
			else {
				s.Stop();
			}
		}
		
		//Find attached particleSystems
		foreach	(ParticleSystem s in particleSystems) {
			if(active) {
				s.Play();
			}
			else {
				s.Stop();
			}
		}

		// Only GeneralItem objects are re-sorted, and those also need a SpriteRenderer.
		if (GetComponent<GeneralItem>()) {
			setSortOrder(GetComponent<SpriteRenderer>().sortingOrder);
		}
	}

	public void setSortOrder(int sortOrder) {

		//Set sort order of particles as child objects
		ParticleSystem[] childParticles = transform.GetComponentsInChildren<ParticleSystem>();
		
		foreach	(ParticleSystem s in childParticles) {
			s.renderer.sortingLayerName = "Items";
			s.renderer.sortingOrder = sortOrder + sortOffset;
		}

		//Set sort order of particles attached to item
		foreach	(ParticleSystem s in particleSystems) {
			s.renderer.sortingLayerName = "Items";
			s.renderer.sortingOrder = sortOrder + sortOffset;
		}

	}
	
	/// <summary>
	/// True if any child or listed system plays. False when none do, including when both are empty.
	/// </summary>
	public bool isPlaying() {
		
		//Return if effect is playing or not
		
		ParticleSystem[] childParticles = transform.GetComponentsInChildren<ParticleSystem>();
		
		foreach	(ParticleSystem s in childParticles) {
			if(s.isPlaying) {
				return true;
			}
		}
		
		//Find attached particleSystems
		foreach	(ParticleSystem s in particleSystems) {	
			if(s.isPlaying) {
				return true;
			}
		}
		
		return false;
	}
	
}
