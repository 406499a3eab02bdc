/*
 * Turns on-screen button presses, a steering-wheel widget or device tilt into eased throttle and
 * steering values (yAxis, xAxis) plus a handbrake value, and applies gearbox, differential, camera
 * and tuning choices to the car held in MainScript.car. Start finds the orbit camera and the car's
 * Rigidbody, then reapplies the saved control and gearbox choices through ChangeControl and
 * ChangeGearBox, which also write them back to PrefsJSON. The button handlers only set flags, and
 * Update reads those flags every frame to move the axes toward their targets. Handbrake and
 * Forward/Backward call each other, so each one checks the flags first to avoid endless recursion.
 */
using System;
using PELLANOR.VehiclePhysics;
using UnityEngine;
using UnityEngine.UI;

public class ControlUI : MonoBehaviour {

    /// <summary>
    /// Cast directly from the saved int in ChangeControl, so each value's number is also the index
    /// of its icon in MainScript.settings.controlActiveIcon.
    /// </summary>
    public enum ControlType {
        Arrow = 0,
        SteerWheel = 1,
        Accel = 2,
    }
    /// <summary>
    /// Cast directly from the saved int in ChangeGearBox; icon i of gearActiveIcon is lit when i
    /// equals the value, so Auto is icon 0 and GearHand icon 1.
    /// </summary>
    public enum GearBoxType
    {
        Auto = 0,
        GearHand = 1
    }
    /// <summary>
    /// Holds only until Start applies the stored gearbox setting.
    /// </summary>
    public GearBoxType gearBoxType = GearBoxType.GearHand;
    public ControlType controlType;

    public SteeringWheel steeringWheel;
    public GameObject steerArrow;
    public GameObject forwardArrow;
    public ScriptBtn handbrakeBtn;

    [SerializeField]
    GameObject gearBoxUI;
    public Text gearText;

    /// <summary>
    /// yAxis is throttle and xAxis steering, both eased within [-1, 1] in Arrow mode. In Accel mode
    /// xAxis is raw tilt. handbrakeInput is set only by Handbrake, to 0 or 1.
    /// </summary>
    [HideInInspector]
    public float yAxis, xAxis, handbrakeInput;
    [HideInInspector]
    public float defaultMaxPower = -1;
    [HideInInspector]
    public float defaultMaxSpeed = -1;
    /// <summary>
    /// Set by the button handlers; pressing left clears right and pressing right clears left, so at
    /// most one steering direction is active after a press.
    /// </summary>
    [HideInInspector]
    public bool leftBool, rightBool, hanbrakeBool;
    /// <summary>
    /// Rate in axis units per second: with speedForward 1, throttle goes from 0 to full in 1 s;
    /// with speedSteer 1.5, steering goes from centre to full lock in about 0.67 s.
    /// </summary>
    [HideInInspector]
    public static float speedForward = 1;
    [HideInInspector]
    public static float speedSteer = 1.5f;

    /// <summary>
    /// These are static, so every ControlUI instance shares them; Forward sets isGas and
    /// forwardBool together, and ChangeHL flips hlState between 0 and 1.
    /// </summary>
    public static bool isGas, forwardBool, backwardBool;
    public static int hlState;
    TBOrbit tBOrbit;
    PELLANOR.VehiclePhysics.VehicleController vehicleControllerCache;
    /// <summary>
    /// Fetches the controller from MainScript.car on first use. If the car is null, the caught
    /// NullReferenceException leaves the cache null, so the next access tries again.
    /// ReferenceEquals tests for a true C# null and not Unity's destroyed-object null, so a cached
    /// controller is kept even if its object is destroyed.
    /// </summary>
    PELLANOR.VehiclePhysics.VehicleController VehicleController
    {
        get
        {
            if(ReferenceEquals(vehicleControllerCache, null))
            {
                try
                {
                    vehicleControllerCache = MainScript.car.GetComponent<PELLANOR.VehiclePhysics.VehicleController>();
                }
                catch (NullReferenceException)
                {
                    vehicleControllerCache = null;
                }
            }

            return vehicleControllerCache;
        }
    }
    Rigidbody rigidCar;
    private void Start()
    {
        // Depends on the exact hierarchy path MAIN/Cameras → "Vehicle Camera Drag"; if either is
        // renamed, Find returns null and this line throws.
        tBOrbit = GameObject.Find("MAIN/Cameras").transform.Find("Vehicle Camera Drag").GetComponent<TBOrbit>();
        rigidCar = MainScript.car.GetComponent<Rigidbody>();

        // Control mode is applied before the gearbox, and both come from the same "settings"
        // section that the two Change methods write to.
        ChangeControl(PrefsJSON.GetInt("settings", "control"));

        ChangeGearBox(PrefsJSON.GetInt("settings", "gearbox"));
    }
    public void ChangeGearBox(int gearBoxInt)
    {
        // The choice is saved before it is applied, so a UI call both persists and applies it.
        PrefsJSON.Set("settings", "gearbox", gearBoxInt.ToString());

        if (!ReferenceEquals(MainScript.settings, null))
        {
            // Lights only the icon whose index matches: gearBoxInt 1 turns icon 1 on and icon 0
            // off. The null check lets this run before the settings UI exists.
            for (int i = 0; i < MainScript.settings.gearActiveIcon.Length; i++)
            {
                if (gearBoxInt == i)
                {
                    MainScript.settings.gearActiveIcon[i].SetActive(true);
                }
                else
                {
                    MainScript.settings.gearActiveIcon[i].SetActive(false);
                }
            }
        }

        // An int outside 0..1 casts without error and matches no case below, so the panel and
        // transmission keep their current state.
        gearBoxType = (GearBoxType)gearBoxInt;

        switch (gearBoxType)
        {
            case GearBoxType.Auto:
                // Auto hides gearBoxUI and hands shifting to the physics transmission; GearHand
                // shows the panel so GearUp/GearDown can be used.
                gearBoxUI.SetActive(false);

                VehicleController.transmission.transmissionType = Transmission.TransmissionType.Automatic;
                break;
            case GearBoxType.GearHand:
                gearBoxUI.SetActive(true);

                VehicleController.transmission.transmissionType = Transmission.TransmissionType.Manual;
                break;
        }
    }

