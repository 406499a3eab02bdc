// Stand-in for PELLANOR vehicle physics' engine module: power, and a start and a stop that each
// take a short while. While an engine starts, starting is true and isRunning false; when the start
// is done it runs. Stop ends the running at once and stopping stays true for stopDuration.
// Each flag lasts at least one whole frame, so every script's Update sees it.
namespace PELLANOR.VehiclePhysics
{
    [System.Serializable]
    public class Engine
    {
        public float maxPower = 100f;
        public float startDuration = 0.5f;
        public float stopDuration = 0.5f;

        public bool isRunning;
        public bool starting;
        public bool stopping;

        private float timer;
        private bool justChanged;

        public void Start()
        {
            if (isRunning || starting)
            {
                return;
            }
            starting = true;
            stopping = false;
            timer = 0f;
            justChanged = true;
        }

        public void Stop()
        {
            isRunning = false;
            starting = false;
            stopping = true;
            timer = 0f;
            justChanged = true;
        }

        /// <summary>
        /// Called by VehicleController at the end of each frame. The frame in which Start or Stop
        /// was called does not count.
        /// </summary>
        public void Advance(float deltaTime)
        {
            if (justChanged)
            {
                justChanged = false;
                return;
            }

            if (starting)
            {
                timer += deltaTime;
                if (timer >= startDuration)
                {
                    starting = false;
                    isRunning = true;
                }
            }
            else if (stopping)
            {
                timer += deltaTime;
                if (timer >= stopDuration)
                {
                    stopping = false;
                }
            }
        }
    }
}
