/*
 * Simulates a bike and its rider as Unity physics bodies confined to a vertical plane. Callers set
 * throttle, brake and tilt. FixedUpdate passes throttle and brake to the wheels and turns tilt
 * into a torque, while Update moves the rider joints and the exhaust from the same values. Jump
 * runs a crouch-then-launch coroutine. Die replaces the rider with a ragdoll, frees the bike's
 * constraints and announces BikeDied and Fail through Messenger.
 */
using UnityEngine;
using System.Collections;
using PreviewLabs2;

public class GSBike : MonoBehaviour
{
	public BikeTypes BikeType;
	public string title;
	public int price;
	
	public bool Purchased
	{
		get
		{
			// A price of 0 means the bike is owned; otherwise ownership is stored under a key
			// built from the GameObject name.
			return price == 0 || PlayerPrefs.GetInt("BikePurchased" + gameObject.name) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("BikePurchased" + gameObject.name, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	private GSBikePainter bikePainter;
	public GSBikePainter Painter
	{
		get
		{
			if(bikePainter == null)
			{
				bikePainter = GetComponent<GSBikePainter>();
			}
			return bikePainter;
		}
	}

    public float throttle;
    public float tilt;
    public float brake;
    public float power;
	
	public float jumpPower = 6f;

    public GSWheel frontWheel;
    public GSWheel rearWheel;

	public Rigidbody frontFork;
	public Rigidbody rearFork;

    public ParticleEmitter exhaust;

    public Transform riderPosition;
    public Transform centerOfMass;

    private Transform _transform;
    private Rigidbody _rigidbody;

    public AnimationCurve topX;
    public AnimationCurve bottomX;
		
	public GSRider rider;
    
    public bool died;
    private float realThrottle;

    public Transform position;
    public Rigidbody riderBody;
	public Collider[] bikeColliders;

    public ConfigurableJoint riderBottomJoint;
    public ConfigurableJoint riderTopJoint;

	public GSLimbs limbs;

	public GameObject BikeTrigger;

    void Awake()
    {
		base.useGUILayout = false;
		
        _transform = transform;
        _rigidbody = rigidbody;

		limbs = GetComponent<GSLimbs>();

		_rigidbody.centerOfMass = _transform.InverseTransformPoint(centerOfMass.position);
        _rigidbody.inertiaTensor = new Vector3(1, 1, 10);
        
        // Freezing X position and Y/Z rotation keeps every body in the Y-Z plane, so each can
        // rotate only about X.
        foreach(Rigidbody r in GetComponentsInChildren<Rigidbody>())
		{
			r.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}


    }

    void Start()
    {
		foreach(Collider collider in bikeColliders)
		{
        	// Passing false re-enables collisions between the rider body and each listed bike
        	// collider.
        	Physics.IgnoreCollision(riderBody.collider, collider, false);
		}
	}

    void OnDisable()
    {
		
    }


    void Update()
    {				
        updateExhaust();
        updateTilt();		
    }
	
    void updateTilt()
    {
		if(!died)
		{
	        limbs.tilt = tilt;
	
	        riderBottomJoint.targetPosition = new Vector3(bottomX.Evaluate(tilt), 0, 0);
	        riderTopJoint.targetPosition = new Vector3(topX.Evaluate(tilt), 0, 0);

		}
    }

    void FixedUpdate()
    {			

        throttle = Mathf.Clamp01(throttle);
        rearWheel.throttle = throttle * power;

        brake = Mathf.Clamp01(brake);
        rearWheel.brake = brake;
        frontWheel.brake = brake;

        // Maps tilt from the range 0..1 to -50..50, so 0.75 gives 25. The two opposite forces,
        // applied 2.5 units to either side along the bike's right axis, form a couple that turns
        // the bike without moving it.
        var v = (tilt - 0.5f) * 2 * 50;

		_rigidbody.AddForceAtPosition(_transform.up * v, _transform.position + _transform.right * 2.5f);
		_rigidbody.AddForceAtPosition(-_transform.up * v, _transform.position - _transform.right * 2.5f);

		var av = _rigidbody.angularVelocity;

        // Damps spin with an acceleration opposite to the current angular velocity.
        _rigidbody.AddTorque(-av * 2, ForceMode.Acceleration);

		// While either wheel touches, a small extra acceleration pushes the bike along its own
		// down axis.
		if(frontWheel.inContact || rearWheel.inContact)
		{
			_rigidbody.AddRelativeForce(Vector3.down, ForceMode.Acceleration);
		}


    }
	
	private bool isJumping;
	public void Jump()
	{
		if(!isJumping)
		{		
			StartCoroutine(jump());			
		}
	}

    /// <summary>
    /// Pulls the rider down for 0.1 s of fixed steps, then applies mass-scaled impulses so each
    /// body gains jumpPower in upward speed. The rider is launched first and the bike 0.01 s later.
    /// isJumping blocks another jump until one second after that.
    /// </summary>
    private IEnumerator jump()
    {
		if(!isJumping)
		{
			isJumping = true;
			var time = 0f;
			while(time < 0.1f && riderBody)
			{
				riderBody.AddForce(-Vector3.up * 60, ForceMode.Acceleration);
				time += Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
			rider.Grunt();
			yield return new WaitForSeconds(0.01f);
			riderBody.AddForce(Vector3.up * riderBody.mass * jumpPower, ForceMode.Impulse);
			yield return new WaitForSeconds(0.01f);
			_rigidbody.AddForce(Vector3.up * _rigidbody.mass * jumpPower, ForceMode.Impulse);
			yield return new WaitForSeconds(1);
			isJumping = false;
		}
    }
	
    private void updateExhaust()
    {
        exhaust.localVelocity = new Vector3(0, 0, Mathf.Lerp(2, 5, realThrottle));
        // Emission rises linearly with throttle: 0.5 gives a minimum of 35 and a maximum of 42.
        exhaust.minEmission = Mathf.Lerp(10, 60, throttle);
        exhaust.maxEmission = exhaust.minEmission * 1.2f;
    }

    public void Die()
    {
        if (!died && rider)
        {
            StopAllCoroutines();

            died = true;
            throttle = 0;
            brake = 0;

            // The ragdoll is set up from the rider and the top joint's body, and given the rider's
            // character config, before those objects are destroyed.
            var newrag = ComponentUtils.Clone<GSRagdoll>(rider.ragdollSource);            
			newrag.Initialize(rider.transform, riderTopJoint.connectedBody);
			
			var ragChar = rider.GetComponent<GSCharacter>().config;
			newrag.GetComponent<GSCharacter>().config = ragChar;
			
			Destroy(rider.gameObject);
            Destroy(BikeTrigger);
            Destroy(riderBottomJoint);
            Destroy(riderTopJoint.connectedBody.gameObject);
            Destroy(riderTopJoint);
            // Releasing all constraints lets the wrecked bike tumble out of its plane.
            foreach(Rigidbody r in GetComponentsInChildren<Rigidbody>())
			{
				r.constraints = RigidbodyConstraints.None;
			}
                        
			_rigidbody.centerOfMass = Vector3.zero;
			
			Messenger<GSBike>.Invoke("BikeDied", this);
			Messenger<Transform>.Invoke("Fail", newrag.GetComponentInChildren<Rigidbody>().transform);
        }
    }
	
	public enum BikeTypes
	{
		Bike1,
		Bike2,
		Bike3,
		Bike4		
	}
}
