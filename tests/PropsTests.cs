/*
 * Runs the level prop components through short simulated scenes. Each test builds plain boxes,
 * bodies and inactive template objects with the static helpers, wires the component under test to
 * them, steps frames or seconds, and then checks what survives, spawns, moves or plays sound. Hits
 * bypass physics: OnCollisionEnter is sent with a hand-built Collision, so the test chooses the
 * impact strength and the other object's layer directly. Dispose fails the test if the engine
 * recorded any exception, even when every assert passed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropsTests : GameTest
{
    public override void Dispose()
    {
        // ToArray copies the exceptions before base.Dispose runs, so teardown cannot change the
        // list being checked. The assert comes last, so teardown still completes before the test
        // fails.
        var errors = Engine.Exceptions.ToArray();
        base.Dispose();
        Assert.Empty(errors);
    }

    static GameObject Box(string name, Vector3 pos, bool trigger = false, int layer = 0)
    {
        // The layer set here is what the mask and layer checks compare against: the wall's mask of
        // 1 << 8 and the hits sent from layer 8.
        var go = new GameObject(name, typeof(BoxCollider)) { layer = layer };
        go.transform.position = pos;
        go.GetComponent<Collider>().isTrigger = trigger;
        return go;
    }

    // A prefab stand-in: an object under an inactive holder.
    static T Template<T>(params System.Type[] more) where T : Component
    {
        // The object stays active and only its new parent holder is deactivated. The template is
        // therefore inactive in the hierarchy, while copies made from it can be active, which is
        // why fragments are later filtered by activeInHierarchy.
        var go = new GameObject(typeof(T).Name, more);
        go.transform.parent = new GameObject("Prefabs").transform;
        go.transform.parent.gameObject.SetActive(false);
        // Transform is always present, so Template<Transform>() returns the object's own
        // transform. Any other T is added unless the types in more already put it there.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static Rigidbody Body(string name, Vector3 pos, bool kinematic = false, int layer = 0)
    {
        // Gravity is off so a body stays where it was placed. Kinematic bodies, like the riders
        // here, are moved only by setting their position.
        var body = Box(name, pos, false, layer).AddComponent<Rigidbody>();
        body.isKinematic = kinematic;
        body.useGravity = false;
        return body;
    }

    static void Hit(Component c, Vector3 force, int layer = 0)
    {
        // impactForceSum and relativeVelocity both carry force. The other object is a fresh
        // GameObject on the given layer, and there is a single upward contact. SendMessage reaches
        // every component on c's object that defines OnCollisionEnter.
        c.SendMessage("OnCollisionEnter", new Collision { impactForceSum = force, relativeVelocity = force, gameObject = new GameObject { layer = layer }, contacts = new[] { new ContactPoint { normal = Vector3.up } } });
    }

    /// <summary>
    /// The scenes start with no AudioSource, so this count tells how many sounds a break or hit
    /// started.
    /// </summary>
    static int Sounds() { return Object.FindObjectsOfType<AudioSource>().Length; }

    [Fact]
    public void BreakablesBreakOnceOnHardHitsOrTheirTriggers()
    {
        var crate = Box("Crate", new Vector3(0, 5, 0)).AddComponent<Breakable>();
        crate.ruine = Template<Transform>().gameObject;
        crate.fragments = new[] { Template<Fragment>() };
        crate.emitters = new[] { Template<ParticleEmitter>() };
        crate.dieClips = new[] { new AudioClip() };
        var wall = Box("Wall", Vector3.zero).AddComponent<Destroyable>();
        wall.mask = 1 << 8;
        wall.dieClips = crate.dieClips;
        wall.emitters = new ParticleEmitter[0];
        var trigger = Box("Trigger", new Vector3(0, 0, 10), true).AddComponent<DestroyableTrigger>();
        trigger.target = wall;
        // One frame lets the components start before any hit arrives.
        Frames(1);
        // A 0.9 upward hit on the crate, and a mostly sideways hit on the wall from a layer-8
        // object, are both expected to leave the objects standing.
        Hit(crate, Vector3.up * 0.9f);
        Hit(wall, new Vector3(5, 0.5f, 0), 8);
        Frames(1);
        Assert.True(crate && wall);

        // A 1.1 hit is just past the 0.9 that did nothing, and Activate is sent as well. The crate
        // must still break only once: later checks find exactly one ruin copy and one emitting
        // emitter.
        Hit(crate, Vector3.up * 1.1f);
        crate.SendMessage("Activate");
        // A kinematic body placed inside the trigger box sets the trigger off; the trigger is
        // expected to destroy both its wall and itself.
        Body("Bike", new Vector3(0, 0, 10), true);
        Frames(2);
        Assert.False(crate || trigger || wall);
        var fragments = Object.FindObjectsOfType<Fragment>().Where(f => f.gameObject.activeInHierarchy).ToArray();
        // Ten active fragments come from the single fragment template, so the crate spawns many
        // copies of it.
        Assert.Equal(10, fragments.Length);
        // The ruin copy keeps Unity's (Clone) suffix on the template's name and appears at the
        // crate's position, (0, 5, 0).
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Transform(Clone)" && t.position == new Vector3(0, 5, 0));
        Assert.Single(Object.FindObjectsOfType<ParticleEmitter>(), e => e.gameObject.activeInHierarchy && e.emit);
        // Two sounds are expected: one from the crate and one from the wall, which share the same
        // die clips.
        Assert.Equal(2, Sounds());
        // No fragment starts out falling faster than 0.5.
        Assert.All(fragments, f => Assert.True(f.velocity.y > -0.5f));
        var v = fragments[0].velocity;
        Seconds(1);
        // After one second the vertical speed has dropped by about 9.81, so fragments fall under
        // gravity even though the helper bodies have it off. Precision 1 compares to one decimal
        // place.
        Assert.Equal(v.y - 9.81f, fragments[0].velocity.y, 1);
        Seconds(4);
        // Five seconds after the break, the fragment is expected to have destroyed itself.
        Assert.False(fragments[0]);
    }

    [Fact]
    public void ExplosivesChainFromTheirActivatorOrBlowUpOnHardHit()
    {
        // A single dust template, with a ParticleAnimator beside its emitter, is the emitter
        // source for every barrel.
        var dust = Template<ParticleEmitter>(typeof(ParticleAnimator));
        Explosive Barrel(float x, bool dontDie = false)
        {
            var e = Box("Barrel", new Vector3(x, 0, 0)).AddComponent<Explosive>();
            e.emitterSource = dust;
            e.dontDie = dontDie;
            return e;
        }
        // The barrels at 0 and 3 are meant to chain. The barrels at 20 and 22 are far from both
        // and two units apart, and dontDie is set on the one at 20.
        Explosive first = Barrel(0), second = Barrel(3), third = Barrel(20, true), fourth = Barrel(22);
        var crate = Body("Crate", new Vector3(0, 2, 0));
        var activator = Box("Activator", new Vector3(0, 0, 10), true).AddComponent<ExplosiveActivator>();
        activator.target = first;
        // The rider enters the activator at once. With sleepTimer 1, the first barrel is expected
        // to survive 0.9 s and be gone by 1.1 s, together with the activator.
        activator.sleepTimer = 1;
        Body("Rider", new Vector3(0, 0, 10), true);
        Seconds(0.9f);
        Assert.True(first);
        Seconds(0.2f);
        Assert.False(first || activator);
        // The crate two units above the first barrel is thrown upward. The second barrel survives
        // the first frames after the blast and is gone a second later, so the chain passes on with
        // a delay.
        Assert.True(crate.velocity.y > 1 && second);
        Seconds(1);
        Assert.False(second);

        // The 4.1 hit blows up the barrel marked dontDie. The fourth barrel is only 2 units away,
        // closer than the 3 that carried the first chain, yet it is expected to survive.
        Hit(third, Vector3.up * 4.1f);
        Seconds(2);
        Assert.False(third);
        Assert.True(fourth);
    }

    [Fact]
    public void DoorOpensWhileTheRiderLayerIsInsideAndClosesWithSound()
    {
        var gate = Box("Gate", Vector3.zero, true);
        // The gate stays inactive while its fields are set, so the door component's start-up code
        // runs only when the gate is activated with everything assigned.
        gate.SetActive(false);
        var door = gate.AddComponent<DoorWithTiming>();
        door.Door = new GameObject("Door").transform;
        door.DoorOpenedPosition = new GameObject("Open").transform;
        door.DoorOpenedPosition.position = new Vector3(0, 4, 0);
        // The door is expected to reach its open position by 1.1 s and to be back at its start 0.6
        // s after the rider leaves.
        door.OpenningTime = 1;
        door.ClossingTime = 0.5f;
        door.RendererObject = gate.AddComponent<MeshRenderer>();
        door.ActiveMaterial = new Material();
        door.InactiveMaterial = new Material();
        door.Sound = gate.AddComponent<AudioSource>();
        door.Sound.clip = new AudioClip();
        // With playOnAwake off, the sound stays silent until the door begins closing; the
        // isPlaying checks depend on this.
        door.Sound.playOnAwake = false;
        gate.SetActive(true);
        // The rider body sits on layer 17, inside the gate trigger.
        var rider = Body("Rider", Vector3.zero, true, 17);
        Seconds(0.5f);
        Assert.Same(door.ActiveMaterial, door.RendererObject.material);
        Seconds(0.6f);
        Assert.Equal(new Vector3(0, 4, 0), door.Door.position);

        // Moving the kinematic rider out of the trigger. Two frames later the door shows the
        // inactive material and its closing sound is playing.
        rider.position = new Vector3(0, 0, 10);
        Frames(2);
        Assert.Same(door.InactiveMaterial, door.RendererObject.material);
        Assert.True(door.Sound.isPlaying);
        Seconds(0.6f);
        Assert.Equal(Vector3.zero, door.Door.position);
        // The sound is expected to have stopped once the door is back at its start.
        Assert.False(door.Sound.isPlaying);
    }

    [Fact]
    public void TriggerEntryWakesSpinsAndPushesBodiesAndPlaysAnimations()
    {
        // The wheel starts 10 below the triggers so only the rider touches them. The other targets
        // are reached through component fields or by parenting.
        var wheel = Body("Wheel", new Vector3(0, -10, 0));
        var motor = wheel.gameObject.AddComponent<Motor>();
        motor.torque = new Vector3(0, 0, 10);
        motor.torqueTime = 0.5f;
        // The timer is expected to put FreezeRotation on the wheel after its 1 s delay and then
        // remove itself.
        var timer = wheel.gameObject.AddComponent<ConstrantTimer>();
        timer.constraints = RigidbodyConstraints.FreezeRotation;
        timer.delay = 1;
        var trigger = Box("Activator", Vector3.zero, true).AddComponent<Activator>();
        trigger.target = wheel.gameObject;
        var wake = Box("WakeUp", Vector3.zero, true).AddComponent<WakeUp>();
        var crate = Body("Crate", new Vector3(0, 10, 0));
        // The crate is parented under the WakeUp trigger, which is how that trigger reaches it.
        crate.transform.parent = wake.transform;
        var activator = Box("Activator", Vector3.zero, true).AddComponent<RigidbodyActivator>();
        var log = activator.rigidbody = Body("Log", new Vector3(0, 20, 0));
        activator.sleepTimer = 1;
        var area = Box("Area", Vector3.zero, true).AddComponent<AnimatedArea>();
        var animation = new GameObject("Crane", typeof(Animation)).GetComponent<Animation>();
        animation.transform.parent = area.transform;
        animation.AddClip(animation.clip = new AnimationClip { name = "Lift" }, "Lift");
        animation.Play();
        var toMove = Box("ToMove", Vector3.zero, true).AddComponent<ToMove>();
        toMove.rig = animation;
        var stream = Box("Stream", Vector3.zero, true).AddComponent<Stream>();
        // A 90° turn about y maps the local force (0, 0, 10) to world +x, which is why the rider's
        // x velocity is checked.
        stream.transform.rotation = Quaternion.Euler(0, 90, 0);
        stream.localForse = new Vector3(0, 0, 10);
        stream.GetComponent<BoxCollider>().size = Vector3.one * 5;
        var rider = Body("Rider", new Vector3(0, 0, -30));
        Box("Part", rider.position - new Vector3(0, 0, 1.5f)).transform.parent = rider.transform;
        Frames(3);
        // After three frames with nothing inside the triggers, every body is asleep and the crane
        // animation, although Play was called, is expected to be stopped.
        Assert.True(crate.IsSleeping() && log.IsSleeping() && wheel.IsSleeping());
        Assert.False(animation.isPlaying);

        // Moving the rider puts it inside every overlapping trigger at once. One frame later the
        // wake, area and wheel triggers have removed themselves and their targets are awake or
        // playing, while ToMove stays.
        rider.position = Vector3.zero;
        Frames(1);
        Assert.True(crate.useGravity && !crate.IsSleeping() && !log.IsSleeping());
        Assert.True(animation.isPlaying && toMove);
        Assert.False(wake || area || trigger);
        Frames(9);
        // Nine frames of the stream's push leave an x speed between 1.2 and 2.
        Assert.InRange(rider.velocity.x, 1.2f, 2f);
        Seconds(0.5f);
        // At the end of torqueTime the wheel's spin on z is expected to lie between 4 and 5.1.
        Assert.InRange(wheel.angularVelocity.z, 4, 5.1f);
        Assert.True(timer);
        Seconds(0.5f);
        // One second after entry, sleepTimer has put the log back to sleep and the activator is
        // gone. The constraint timer has also finished, leaving FreezeRotation on the wheel.
        Assert.True(log.IsSleeping());
        Assert.False(activator || timer);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, wheel.constraints);
    }

    [Fact]
    public void FollowersTurnWithTimeTargetsAndTheMainCamera()
    {
        var cam = new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" }.transform;
        cam.position = new Vector3(3, 7, 4);
        cam.rotation = Quaternion.Euler(10, 20, 0);
        // At 90 degrees a second, 1.1 s gives 99 degrees about y; the check allows 98.5 to 99.5.
        var spinner = new GameObject("Spinner").AddComponent<Rotation>();
        spinner.axis = Vector3.up;
        spinner.speed = 90;
        spinner.localy = true;
        // The keeper child is expected to hold identity world rotation while its parent spins.
        var keeper = new GameObject("Keeper", typeof(RotationKeeper)).transform;
        keeper.parent = spinner.transform;
        var looker = new GameObject("Looker").AddComponent<LookAt>();
        looker.target = new GameObject("Target").transform;
        looker.target.position = new Vector3(0, 0, -5);
        // The sky copies the main camera's rotation and its x and z but stays at y 0, so (3, 7, 4)
        // becomes (3, 0, 4).
        var sky = new GameObject("Sky", typeof(Sky), typeof(Skybox)).transform;
        var wheel = new GameObject("Wheel", typeof(ParticleSystem));
        // The wheel stays inactive until smoke, axis, speed and startDelay are set.
        wheel.SetActive(false);
        var rotation = wheel.AddComponent<WheelRotation>();
        rotation.smoke = wheel.GetComponent<ParticleSystem>();
        rotation.axis = Vector3.right;
        rotation.speed = 10;
        rotation.startDelay = 0.2f;
        wheel.SetActive(true);
        Seconds(1.1f);
        Assert.InRange(spinner.transform.eulerAngles.y, 98.5f, 99.5f);
        Assert.True(Quaternion.identity == keeper.rotation && cam.rotation == sky.rotation && sky.position == new Vector3(3, 0, 4));
        Assert.True(looker.transform.forward == new Vector3(0, 0, -1));
        // At 1.1 s, past the 0.2 s startDelay, the smoke is playing. By 3.25 s it has stopped and
        // the wheel has turned away from identity.
        Assert.True(rotation.smoke.isPlaying);
        Seconds(2.15f);
        Assert.False(rotation.smoke.isPlaying || Quaternion.identity == wheel.transform.localRotation);
    }

    [Fact]
    public void BodiesSleepUntilWokenTakeTheirSetupAndForwardHits()
    {
        var sleeper = Body("Sleeper", new Vector3(5, 0, 0));
        sleeper.gameObject.AddComponent<Sleep>();
        // After six frames the sleeper is asleep and the RigidbodySleeper has removed itself.
        sleeper.gameObject.AddComponent<RigidbodySleeper>();
        var plank = Body("Plank", new Vector3(10, 0, 0), true);
        plank.gameObject.AddComponent<SleepOff>();
        // The gravity stone falls onto the kinematic plank; by the end the plank is neither
        // kinematic nor asleep.
        Body("Stone", new Vector3(10, 3, 0)).useGravity = true;
        var bridge = Body("Bridge", new Vector3(20, 0, 0));
        // The bridge is frozen until it is woken later. About a second after waking, the joint and
        // the breaker are gone and the constraints are None.
        bridge.constraints = RigidbodyConstraints.FreezeAll;
        var breaker = bridge.gameObject.AddComponent<JointBreaker>();
        var joint = breaker.joint = bridge.gameObject.AddComponent<FixedJoint>();
        breaker.delay = 0.5f;
        var belt = Body("Belt", new Vector3(1000, 0, 0));
        // Speed 2 moves the belt in +x. The expected x is 1000 + 2 × 0.02 = 1000.04.
        belt.gameObject.AddComponent<Road>().speed = 2;
        var body = Body("Bike", new Vector3(0, 10, 0));
        body.transform.rotation = Quaternion.Euler(0, 90, 0);
        var com = body.gameObject.AddComponent<CenterOfMass>();
        com.center = new GameObject("Center").transform;
        // The center is at world offset (1, -1, 0) from the bike at (0, 10, 0). Under the bike's
        // 90° y turn, world +x is local +z, so centerOfMass is (0, -1, 1).
        com.center.position = new Vector3(1, 9, 0);
        body.gameObject.AddComponent<InertiaTensor>().inertiaTensor = new Vector3(1, 2, 3);
        Box("Ground", Vector3.zero);
        // The ground box is 1 tall at y 0, so its top is at 0.5, where the sign should land. The
        // trigger zone at y 3 lies between them and is passed over, and rotate turns the sign's
        // forward up.
        Box("Zone", new Vector3(0, 3, 0), true);
        var sign = new GameObject("Sign").AddComponent<GSGroundedObject>();
        sign.transform.position = new Vector3(0, 5, 0);
        sign.rotate = true;
        var bone = new GameObject("Bone").AddComponent<GSBone>();
        bone.ragdoll = new GameObject("Ragdoll").AddComponent<GSRagdoll>();
        bone.ragdoll.hits = new[] { new AudioClip() };
        var piece = Body("Piece", new Vector3(0, 0, 50), true);
        piece.gameObject.AddComponent<Break>().time = 0.5f;
        var wall = piece.transform.parent = new GameObject("Wall").transform;
        Frames(6);
        Assert.True(sleeper.IsSleeping() && plank.IsSleeping() && breaker && belt.velocity.x > 0);
        Assert.False(sleeper.GetComponent<RigidbodySleeper>());
        Assert.Equal(1000 + belt.velocity.x * 0.02f, belt.position.x, 2);
        Assert.Equal(2, belt.velocity.x, 3);
        Assert.True(body.centerOfMass == new Vector3(0, -1, 1) && body.inertiaTensor == new Vector3(1, 2, 3));
        Assert.True(sign.transform.position == new Vector3(0, 0.5f, 0) && sign.transform.forward == Vector3.up);
        // CenterOfMass and the grounded sign remove themselves once they have applied their setup.
        Assert.False(com || sign);

        // A bone with no ragdoll plays nothing on a 3.1 hit. The bone whose ragdoll has a hit clip
        // adds one sound source.
        Hit(new GameObject("Loose").AddComponent<GSBone>(), Vector3.up * 3.1f);
        Assert.Equal(0, Sounds());
        Hit(bone, Vector3.up * 3.1f);
        Assert.Equal(1, Sounds());

        // With a Break time of 0.5, the piece and its collider are still there at 0.4 s. By 0.6 s
        // the piece, its components, its object and its parent wall are gone.
        Hit(piece, Vector3.up);
        bridge.WakeUp();
        Seconds(0.4f);
        Assert.True(piece && piece.GetComponent<Collider>());
        Seconds(0.2f);
        Assert.False(piece || piece.GetComponent<Break>() || piece.GetComponent<Collider>() || piece.gameObject || wall);
        Seconds(0.5f);
        Assert.False(plank.isKinematic || plank.IsSleeping() || breaker || joint);
        Assert.Equal(RigidbodyConstraints.None, bridge.constraints);
        // Nothing in the later steps woke the sleeper.
        Assert.True(sleeper.IsSleeping());
    }
}
