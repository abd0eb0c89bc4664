using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextSpawner : MonoBehaviour 
{
		// SerializedFields
		public TextParticleData textParticleData;
		public bool loop;
		public float spawnDelay;
		public bool immediateBurstOnPlay = true;
		public float particlesPerSecond;
		public float emissionTime = 1.0f; 
		public float particleLifeSpan;
		public TextMesh spawnedObject;
		public float spawnRangeX = 1.0f;
		public float spawnRangeY = 1.0f;
		// Attributes
		[HideInInspector]
		public EmotionData emotion;
		// Cached values
		private float cache_particlePeriod;

		// Internal values
		private float elapsedTime;
		private float nextParticleDelta = 0;
		private bool playing = false;
		private Queue<TextParticle> particlePool; // used for recycling particles after they've died, rather than instantiating / destroying them
		public List<TextParticle> mActiveParticles;
		/// <summary>
		/// Called when the script is loaded
		/// </summary>
		private void Awake ()
		{
				// Initialize values
				particlePool = new Queue<TextParticle>();
				mActiveParticles = new List<TextParticle>();
		}
		
		/// <summary>
		/// Use this for initialization
		/// </summary>
		void Start ()
	{
				// initialize values
				Shader shader = Shader.Find ("GUI/Custom Text Shader");
				spawnedObject.font.material.shader = shader;
		}

		/// <summary>
		/// Emits particles while the spawner is playing.
		/// </summary>
		void Update()
		{
				// check play-status
				if (!playing)
						return;
		
		// tick playtime
				elapsedTime += Time.deltaTime;
				if (elapsedTime < spawnDelay)
						return;
		
		// calculate particle rate 
				nextParticleDelta += Time.deltaTime;
		
				
				if (elapsedTime > emissionTime + spawnDelay && !loop) {
						// stop emitting
						Stop (false);
						return;
				}
		
				if (nextParticleDelta >= cache_particlePeriod) {
						nextParticleDelta -= cache_particlePeriod;
						SpawnParticle ();
				}
		}

		/// <summary>
		/// Draws the spawn area in the editor.
		/// </summary>
		void OnDrawGizmos()
		{
				Gizmos.color = Color.yellow;
				Vector3 from = transform.position - transform.right * spawnRangeX / 2f;
				Vector3 to = transform.position + transform.right * spawnRangeX / 2f;
				Vector3 forward = transform.forward * spawnRangeY / 2f;
				Gizmos.DrawLine (from + forward, to + forward);
				Gizmos.DrawLine (from - forward, to - forward);
				Gizmos.DrawLine (from + forward, from - forward);
				Gizmos.DrawLine (to + forward, to - forward);
		}
	
		/// <summary>
		/// Plays this instance.
		/// </summary>
		public void Play()
		{
				// resolve flags
				if (playing)
						return;
		
				// calculate emit timer variables
				cache_particlePeriod = 1.0f / particlesPerSecond;
				elapsedTime = 0;
				nextParticleDelta = 0;
				if (immediateBurstOnPlay)
						nextParticleDelta = cache_particlePeriod;
				// run
				playing = true;
		}
	
		/// <summary>
		/// Stops this instance.
		/// </summary>
		/// <param name="killParticles"><c>true</c> if particles should be terminated, <c>false</c> otherwise.</param>
		public void Stop(bool killParticles)
		{
				if (killParticles) {
						for (int i = mActiveParticles.Count - 1; i >= 0; --i) {
								mActiveParticles [i].Die ();
						}
						mActiveParticles.Clear ();
				}
				playing = false;
		} 
	
		/// <summary>
		/// Returns an instance to the emitter's particle pool.
		/// </summary>
		/// <param name="particle">The particle to free and return to the particle pool.</param>
		public void Free(TextParticle particle)
		{
				if (mActiveParticles.Contains (particle))
						mActiveParticles.Remove (particle);
				particlePool.Enqueue (particle);
		}
	
		/// <summary>
		/// Spawns the particle.
		/// </summary>
		private void SpawnParticle()
		{
				// check pool state
				GameObject gameObject = null;
				TextParticle particle = null;
		
				if (particlePool.Count == 0) {
						// instantiate a new prefab
						gameObject = Instantiate (spawnedObject.gameObject) as GameObject;
			
						particle = gameObject.GetComponent<TextParticle> ();
						if (particle == null)
								particle = gameObject.AddComponent<TextParticle> ();
			
							particle.creator = this;
							gameObject.transform.parent = this.transform;
		} else {
			// retrieve and activate from pool
			particle = particlePool.Dequeue();
			gameObject = particle.gameObject;
			gameObject.SetActive(true);
		}
		
		// assign particle data
				particle.particleData = textParticleData;
				mActiveParticles.Add (particle);
		
				// assign random spawn position
				Vector3 offset = Vector3.zero;
				float value = Random.value;
				offset += Vector3.right * (-spawnRangeX / 2f + value * spawnRangeX);
				offset += Vector3.forward * (-spawnRangeY / 2f + Random.value * spawnRangeY);
				gameObject.transform.localPosition = offset;
				gameObject.transform.rotation = transform.rotation;

				if (emotion != null) {

						particle.textColor = emotion.emotionColor;
						particle.Reset ();
						particle.SetText(LocalizationManager.GetTranslationByKey (emotion.name));
			setGlowColorInBlurText(emotion.emotionColor);
		}
	}
	public void setGlowColorInBlurText(Color _c)
	{
		Camera cam = AC.KickStarter.mainCamera.GetComponent<Camera>();
		blurText blur = cam.GetComponent<blurText>();
	}
}
