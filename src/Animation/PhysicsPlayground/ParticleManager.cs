/*
 * Loads particle prefabs by name from Resources, attaches them under a GameObject, and later stops
 * and destroys them. addEffect does the work: it parents the instance at an offset, tints every
 * system in it with the scene light tint times a colour, sorts it just above the owner's sprite
 * and starts it. addTransformEffect wraps addEffect with a fixed 2.5 second lifetime. removeEffect
 * is the separate teardown for effects that are kept alive, such as the Emitter's.
 */
using System.Linq;
using UnityEngine;


public class ParticleManager : MonoBehaviour
{
    /// <summary>
    /// Prefab names for addEffect, which resolves them under Resources/Prefabs/Effects/.
    /// </summary>
    public const string PARTICLE_GRASS = "GrasParticels";
    public const string PARTICLE_GIFT_OPEN = "PresentOpeningParticles";
    public const string PARTICLE_PARTY_POPPERS = "ConfettiParticles";
	public const string PARTICLE_TRANSFORM_SMOKE = "FoodTransformParticles";
    public const string PARTICLE_PILLOW_FEATHERS = "FeatherParticles";
    
    /// <summary>
    /// Adds a transform effect on the GameObject.
    /// </summary>
    public static void addTransformEffect( GameObject go, string particleName )
    {
        addTransformEffect( go, particleName, Vector2.zero );
    }
	
	/// <summary>
	/// The effect's GameObject is destroyed 2.5 seconds after creation, so callers need no
	/// removeEffect call.
	/// </summary>
	public static void addTransformEffect(GameObject go, string particleName, Vector2 offset, int sortOrder = 0) {
		ParticleSystem particlesystem = addEffect(go, particleName, offset, sortOrder);
		float removalTime = 2.5f;
		Destroy(particlesystem.gameObject, removalTime);
	}
	
	public static ParticleSystem addEffect(GameObject go, string particleName, Vector2 offset, int sortOrder = 0) {
		return addEffect(go, particleName, offset, Color.white, sortOrder);
	}
	
	public static ParticleSystem addEffect(GameObject go, string particleName, Vector2 offset, Color effectColor, int sortOrder = 0) {
        GameObject particlesGo = (GameObject) Instantiate(
			Resources.Load("Prefabs/Effects/" + particleName, typeof(GameObject))
            );
		particlesGo.transform.parent = go.transform;
		particlesGo.transform.localPosition = offset;

        Color color = Color.white;
        // Without a LightManager the light tint stays white, so only effectColor is applied.
        if (go.GetComponent<SpriteRenderer>() && LightManager.Instance) {
            color = LightManager.Instance.getTintForSprite(go.GetComponent<SpriteRenderer>().transform.position, false);
        }
        color *= effectColor;	

		// go must have a SpriteRenderer. A sortOrder of 0 means use the default: sprite order 5
		// gives particles order 6, while sortOrder 3 gives 3. An explicit order of 0 therefore
		// can't be requested.
		int particleSortOrder = go.GetComponent<SpriteRenderer>().sortingOrder + 1;
		if (sortOrder != 0) {
			particleSortOrder = sortOrder;	
		}
		
		// Tinting and laying the right layer in the set
		ParticleSystem[] systems = particlesGo.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem system in systems) {
			system.startColor = color;
			system.renderer.sortingLayerName = "Items";
			system.renderer.sortingOrder = particleSortOrder;

			system.Simulate(0.005f, true);
			system.Play (true);
		}
		
		// Only the prefab root's ParticleSystem is returned; child systems are tinted and started
		// but not returned.
		return particlesGo.GetComponent<ParticleSystem>();
	}

    /// <summary>
    /// Remove a particle effect on the object after a delay time.
    /// </summary>
    public static void removeEffect(GameObject go, float delay = 0f) {    
		

        // Acts on every ParticleSystem on go or its children, not only on those added by
        // addEffect.
        ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles) {
			//Stop animation, no more new particles emitted from it.
			particle.Stop(true);
			//Remove particle system attached gameobject whilst not loosing particles in scene
            Destroy(particle, delay);
			// Stop halts new emission while live particles carry on. Both the component and its
			// GameObject are destroyed after delay, so with a delay of 3.5 the existing particles
			// get 3.5 seconds before removal.
			Destroy (particle.gameObject, delay);
        }
    }
}
