/*
 * Drives engine and clutch audio from the bike's throttle and the wheel's spin. A throttle timer
 * clamped to 0–5 s picks one of three gear loops and a target pitch, and a clutch clip plays on
 * each gear change. The component destroys itself when sound is off or when it receives
 * BecameShadow.
 */
using UnityEngine;
using System.Collections;

public class GSEngine : MonoBehaviour {

	const float minTime = 0.5f;
	public Rigidbody wheel;
	
	public AudioClip[] gears;
	public AudioClip[] clutches;
	public AudioClip[] speedUp;
	
	public AudioClip[] clutchUp;
	public AudioClip[] clutchDown;

	AudioSource engineSource;
	AudioSource clutchSource;
	
	
	public bool throttle;
	
	float time;
	GSBike bike;
	/// <summary>
	/// Starting at -1 forces a gear change on the first Update, which starts the first loop clip.
	/// </summary>
	int currentGear = -1;
	float throttleRandom;
	
	protected void Start () {
		if(!Sfx.Enabled) 
		{
			Destroy(this);
			return;
		}
		
		engineSource = gameObject.AddComponent<AudioSource>();

		engineSource.loop = true;
		
		clutchSource = gameObject.AddComponent<AudioSource>();


		bike = GetComponent<GSBike>();
	}
	
	void BecameShadow()
	{
		Destroy(this);
	}
	
	// Update is called once per frame
	protected void Update () {
		if(bike)
		{
			// generate throttle noise
			if(Time.frameCount % 60 == 0)
			{
				throttleRandom = Random.Range(0.5f, 1.5f);
			}
			
			// Spin is normalised so that 60 rad/s or more counts as full speed.
			float angularSpeed = Mathf.Min(1f, Mathf.Abs(wheel.angularVelocity.x)/60);
			float throttleSound = Mathf.Lerp(minTime, 1.5f, angularSpeed * bike.throttle) * throttleRandom;
			
			// The timer rises with positive throttle and falls twice as fast at zero throttle and
			// four times as fast when throttle is negative.
			if(bike.throttle > 0) 
				time += Time.deltaTime;
			else if(bike.throttle == 0)
				time -= Time.deltaTime * 2f;
			else time -= Time.deltaTime * 4f;
			
			if(time < 0) time = 0;
			else if(time > 5) time = 5;
			
			int newGear = 0;
			float a = 0;
			float b = 1;
			float lerp = 1;
			if(time < 0.2f) 
			{
				newGear = 0;
				lerp = 1f;
			}
			else if(time < 2f) 
			{
				newGear = 1;
				a = 0.2f;
				b = 2f;
				// For example, time 1.1 gives gear 1 with lerp (1.1-0.2)/1.8 = 0.5. In gear 2,
				// time can exceed 4, but Mathf.Lerp clamps t to 1.
				lerp = (time - a)/(b - a);
			}
			else 
			{
				newGear = 2;
				a = 2f;
				b = 4f;
				lerp = (time - a)/(b - a);
			}
			
			// With lerp 0.5, full throttle, 30 rad/s spin and a noise factor of 1, throttleSound
			// is 1.0, so the pitch is (0.75+2)/3 ≈ 0.92.
			float engineSoundPitch =  (Mathf.Lerp(0.5f, 1f, lerp) + throttleSound * 2f)/3f;
			
			if(currentGear != newGear)
			{
				clutchSource.Stop();
				// A clutchUp clip plays when the gear drops and a clutchDown clip when it rises.
				// The gears array needs at least three clips.
				if(currentGear > newGear)
					clutchSource.clip = ArrayUtils.RandomItem(clutchUp);
				else 
					clutchSource.clip = ArrayUtils.RandomItem(clutchDown);
				
				clutchSource.Play();
				currentGear = newGear;
				engineSource.clip = gears[currentGear];
				engineSource.Play();
			}
			
			// The pitch eases toward its target instead of jumping, at a rate of twice the frame
			// time.
			engineSource.pitch = Mathf.Lerp(engineSource.pitch, engineSoundPitch, Time.deltaTime * 2);
		}
	}
	
	IEnumerator checkGear()
	{
		
		float currentVelocity = 0;
		float avs = 0;
		
		while(true)
		{
			float newSpeed = wheel.angularVelocity.magnitude;
			currentVelocity = Mathf.SmoothDamp(currentVelocity, newSpeed, ref avs, 0.2f);
			yield return new WaitForEndOfFrame();
		}
	}
}
