using UnityEngine;

public class Emitter : MonoBehaviour
{
	/// The name of the prefab containing the particle system to instantiate. This prefab needs to be placed in
	/// a Resources folder.
	public string particleName = "CleaningSpongeParticels";

	/// Probability that particles will be emitted when the item is shaken hard enough.
	public float probability = 1.0f;

	public Vector2 offset = Vector2.zero;
	
	/// Amount of seconds a particle system will exist before being destroyed.
	public float removeParticlesDelay = 3.5f;
	
	/// Number of particles emitted each time the item is shaken hard enough.
	public int emissionRate = 1;
	
	void OnValidate()
	{
		// Keeps Inspector values in range: probability 0 to 1, no negative threshold or delay, at
		// least one particle.
		probability = Mathf.Clamp01(probability);
		if (shakeAmountToEmit < 0.0f)
			shakeAmountToEmit = 0.0f;
		if (removeParticlesDelay < 0.0f)
			removeParticlesDelay = 0.0f;
		if (emissionRate < 1)
			emissionRate = 1;
	}
	
	/// A GameObject containing a ParticleSystem.
	private ParticleSystem particles;
	
	private Vector3 previousPosition = Vector3.zero;
	public float shakeAmountToEmit;
	private float previousAngle;
	private float coolDownTime;

	void awake()
	{
		coolDownTime = Time.time;
	}

	void Update ()
	{
		// Shakes are measured only while the object moves and the cooldown set by removeParticles
		// has passed.
		if (transform.position != previousPosition && Time.time > coolDownTime) {

			float currentAngle = 0;
			// A zero previous position counts as no earlier sample, so the first move yields angle
			// 0.
			if (previousPosition != Vector3.zero) {
				currentAngle = Vector3.Angle (previousPosition, transform.position);
			}

			// A zero angle on either side means missing data, so the first two moves never emit.
			if (previousAngle != 0 && currentAngle != 0) {
				// The change in angle between consecutive moves: 12° followed by 5° gives 7.
				float angularAcceleration = Mathf.Abs (currentAngle - previousAngle);

				if (angularAcceleration >= shakeAmountToEmit) {

					//handles the particle effects instantiation
					if (particles == null) {
						particles = ParticleManager.addEffect (gameObject, particleName, offset);
						
						// Requires a GeneralItem. The new effect is already parented here, so its
						// systems are re-sorted one above the item.
						int sortOrder = GetComponent<GeneralItem> ().GetSortingOrder ();
						ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem> ();
						foreach (ParticleSystem system in systems) {
							system.renderer.sortingOrder = sortOrder + 1;
						}
					}
					
					if (particles == null) {
						print ("No particle prefab by the name " + particleName + "!");
					}
					
					//emit the particle effect
					if (particles != null && Random.Range (0, 100) >= 100 - probability * 100) {
						particles.Emit (emissionRate);
					}
				}
			}
			previousAngle = Vector3.Angle (previousPosition, transform.position);	
		}

		// Updated every frame, even during cooldown, so motion during cooldown does not show up
		// later as one large step.
		previousPosition = transform.position;
	}
	
	/// Removes the particle systems attached to this object after a while.
	public void removeParticles()
	{
		ParticleManager.removeEffect(gameObject, removeParticlesDelay);
		particles = null; // New ones will be created upon the next shake.
		// Blocks new shake detection for one second.
		coolDownTime = Time.time + 1.0f;
	}
	
	void OnDestroy()
	{
		removeParticles();
	}
}