    public void ChangeControl(int controlTypeInt) {
        PrefsJSON.Set("settings", "control", controlTypeInt.ToString());
        controlType = (ControlType)controlTypeInt;

        if (!ReferenceEquals(MainScript.settings, null))
        {
            // One pass per ControlType value, turning on only the icon for the chosen mode.
            for (int i = 0; i < 3; i++)
            {
                if (controlTypeInt == i)
                {
                    MainScript.settings.controlActiveIcon[i].SetActive(true);
                }
                else
                {
                    MainScript.settings.controlActiveIcon[i].SetActive(false);
                }
            }
        }

        // The forward arrow stays visible in every mode because throttle always comes from
        // buttons; only the steering source changes: arrows, the wheel graphic, or tilt with
        // neither shown.
        switch (controlType) {
            case ControlType.Arrow:
                steerArrow.SetActive(true);
                forwardArrow.SetActive(true);

                steeringWheel.steeringWheelGraphic.gameObject.SetActive(false);

                break;
            case ControlType.SteerWheel:
                steerArrow.SetActive(false);
                forwardArrow.SetActive(true);

                steeringWheel.steeringWheelGraphic.gameObject.SetActive(true);

                break;
            case ControlType.Accel:
                steerArrow.SetActive(false);
                forwardArrow.SetActive(true);

                steeringWheel.steeringWheelGraphic.gameObject.SetActive(false);

                break;
        }
    }
    /// <summary>
    /// The argument goes straight to isActive, so true turns the orbit camera on. Each directional
    /// handler passes !active, which turns the drag camera off while a button is held and back on
    /// when it is released.
    /// </summary>
    public void DisableHandCam(bool active)
    {
        if (tBOrbit)
        {
            tBOrbit.isActive = active;
        }
    }
    /// <summary>
    /// Sets a shift request on the controller's input; GearDown does the same for ShiftDown.
    /// </summary>
    public void GearUp()
    {
        VehicleController.input.ShiftUp = true;
    }
    public void GearDown()
    {
        VehicleController.input.ShiftDown = true;
    }

