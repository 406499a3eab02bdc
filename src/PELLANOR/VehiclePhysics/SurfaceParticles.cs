/*
 * Spawns a smoke and a dust particle emitter for one wheel from prefabs on the vehicle's ground
 * detection. Each frame it sets their emission rates from wheel slip, vehicle speed and the
 * surface under the wheel. Initialize must run before Update, because Update dereferences the
 * controller and wheel that Initialize stores. The smoke rate is smoothed across frames and drops
 * to zero whenever the wheel's surface changes. prevGroundEntity carries the last surface from one
 * Update to the next.
 */
using UnityEngine;

namespace PELLANOR.VehiclePhysics
{
    /// <summary>
    /// Controls the dust+smoke system in VehicleController when the vehicle is driving on surfaces.
    /// </summary>
    [System.Serializable]
    public class SurfaceParticles
    {
        public ParticleSystem smoke; //!< Particle system for the smoke emitter.
        public ParticleSystem dust; //!< Particle system for the dust emitter.
        public GameObject smokeGo;
        public GameObject dustGo;

        private float smokeEmissionRate;
        private float smokeEmissionRateVelocity;
        private float forwardSmokeCoeff  = 10f;
        private float sideSmokeCoeff  = 10f;
        private float dustEmissionRate;

        private VehicleController vc;
        private Wheel wheel;
        private GroundDetection.GroundEntity groundEntity;
        private GroundDetection.GroundEntity prevGroundEntity;


        public void Initialize(VehicleController vc, Wheel wheel)
        {
            this.vc = vc;
            this.wheel = wheel;

            if (vc.groundDetection.smokePrefab != null)
            {
                smokeGo = GameObject.Instantiate(vc.groundDetection.smokePrefab);
                smokeGo.transform.parent = wheel.ControllerTransform;
                // Puts the smoke emitter one wheel radius below the visual wheel's center, near
                // the contact patch, and one radius ahead along the vehicle's forward axis.
                smokeGo.transform.position = wheel.VisualTransform.position - wheel.VisualTransform.up * wheel.Radius + vc.transform.forward * wheel.Radius;
                smoke = smokeGo.GetComponent<ParticleSystem>();

                ParticleSystem.ShapeModule shapeModule = smoke.shape;
                // wheel.width * 2 * 0.75
                shapeModule.radius = wheel.Width * 1.5f;
            }
            else
            {
                Debug.LogWarning("Smoke Prefab is null, wheel slip will not produce smoke.");
            }

            if (vc.groundDetection.dustPrefab != null)
            {
                dustGo = GameObject.Instantiate(vc.groundDetection.dustPrefab);
                dustGo.transform.parent = wheel.ControllerTransform;
                dustGo.transform.position = wheel.VisualTransform.position;
                dust = dustGo.GetComponent<ParticleSystem>();
            }
            else
            {
                Debug.LogWarning("Dust Prefab is null, there will be no surface dust.");
            }
        }

        public void Update()
        {
            groundEntity = vc.groundDetection.GetCurrentGroundEntity(wheel.WheelController);

            if (smoke != null)
            {
                // Only slip above the threshold counts, clamped to 0..1 and then scaled by 10. An
                // excess of 0.03 gives 0.3, and any excess of 0.1 or more gives 1, which already
                // saturates the later clamp.
                float forwardSmoke = Mathf.Clamp01(wheel.ForwardSlip - vc.forwardSlipThreshold) * forwardSmokeCoeff;
                // Side slip must pass three times the side threshold before it makes smoke.
                float sideSmoke = Mathf.Clamp01(wheel.SideSlip - vc.sideSlipThreshold * 3f) * sideSmokeCoeff;

                // Forward smoke is suppressed below 100 smoothed RPM.
                if (wheel.SmoothRPM < 0.25f * 400f)
                {
                    forwardSmoke = 0f;
                }

                float targetValue = 0;
                if (groundEntity != null && wheel.IsGrounded)
                {
                    if (wheel.HasForwardSlip || wheel.HasSideSlip)
                    {
                        // Casting to object compares references only and bypasses any overloaded
                        // ==. When the surface changes, the rate is reset to zero for that frame,
                        // while the SmoothDamp velocity keeps its old value.
                        if ((object)prevGroundEntity == (object)groundEntity)
                        {
                            targetValue = groundEntity.smokeIntensity * Mathf.Clamp01(forwardSmoke + sideSmoke);
                            // A smoothing time of 4 makes the rate climb toward the target slowly.
                            smokeEmissionRate = Mathf.SmoothDamp(smokeEmissionRate, targetValue, ref smokeEmissionRateVelocity, 4f);
                        }
                        else
                            smokeEmissionRate = targetValue;
                    }
                    else
                        smokeEmissionRate = targetValue;
                }
                else
                    smokeEmissionRate = targetValue;

                // Splits the smoke rate between distance-based and time-based emission. At a speed
                // of 1.5 the split is half and half, and from 3 upward all of it is emitted over
                // distance.
                float multiplier = Mathf.Clamp01(Mathf.Abs(vc.ForwardVelocity) / 3f);

                ParticleSystem.EmissionModule emission = smoke.emission;
                emission.rateOverDistance = multiplier * smokeEmissionRate;
                emission.rateOverTime = (1f - multiplier) * smokeEmissionRate;
            }

            if (dust != null)
            {
                ParticleSystem.EmissionModule dustEmission = dust.emission;
                if (groundEntity != null)
                {
                    dustEmissionRate = 0f;

                    if (wheel.IsGrounded)
                    {
                        // Reaches 0.5 at a speed of 6 and saturates at 12.
                        dustEmissionRate = Mathf.Clamp01(vc.Speed / 12f);

                        ParticleSystem.MainModule dustMain = dust.main;
                        dustMain.startColor = groundEntity.dustColor;
                    }

                    // An airborne wheel still on a known surface gets a rate of zero here, and the
                    // dust color keeps the last grounded surface's color.
                    dustEmission.rateOverDistance = dustEmissionRate * groundEntity.dustIntensity * 0.1f;
                }
                else
                    dustEmission.rateOverDistance = 0;
            }

            // Stored for the surface-change comparison in the next Update.
            prevGroundEntity = groundEntity;
        }
    }
}
