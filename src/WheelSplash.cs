/*
 * Drives a wheel's splash particles from its WheelController. Init caches the splash presets, the
 * WheelController and this particle system's modules. Entering a Biom trigger copies the matching
 * preset onto the particle system, and ChangeMax derives scaling steps from it. While the wheel
 * stays in a trigger, is grounded and gas is held, OnTriggerStay eases a smoothed wheel speed
 * toward the surface speed and scales start speed, velocity and emission by it. Leaving the Biom
 * turns emission off.
 */
using PELLANOR.WheelController3D;
using UnityEngine;

public class WheelSplash : MonoBehaviour
{
    public float motorTorque = 1;

    public bool isUseParticle = true;

    public enum WheelType
    {
        None,
    }

    public WheelType wheelType;

    public BiomTrigger.BiomType biomType;

    [HideInInspector]
    public ParticleSystem particle;

    [HideInInspector]
    public WheelController wc;

    /// <summary>
    /// Module structs taken from particle in Init; setting their properties changes the live
    /// particle system, so Init must run before OnTriggerStay uses them.
    /// </summary>
    ParticleSystem.VelocityOverLifetimeModule velocityParticle;

    ParticleSystem.EmissionModule emission;

    ParticleSystem.MainModule main;

    public bool isGround;

    Vector3 stepVelocityOverLifetime;

    float stepEmission;

    float stepSpeed;

    /// <summary>
    /// Upper bound on tempAngularVelocity; ChangeMax's steps make the particle settings equal the
    /// preset's own values at this speed.
    /// </summary>
    [HideInInspector]
    public float maxAngularVelocity = 10f;

    [HideInInspector]
    public int lastSkidmark = -1;

    public int indexWheel;

    /// <summary>
    /// Multiplier on the wheel's surface speed before smoothing, chosen by SetDragFromSurface; the
    /// default matches the top band.
    /// </summary>
    float dragFromSurfaceForParticle = 3.462f;
    public float dragFromSurface;

    /// <summary>
    /// Smoothed signed wheel speed, held within plus or minus maxAngularVelocity; OnTriggerEnter
    /// restarts it at 8.
    /// </summary>
    float tempAngularVelocity;

    MainScript.splashParticle[] splashParticle;

    /// <summary>
    /// Set once emission is switched off after gas is released, so the switch-off happens once
    /// instead of every frame.
    /// </summary>
    bool isOneToogleSplash;

    Vector4 plane;

    GameObject bottomObject;

    float heightBottom;

    public float dragSurface;

    /// <summary>
    /// Reused scratch curve; MinMaxCurve is a struct, so each assignment copies it and later
    /// changes leave earlier targets untouched.
    /// </summary>
    ParticleSystem.MinMaxCurve rate = new ParticleSystem.MinMaxCurve();

    float divider = 1f;
    public float forwardCoefficient
    {
        get
        {
            return wc.forwardFriction.forceCoefficient;
        }
        set
        {
            wc.forwardFriction.forceCoefficient = value;
        }
    }
    public float sideCoefficient
    {
        get
        {
            return wc.sideFriction.forceCoefficient;
        }
        set
        {
            wc.sideFriction.forceCoefficient = value;
        }
    }

    /// <summary>
    /// Only forward friction is scaled, and the calls compound: 0.5 applied twice leaves a quarter
    /// of the starting coefficient.
    /// </summary>
    public void ForceCoefficient(float percent)
    {
        forwardCoefficient *= percent;
    }

