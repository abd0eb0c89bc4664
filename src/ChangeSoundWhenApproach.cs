/*
 * Each frame sets the volume of the AudioSource on ObjectToApproach from how near the
 * player-tagged object is, louder as the player closes in. AdjustVolume runs CalculateDistance and
 * then CalculateSoundFactor, which pass their results along through the public distance and
 * soundFactor fields.
 */
using UnityEngine;

public class ChangeSoundWhenApproach : MonoBehaviour
{
	private GameObject Player;

	public GameObject ObjectToApproach;

	public float distance;

	public float soundFactor;

	public float soundDivide = 1f;

	public float distanceMax;

	public float distanceMin;

	private AudioSource audioSource;

	/// <summary>
	/// Read once in Start, so the distance is measured to where the object stood then, even if it
	/// moves later.
	/// </summary>
	private Vector3 objectToApproachPosition = default(Vector3);

	private void Start()
	{
		if (this.ObjectToApproach != null)
		{
			this.objectToApproachPosition = this.ObjectToApproach.transform.position;
			this.audioSource = this.ObjectToApproach.GetComponent<AudioSource>();
		}
		this.Player = GameObject.FindGameObjectWithTag(Tags.player);
	}

	private void Update()
	{
		this.AdjustVolume();
	}

	public void CalculateDistance()
	{
		// This is the squared distance, so CalculateSoundFactor compares it against squared
		// limits.
		distance = Vector3.SqrMagnitude(Player.transform.position - this.objectToApproachPosition);
	}

	public void CalculateSoundFactor()
	{
		if (this.soundDivide != 0f && this.distanceMax != 0f && distance <= this.distanceMax * this.distanceMax)
		{
			// With distanceMax 10, distanceMin 2, soundDivide 1 and the player 5 units away,
			// distance is 25 and the factor is (100 - 25 + 4) / 100 = 0.79, falling to 0.04 at the
			// edge.
			soundFactor = Mathf.Abs(this.distanceMax * this.distanceMax - distance + this.distanceMin * this.distanceMin) / ((this.distanceMax * this.distanceMax) * this.soundDivide);
		}
		else if (this.soundDivide == 0f || this.distanceMax == 0f)
		{
			soundFactor = 0.25f;
		}
		else
		{
			soundFactor = 0f;
		}
	}

	public void AdjustVolume()
	{
		this.CalculateDistance();
		this.CalculateSoundFactor();
		if (this.audioSource != null)
		{
			this.audioSource.volume = soundFactor;
		}
	}
}