    /// <summary>
    /// Pressing forward clears backward, so only one direction drives yAxis. If the handbrake is
    /// on, the press toggles it off through Handbrake and driving resumes because forwardBool is
    /// already true. Releasing (active false) never calls Handbrake, which stops Handbrake's own
    /// Forward(false) calls from looping back.
    /// </summary>
    public void Forward(bool active) {
        isGas = active;
        forwardBool = active;
        DisableHandCam(!active);
        if(active) {
            backwardBool = false;
        }
        if (hanbrakeBool) {
            if (active) {
                Handbrake();
            }
        }
    }
    /// <summary>
    /// Mirrors Forward: pressing clears forwardBool and releases an engaged handbrake; note that
    /// backwardBool alone is set, not isGas.
    /// </summary>
    public void Backward(bool active) {
        backwardBool = active;
        DisableHandCam(!active);
        if(active) {
            forwardBool = false;
        }
        if (hanbrakeBool) {
            if (active) {
                Handbrake();
            }
        }

    }
    public void Left(bool active) {
        leftBool = active;
        DisableHandCam(!active);
        if(active) {
            rightBool = false;
        }
    }
    public void Right(bool active) {
        rightBool = active;
        DisableHandCam(!active);
        if(active) {
            leftBool = false;
        }
    }
    /// <summary>
    /// Toggles the handbrake. When switched on, it stays on only if the first two entries of Wheels
    /// are grounded; otherwise it is switched straight back off. Both directions are released in
    /// either case. When on, Update ramps the car's drag up. When off, drag and angular drag snap
    /// back to 0.002.
    /// </summary>
    public void Handbrake()
    {
        hanbrakeBool = !hanbrakeBool;
        if (hanbrakeBool)
        {
            // The Forward/Backward(false) calls here and below cannot recurse, because those
            // methods call Handbrake only when pressed.
            if (VehicleController.Wheels[0].IsGrounded && VehicleController.Wheels[1].IsGrounded)
            {
                Forward(false);
                Backward(false);
            }
            else
            {
                hanbrakeBool = false;
                Forward(false);
                Backward(false);
            }
        }


        if (hanbrakeBool)
        {
            handbrakeInput = 1;
            handbrakeBtn.ChangeIcon(1, true);
            Forward(false);
            Backward(false);
        }
        else
        {
            handbrakeInput = 0;
            handbrakeBtn.ChangeIcon(0, true);
            // Undoes the drag ramp that Update applies while the handbrake is on.
            rigidCar.drag = 0.002f;
            rigidCar.angularDrag = 0.002f;
        }
    }
    public void Update() {
        #region gear
        // The gear label updates only in manual mode. Gear 0 shows "N", gears -1 to -5 show "R",
        // and forward gears show their number, e.g. 3 → "3".
        if (gearBoxType == GearBoxType.GearHand)
        {
            if (!ReferenceEquals(VehicleController, null))
            {
                switch (VehicleController.transmission.Gear)
                {
                    case 0:
                        gearText.text = "N";
                        break;
                    case -1:
                    case -2:
                    case -3:
                    case -4:
                    case -5:
                        gearText.text = "R";
                        break;
                    default:
                        gearText.text = VehicleController.transmission.Gear.ToString();
                        break;
                }
            }
        }
        #endregion

        if (hanbrakeBool && !ReferenceEquals(rigidCar, null))
        {
            // Raises drag by 35 per second toward 200, so from the reset value 0.002 it reaches
            // 200 in about 5.7 s (200 / 35).
            rigidCar.drag = Mathf.MoveTowards(rigidCar.drag, 200, Time.deltaTime * 35);
        }

        switch (controlType) {
            case ControlType.Arrow:

                // In Arrow mode, throttle is frozen at its current value while the handbrake is
                // on, instead of easing to 0; steering still eases.
                if (!hanbrakeBool)
                {
                    if (forwardBool)
                    {
                        // At 60 fps with speedForward 1, each frame moves yAxis about 0.0167
                        // toward the target; with neither button held it eases back to 0.
                        yAxis = Mathf.MoveTowards(yAxis, 1, Time.deltaTime * speedForward);
                    }
                    else if (backwardBool)
                    {
                        yAxis = Mathf.MoveTowards(yAxis, -1, Time.deltaTime * speedForward);
                    }
                    else
                    {
                        yAxis = Mathf.MoveTowards(yAxis, 0, Time.deltaTime * speedForward);
                    }
                }


                // With speedSteer 1.5 at 60 fps, each frame moves xAxis 0.025, and releasing both
                // buttons returns it to centre at the same rate.
                if (rightBool)
                {
                    xAxis = Mathf.MoveTowards(xAxis, 1, Time.deltaTime * speedSteer);
                }
                else if (leftBool)
                {
                    xAxis = Mathf.MoveTowards(xAxis, -1, Time.deltaTime * speedSteer);
                }
                else
                {
                    xAxis = Mathf.MoveTowards(xAxis, 0, Time.deltaTime * speedSteer);
                }

                break;
            // Throttle eases as in Arrow mode but is not frozen by the handbrake; Handbrake clears
            // the direction flags, so yAxis eases to 0 instead.
            case ControlType.SteerWheel:
                if (forwardBool) {
                    yAxis = Mathf.MoveTowards(yAxis, 1, Time.deltaTime * speedForward);
                }
                else if (backwardBool)
                {
                    yAxis = Mathf.MoveTowards(yAxis, -1, Time.deltaTime * speedForward);
                }
                else
                {
                    yAxis = Mathf.MoveTowards(yAxis, 0, Time.deltaTime * speedForward);
                }
                // The widget value is used directly with no easing.
                xAxis = steeringWheel.GetClampedValue();
                break;

            case ControlType.Accel:
                // Device tilt on x is copied every frame with no smoothing or clamping here.
                xAxis = Input.acceleration.x;

                if (forwardBool)
                {
                    yAxis = Mathf.MoveTowards(yAxis, 1, Time.deltaTime * speedForward);
                }
                else if (backwardBool)
                {
                    yAxis = Mathf.MoveTowards(yAxis, -1, Time.deltaTime * speedForward);
                }
                else
                {
                    yAxis = Mathf.MoveTowards(yAxis, 0, Time.deltaTime * speedForward);
                }

                break;
        }
    }

