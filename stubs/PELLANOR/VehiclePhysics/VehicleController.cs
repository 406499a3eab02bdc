// Stand-in for PELLANOR vehicle physics' VehicleController: the car's modules (engine, fuel,
// damage, transmission, brakes, sound, ground detection), its axles and wheels, and the speed
// values. There is no physics: Speed and ForwardVelocity are values that a test sets. Each frame
// it carries out shift requests, burns fuel over the distance a running engine drives (stopping
// the engine on an empty tank), and drives one SurfaceParticles (a project class) per wheel.
using System.Collections.Generic;
using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    public class VehicleController : MonoBehaviour
    {
        public Engine engine = new Engine();
        public Fuel fuel = new Fuel();
        public DamageHandler damage = new DamageHandler();
        public Transmission transmission = new Transmission();
        public Brakes brakes = new Brakes();
        public Sound sound = new Sound();
        public VehicleInput input = new VehicleInput();
        public GroundDetection groundDetection = new GroundDetection();

        public List<Axle> axles = new List<Axle>();

        /// <summary>
        /// All wheels, left then right of each axle; filled from axles when empty.
        /// </summary>
        public List<Wheel> Wheels = new List<Wheel>();

        public float speedLimiter = 30f;
        public bool freezeWhenStill;
        public float forwardSlipThreshold = 0.35f;
        public float sideSlipThreshold = 0.1f;

        /// <summary>
        /// Speed in m/s (stand-in value; no physics computes it).
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// Velocity along the car's forward axis in m/s, negative when reversing (stand-in value).
        /// </summary>
        public float ForwardVelocity { get; set; }

        private Dictionary<Wheel, SurfaceParticles> surfaceParticles = new Dictionary<Wheel, SurfaceParticles>();

        /// <summary>
        /// Stand-in hook: the SurfaceParticles driving the given wheel, or null before its first
        /// Update.
        /// </summary>
        public SurfaceParticles GetSurfaceParticles(Wheel wheel)
        {
            SurfaceParticles particles;
            return surfaceParticles.TryGetValue(wheel, out particles) ? particles : null;
        }

        private void Awake()
        {
            FillWheels();
        }

        private void Start()
        {
            FillWheels();
        }

        private void FillWheels()
        {
            if (Wheels.Count > 0)
            {
                return;
            }
            foreach (Axle axle in axles)
            {
                Wheels.Add(axle.leftWheel);
                Wheels.Add(axle.rightWheel);
            }
        }

        private void Update()
        {
            if (input.ShiftUp)
            {
                input.ShiftUp = false;
                transmission.ShiftUp();
            }
            if (input.ShiftDown)
            {
                input.ShiftDown = false;
                transmission.ShiftDown();
            }

            if (engine.isRunning)
            {
                fuel.Burn(Mathf.Abs(Speed) * Time.deltaTime);
                if (fuel.amount <= 0f)
                {
                    engine.Stop();
                }
            }

            foreach (Wheel wheel in Wheels)
            {
                wheel.vehicle = this;
                SurfaceParticles particles;
                if (!surfaceParticles.TryGetValue(wheel, out particles))
                {
                    particles = new SurfaceParticles();
                    particles.Initialize(this, wheel);
                    surfaceParticles[wheel] = particles;
                }
                particles.Update();
            }
        }

        private void LateUpdate()
        {
            engine.Advance(Time.deltaTime);
        }
    }
}
