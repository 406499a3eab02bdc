// Stand-in for Unity's ParticleSystem: no particles are simulated; the system keeps the values of
// its modules. As in Unity the modules are structs that write through to their system, so
// `var em = ps.emission; em.enabled = false;` changes the system.
namespace UnityEngine
{
    /// <summary>
    /// Only Local is defined here, while Unity's enum also has World and Custom, so code that names
    /// those values does not build against this stub.
    /// </summary>
    public enum ParticleSystemSimulationSpace
    {
        Local = 0
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        // The values behind the modules; plain fields, so a copy of the system copies them.
        private MinMaxCurve mainGravityModifier;
        private MinMaxCurve mainStartLifetime = 5f;
        private MinMaxCurve mainStartRotation;
        private MinMaxCurve mainStartSize = 1f;
        private MinMaxCurve mainStartSpeed = 5f;
        private MinMaxGradient mainStartColor = Color.white;
        private ParticleSystemSimulationSpace mainSimulationSpace;
        private int mainMaxParticles = 1000;

        private bool emissionEnabled = true;
        private MinMaxCurve emissionRateOverTime = 10f;
        private MinMaxCurve emissionRateOverDistance;

        private float shapeAngle = 25f;
        private float shapeRadius = 1f;

        private MinMaxCurve velocityX;
        private MinMaxCurve velocityY;
        private MinMaxCurve velocityZ;
        private ParticleSystemSimulationSpace velocitySpace;

        private MinMaxGradient colorOverLifetimeColor = Color.white;

        private MinMaxCurve sizeOverLifetimeSize = 1f;

        private bool rotationEnabled;
        private bool rotationSeparateAxes;
        private MinMaxCurve rotationX;
        private MinMaxCurve rotationY;
        private MinMaxCurve rotationZ;
        private float rotationXMultiplier;
        private float rotationYMultiplier;
        private float rotationZMultiplier;

        private bool playing;

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public ShapeModule shape => new ShapeModule(this);

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);

        public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule(this);

        // The older shortcuts on the system itself; they share the main module's values.
        public float startLifetime
        {
            get => mainStartLifetime.constant;
            set => mainStartLifetime = value;
        }

        public Color startColor
        {
            get => mainStartColor.color;
            set => mainStartColor = value;
        }

        public bool isPlaying => playing;

        /// <summary>
        /// Takes no withChildren argument and only sets the flag that isPlaying reads. Unity's
        /// Play(bool withChildren = true) also plays the child systems and starts emitting
        /// particles.
        /// </summary>
        public void Play()
        {
            playing = true;
        }

        public struct MinMaxCurve
        {
            private float max;

            public MinMaxCurve(float constant)
            {
                max = constant;
            }

            // As in Unity, constant and constantMax are the same value.
            public float constant
            {
                get => max;
                set => max = value;
            }

            public float constantMax
            {
                get => max;
                set => max = value;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            private Color max;

            public MinMaxGradient(Color color)
            {
                max = color;
            }

            public Color color
            {
                get => max;
                set => max = value;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve gravityModifier
            {
                get => system.mainGravityModifier;
                set => system.mainGravityModifier = value;
            }

            public MinMaxCurve startLifetime
            {
                get => system.mainStartLifetime;
                set => system.mainStartLifetime = value;
            }

            public MinMaxCurve startRotation
            {
                get => system.mainStartRotation;
                set => system.mainStartRotation = value;
            }

            public MinMaxCurve startSize
            {
                get => system.mainStartSize;
                set => system.mainStartSize = value;
            }

            public MinMaxCurve startSpeed
            {
                get => system.mainStartSpeed;
                set => system.mainStartSpeed = value;
            }

            public MinMaxGradient startColor
            {
                get => system.mainStartColor;
                set => system.mainStartColor = value;
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get => system.mainSimulationSpace;
                set => system.mainSimulationSpace = value;
            }

            public int maxParticles
            {
                get => system.mainMaxParticles;
                set => system.mainMaxParticles = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.emissionEnabled;
                set => system.emissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => system.emissionRateOverTime;
                set => system.emissionRateOverTime = value;
            }

            public MinMaxCurve rateOverDistance
            {
                get => system.emissionRateOverDistance;
                set => system.emissionRateOverDistance = value;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float angle
            {
                get => system.shapeAngle;
                set => system.shapeAngle = value;
            }

            public float radius
            {
                get => system.shapeRadius;
                set => system.shapeRadius = value;
            }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve x
            {
                get => system.velocityX;
                set => system.velocityX = value;
            }

            public MinMaxCurve y
            {
                get => system.velocityY;
                set => system.velocityY = value;
            }

            public MinMaxCurve z
            {
                get => system.velocityZ;
                set => system.velocityZ = value;
            }

            public ParticleSystemSimulationSpace space
            {
                get => system.velocitySpace;
                set => system.velocitySpace = value;
            }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient color
            {
                get => system.colorOverLifetimeColor;
                set => system.colorOverLifetimeColor = value;
            }
        }

        public struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal SizeOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve size
            {
                get => system.sizeOverLifetimeSize;
                set => system.sizeOverLifetimeSize = value;
            }
        }

        public struct RotationOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal RotationOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.rotationEnabled;
                set => system.rotationEnabled = value;
            }

            public bool separateAxes
            {
                get => system.rotationSeparateAxes;
                set => system.rotationSeparateAxes = value;
            }

            public MinMaxCurve x
            {
                get => system.rotationX;
                set => system.rotationX = value;
            }

            public MinMaxCurve y
            {
                get => system.rotationY;
                set => system.rotationY = value;
            }

            public MinMaxCurve z
            {
                get => system.rotationZ;
                set => system.rotationZ = value;
            }

            public float xMultiplier
            {
                get => system.rotationXMultiplier;
                set => system.rotationXMultiplier = value;
            }

            public float yMultiplier
            {
                get => system.rotationYMultiplier;
                set => system.rotationYMultiplier = value;
            }

            public float zMultiplier
            {
                get => system.rotationZMultiplier;
                set => system.rotationZMultiplier = value;
            }
        }
    }
}