    public void Init()
    {
        // Nothing is cached in the Garage scene, so the trigger handlers need Init to have run in
        // another scene.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Garage")
        {
            splashParticle = GameObject.Find("MAIN").GetComponent<MainScript>().splashParticles;

            // Finds the child of parent.parent/WheelController that has exactly this object's
            // name.
            wc = transform.parent.parent.Find("WheelController").Find(string.Empty + gameObject.name).GetComponent<WheelController>();

            particle = GetComponent<ParticleSystem>();

            main = particle.main;

            velocityParticle = particle.velocityOverLifetime;

            emission = particle.emission;
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        // Set for any collider, before the tag is checked.
        tempAngularVelocity = 8;

        if (coll.tag == "Biom")
        {
            // The first preset whose biome type matches the BiomTrigger's is used; if none
            // matches, nothing changes.
            int countSplash = splashParticle.Length;
            for (int i = 0; i < countSplash; i++)
            {
                if (splashParticle[i].biomType == coll.GetComponent<BiomTrigger>().biomType)
                {
                    biomType = splashParticle[i].biomType;

                    ChangeParticle(splashParticle[i].particleSystem);

                    // Runs after ChangeParticle so that it reads the constants just copied from
                    // the preset.
                    ChangeMax(new
                        Vector3(particle.velocityOverLifetime.x.constant,
                        particle.velocityOverLifetime.y.constant,
                        particle.velocityOverLifetime.z.constant),
                        particle.emission.rateOverTime.constant,
                        particle.main.startSpeed.constant);

                    isGround = true;

                    isUseParticle = true;

                    particle.Play();

                    break;
                }
            }
        }
    }
    void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Biom")
        {
            if (particle)
            {
                // Only emission is disabled here; isGround stays true.
                ParticleSystem.EmissionModule particleEmission = particle.emission;
                particleEmission.enabled = false;
            }

            isUseParticle = false;
        }
    }
    /// <summary>
    /// Each step maps tempAngularVelocity to the preset value so that the value is reached at
    /// maxAngularVelocity. With a max of 10 and a preset rate of 20, stepEmission is 0.5, so a
    /// speed of 5 gives a rate of 10. The inputs are divisors and must be nonzero.
    /// </summary>
    public void ChangeMax(Vector3 _velocityParticle, float
        _emission, float _starsSpeed)
    {
        stepVelocityOverLifetime = new Vector3(maxAngularVelocity /
            _velocityParticle.x, maxAngularVelocity / _velocityParticle.y,
            maxAngularVelocity / _velocityParticle.z);

        stepEmission = maxAngularVelocity / _emission;

        stepSpeed = _starsSpeed / maxAngularVelocity;

        isGround = true;
    }
    /// <summary>
    /// Maps drag to a particle multiplier in bands one unit wide: below 1 gives 1, 2.5 falls in [2,
    /// 3) and gives 2.923, and 5 or more gives 3.462.
    /// </summary>
    public void SetDragFromSurface(float _dragFromSurface)
    {
        if (_dragFromSurface < 1)
        {
            dragFromSurfaceForParticle = 1;
        }
        else if (_dragFromSurface < 2)
        {
            dragFromSurfaceForParticle = 1.421f;
        }
        else if (_dragFromSurface < 3)
        {
            dragFromSurfaceForParticle = 2.923f;
        }
        else if (_dragFromSurface < 4)
        {
            dragFromSurfaceForParticle = 3.156f;
        }
        else if (_dragFromSurface < 5)
        {
            dragFromSurfaceForParticle = 3.328f;
        }
        else
        {
            dragFromSurfaceForParticle = 3.462f;
        }
    }
    /// <summary>
    /// Copies the preset's main, emission, shape, velocity space, colour, size and rotation
    /// settings and its material onto this particle system, then enables emission; OnTriggerStay
    /// sets the velocity curves.
    /// </summary>
    public void ChangeParticle(ParticleSystem being)
    {
        ParticleSystem.MainModule mainGety = particle.main;
        ParticleSystem.MainModule mainBeing = being.main;
        mainGety.gravityModifier = mainBeing.gravityModifier;
        mainGety.startLifetime = mainBeing.startLifetime;
        mainGety.startRotation = mainBeing.startRotation;
        mainGety.startSize = mainBeing.startSize;
        mainGety.startSpeed = mainBeing.startSpeed;
        mainGety.startColor = mainBeing.startColor;
        mainGety.simulationSpace = mainBeing.simulationSpace;
        mainGety.maxParticles = mainBeing.maxParticles;

        ParticleSystem.EmissionModule emissionGety = particle.emission;
        ParticleSystem.EmissionModule emissionBeing = being.emission;
        emissionGety.rateOverTime = emissionBeing.rateOverTime;
        emissionGety.rateOverDistance = emissionBeing.rateOverDistance;

        ParticleSystem.ShapeModule shapeGety = particle.shape;
        ParticleSystem.ShapeModule shapeBeing = being.shape;
        shapeGety.angle = shapeBeing.angle;
        shapeGety.radius = shapeBeing.radius;

        ParticleSystem.VelocityOverLifetimeModule velocityGety = particle.velocityOverLifetime;
        ParticleSystem.VelocityOverLifetimeModule velocityBeing = being.velocityOverLifetime;

        velocityGety.space = velocityBeing.space;

        ParticleSystem.ColorOverLifetimeModule colorGety = particle.colorOverLifetime;
        ParticleSystem.ColorOverLifetimeModule colorBeing = being.colorOverLifetime;
        colorGety.color = colorBeing.color;

        ParticleSystem.SizeOverLifetimeModule sizeGety = particle.sizeOverLifetime;
        ParticleSystem.SizeOverLifetimeModule sizeBeing = being.sizeOverLifetime;
        sizeGety.size = sizeBeing.size;

        ParticleSystem.RotationOverLifetimeModule rotation = particle.rotationOverLifetime;
        ParticleSystem.RotationOverLifetimeModule beingR = being.rotationOverLifetime;
        // Rotation is turned off when the preset does not use it, so a previous biome's rotation
        // does not carry over.
        if (beingR.enabled)
        {
            rotation.enabled = true;
            rotation.separateAxes = being.rotationOverLifetime.separateAxes;
            rotation.x = being.rotationOverLifetime.x;
            rotation.y = being.rotationOverLifetime.y;
            rotation.xMultiplier = being.rotationOverLifetime.xMultiplier;
            rotation.yMultiplier = being.rotationOverLifetime.yMultiplier;
            rotation.z = being.rotationOverLifetime.z;
            rotation.zMultiplier = being.rotationOverLifetime.zMultiplier;
        }
        else
        {
            rotation.enabled = false;
        }

        particle.GetComponent<ParticleSystemRenderer>().sharedMaterial =
            being.GetComponent<ParticleSystemRenderer>().sharedMaterial;

        ParticleSystem.EmissionModule particleEmission = particle.emission;
        particleEmission.enabled = true;
    }
    void OnTriggerStay(Collider coll)
    {
        if (isGround)
        {
            // isGround becomes true through OnTriggerEnter or ChangeMax, so no splash runs before
            // a biome has been set up.
            if (wc.isGrounded && isUseParticle)
            {
                if (ControlUI.isGas)
                {
                    isOneToogleSplash = false;
                    emission.enabled = true;
                    transform.eulerAngles = new Vector3(270,
                        wc.transform.eulerAngles.y + wc.steerAngle, 0);

                    // The target is angular velocity times radius, clamped, then multiplied by the
                    // drag factor, so it can exceed the max. For example, 20 rad/s on a 0.4 radius
                    // gives 8; with 3.462 the target is about 27.7, which the smoothed speed
                    // approaches at 5 per second before being capped below.
                    float torq = Mathf.Clamp(wc.angularVelocity * wc.radius,
                        -maxAngularVelocity, maxAngularVelocity);
                    torq *= dragFromSurfaceForParticle;
                    tempAngularVelocity = Mathf.MoveTowards(tempAngularVelocity,
                        torq, 5 * Time.deltaTime);

                    if (tempAngularVelocity > maxAngularVelocity)
                    {
                        tempAngularVelocity = maxAngularVelocity;
                    }
                    if (tempAngularVelocity < -maxAngularVelocity)
                    {
                        tempAngularVelocity = -maxAngularVelocity;
                    }

                    // Start speed reaches the preset's start speed when the smoothed speed reaches
                    // maxAngularVelocity.
                    main.startSpeed = Mathf.Abs(tempAngularVelocity *
                        stepSpeed);

                    rate.constantMax = Mathf.Abs(tempAngularVelocity) /
                        stepVelocityOverLifetime.z;

                    velocityParticle.z = rate;

                    // For water, the vertical velocity keeps the sign of the speed and is scaled
                    // by one minus the car controller's Speed.
                    if (biomType == BiomTrigger.BiomType.water)
                    {
                        rate.constantMax = tempAngularVelocity *
                        (1 - MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>().Speed) / stepVelocityOverLifetime.y;
                    }

                    velocityParticle.y = rate;

                    rate.constantMax = Mathf.Abs(tempAngularVelocity) /
                        stepEmission;

                    emission.rateOverTime = rate;
                }
                else if (!isOneToogleSplash)
                {
                    isOneToogleSplash = true;
                    emission.enabled = false;
                }
            }
        }
    }
    /// <summary>
    /// Editor helper that fits a trigger box to the wheel, reusing any existing BoxCollider: as
    /// wide as the tire, an eighth of the radius high and a full diameter long. It then turns this
    /// object onto the wheel's visual.
    /// </summary>
    public void AddTriggerForButtonEditor()
    {
        wc = transform.parent.parent.Find("WheelController").Find(string.Empty + gameObject.name).GetComponent<WheelController>();

        BoxCollider boxCollider;

        if (!GetComponent<BoxCollider>())
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            boxCollider = GetComponent<BoxCollider>();
        }
        boxCollider.isTrigger = true;

        boxCollider.size = new Vector3(wc.tireWidth, wc.tireRadius / 8, wc.tireRadius * 2);
        boxCollider.center = new Vector3(0, 0, -0.015f);

        transform.localEulerAngles = new Vector3(270, 0, 0);

        transform.position = wc.Visual.transform.position;
    }
}
