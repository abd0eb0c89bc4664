/*
 * Animates a pooled floating text label through three phases, fade-in, hold and fade-out. Each
 * frame it drives the TextMesh alpha and a uniform scale, then at the end it hands itself back to
 * its TextSpawner and deactivates. Reset must run before each reuse: it zeroes the age, makes the
 * text invisible, and caches the peak alpha, base scale and peak scale from the FloatRange
 * settings.
 */
using UnityEngine;

[System.Serializable]
public class TextParticleData
{
	public float 		lifeSpan;

	public float		preparationLength;
	public float		deathLength;

	public FloatRange	peakAlpha;
	public FloatRange	baseScale;
	public FloatRange	peakScale;

	public bool			scaleUpOnDeath;
	public float		scaleUpFactor = 1.5f;
}

public class TextParticle : MonoBehaviour {

	public TextParticleData particleData;

	public Color 		textColor;
	
	public TextSpawner	creator;

	float				mCurrentLife;
	
	public float 		defaultScale = .2f;
	
	TextMesh			mTextMesh;

	float				mCachedBaseScale;
	float				mCachedMaxAlpha;
	float				mCachedMaxScale;
	
	public float dieAt
	{
		// Total lifetime. For example, a preparationLength of 0.5, a lifeSpan of 2 and a
		// deathLength of 1 give 3.5 seconds.
		get { return particleData.preparationLength + particleData.lifeSpan + particleData.deathLength; }
	}
	
	void Awake()
	{
		mTextMesh = GetComponent<TextMesh>();
	}
	
	void Update () 
	{
		mCurrentLife += Time.deltaTime;
		
		if (mCurrentLife >= dieAt)
		{
			Die();
			return;
		}
		
		Color newColor = mTextMesh.color;
		
		Vector3 newScale;
		
		float maxAlpha = mCachedMaxAlpha;
		float maxScale = mCachedMaxScale;
		float alphaMult = 1f;
		
		if (mCurrentLife < particleData.preparationLength)
		{
			// For example, with a preparationLength of 0.5 at age 0.25, alpha is at half of its
			// peak and the scale is halfway from base to peak. During the hold phase, alpha stays
			// at its peak and the scale stays at peak.
			alphaMult = Mathf.Lerp(0f, 1f, mCurrentLife / particleData.preparationLength);
			maxScale = Mathf.Lerp(mCachedBaseScale, mCachedMaxScale, alphaMult);
		}	
		else if (mCurrentLife >= particleData.preparationLength + particleData.lifeSpan)
		{
			float deathStarts = particleData.preparationLength + particleData.lifeSpan;
			float deathTime = this.dieAt - deathStarts;
			
			float timeSinceDeathStarted = (mCurrentLife - deathStarts);
			float deathProgress = timeSinceDeathStarted / deathTime;
			
			alphaMult = Mathf.Lerp(1f, 0f, deathProgress);
			// While fading out, the text either grows from peak to peak times scaleUpFactor, or
			// shrinks from peak back to base.
			if (particleData.scaleUpOnDeath)
			{
				maxScale = Mathf.Lerp(mCachedMaxScale * particleData.scaleUpFactor, mCachedMaxScale, alphaMult);
			}
			else
			{
				maxScale  = Mathf.Lerp(mCachedBaseScale, mCachedMaxScale, alphaMult);
			}
		}

		// defaultScale multiplies the animated scale.
		newScale = Vector3.one * defaultScale * maxScale;
		
		transform.localScale = newScale;
		
		newColor.a = maxAlpha * alphaMult;
	
		mTextMesh.color = newColor;
	}
	
	public void Die()
	{
		mCurrentLife = dieAt;
		
		// Returns itself to the spawner before deactivating. It is called from Update at the end
		// of life, or from outside to cut the life short.
		if (creator != null)
		{
			creator.Free(this);
		}
		
		this.gameObject.SetActive(false);
	}
	
	public void SetText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			// Null or empty text leaves the previous text in place.
			return;
		}
		
		if (mTextMesh != null)
		{
			mTextMesh.text = text;
		}
	}
	
	public void Reset()
	{
		mCurrentLife = 0f;
		
		Color newColor = textColor;
		// Only the colour channels of textColor are kept, and the alpha comes from Update.
		newColor.a = 0f;
		mTextMesh.color = newColor;
		
		mCachedMaxAlpha = particleData.peakAlpha.value;
		mCachedMaxScale = particleData.peakScale.value;
		mCachedBaseScale = particleData.baseScale.value;
	}
}