    public ScriptBtn scriptBtnDiff;
    [HideInInspector]
    public int diffState;
    /// <summary>
    /// Cycles diffState 0 → 1 → 2 → 0 and shows the matching icon. State 0 sets the transmission
    /// and all axles to open; state 1 sets the transmission to locking with axles open; state 2
    /// sets both to locking.
    /// </summary>
    public void ChangeDifferential() {
        diffState++;

        if(diffState > 2) {
            diffState = 0;
        }

        scriptBtnDiff.ChangeIcon(diffState, false);

        switch (diffState) {
            case 0:
                VehicleController.transmission.differentialType = Transmission.DifferentialType.Open;
                for (int i = 0; i < VehicleController.axles.Count; i++) {
                    VehicleController.axles[i].differentialType = Axle.DifferentialType.Open;
                }
                break;
            case 1:
                VehicleController.transmission.differentialType = Transmission.DifferentialType.Locking;
                for (int i = 0; i < VehicleController.axles.Count; i++) {
                    VehicleController.axles[i].differentialType = Axle.DifferentialType.Open;
                }
                break;
            case 2:
                VehicleController.transmission.differentialType = Transmission.DifferentialType.Locking;
                for (int i = 0; i < VehicleController.axles.Count; i++) {
                    VehicleController.axles[i].differentialType = Axle.DifferentialType.Locking;
                }
                break;
        }
    }
   
    [HideInInspector]
    public int camState;
    /// <summary>
    /// camState is reset to 0 whenever the increment makes it positive; the camera switch itself is
    /// handled by CameraChanger.NextCamera on MAIN/Cameras.
    /// </summary>
    public void ChangeCam() {
        camState++;

        if(camState > 0) {
            camState = 0;
        }

        GameObject.Find("MAIN/Cameras").GetComponent<CameraChanger>().NextCamera();
    }

    [SerializeField]
    ScriptBtn scriptBtnHL;
    /// <summary>
    /// Picks the power percentage used when hlState turns on: 0 → 40, 1 → 80, 2 → 120, 3 → 200; any
    /// other value leaves both percentages at 0.
    /// </summary>
    [HideInInspector]
    public int stageHL;
    /// <summary>
    /// Toggles the shared hlState between 0 and 1, updates the button icon, writes both percentages
    /// to the car's ChangeTuning and calls SetParams to apply them; state 0 zeroes both.
    /// </summary>
    public void ChangeHL()
    {
        hlState++;

        if (hlState > 1)
        {
            hlState = 0;
        }

        scriptBtnHL.ChangeIcon(hlState, false);
        switch (hlState)
        {
            case 0:
                MainScript.car.GetComponent<ChangeTuning>().percentHLPower = 0;
                MainScript.car.GetComponent<ChangeTuning>().percentHLSpeed = 0;
                MainScript.car.GetComponent<ChangeTuning>().SetParams();
                break;
            case 1:
                float percentHLPower = 0;
                float percentHLSpeed = 0;
                switch (stageHL)
                {
                    case 0:
                        percentHLPower = 40;
                        // 60 - 120 evaluates to -60, so every stage uses the same speed percentage
                        // and only power varies.
                        percentHLSpeed = 60 - 120;

                        break;
                    case 1:
                        percentHLPower = 80;
                        percentHLSpeed = 60 - 120;
                        break;
                    case 2:
                        percentHLPower = 120;
                        percentHLSpeed = 60 - 120;
                        break;
                    case 3:
                        percentHLPower = 200;
                        percentHLSpeed = 60 - 120;
                        break;
                }

                MainScript.car.GetComponent<ChangeTuning>().percentHLPower = percentHLPower;
                MainScript.car.GetComponent<ChangeTuning>().percentHLSpeed = percentHLSpeed;
                MainScript.car.GetComponent<ChangeTuning>().SetParams();
                break;
        }
    }
}
