using UnityEngine;

/// <summary>
/// The camera never moves on its own; it eases toward the hidden helper object, which is dragged,
/// scrolled and held near the center.
/// </summary>
public class OrbitalCamera : MonoBehaviour
{
   [Header("_/Main Center Object [Point of View]")]
   [Tooltip("Debug will notice you, if the variable will be empty.")]

   public Transform _CenterObject;              // Main Center Object
   public bool FreeCamera_NoInput;
   private float ScrollFixer;

   private Vector3 Original_THIS_Position;

   private GameObject smooth;                   // Smooth Help GameObject

   [Header("_/Movement Control")]
    public KeyCode _EditorCamera_Controls_XY = KeyCode.Mouse2;

   [Header("_/Basic Speed Values and Scroll Settings")]
   public float _SpeedOfMovement_XY = 0.5f;
   public float _SpeedOfSmooth = 0.08f;
   public float _SpeedOfRotation_XYZW = 2.5f;
   public float _SpeedOfScroll = 20f;
   public float _Maximum_Scroll_Distance = 20f;

  void Start()                                                  //Задаем начальные позиции и объекты
   {

       GameObject center;                                       // Если, вдруг, центр не был определен в инспекторе, то
       if (_CenterObject == null)                               // программа создаст центральный объект автоматически
       {                                                        // и будет сопровождать об этом в Debug
            center = new GameObject("_CenterObject_FIX");
            center.transform.position = Vector3.zero;
            _CenterObject = center.transform;
            Debug.LogWarning("_EDITOR_Station Debug ERROR: Center object is empty. Name of variable: *_CenterObject*. The object will be automatically created.");
       }

       GameObject ClassObj = new GameObject("SmoothHelpGameObject");      // Smooth Help GameObject
       ClassObj.transform.position = transform.position;

       // The controller gives the helper a collider, so Move below stops it at scene geometry;
       // with zero height it acts as a sphere of radius 1.
       ClassObj.AddComponent<CharacterController>();             // Добавим Character Controller для передвижения
       ClassObj.GetComponent<CharacterController>().height = 0.0f;      // (CC используем потому что он обладает коллайдером)
       ClassObj.GetComponent<CharacterController>().radius = 1f;
       // Keeps the helper's collider out of raycasts.
       ClassObj.layer = 2;                                              // Слой 2 - Игнор рейкаст
       
       // This starting distance is the soft scroll limit checked in FixedUpdate.
       ScrollFixer = Vector3.Distance(transform.position, _CenterObject.transform.position);  // Фиксируем дистанцию центра и камеры

       smooth = GameObject.Find("SmoothHelpGameObject").gameObject;

   }


    void FixedUpdate()                                                          // Начинаем работать с камерой и перемещением
    {
        if (Input.GetKeyDown(KeyCode.Space))                                                    // Выстрел из камеры на пробел
        {
            GameObject nadoedPulya = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            nadoedPulya.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            nadoedPulya.transform.position = transform.position + transform.forward * 0.5f;
            nadoedPulya.AddComponent<Rigidbody>().AddForce(transform.forward * 1000); Destroy(nadoedPulya, 10f);
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0)                                              // Логика прокрутки
        {
            // The helper looks at the center, so moving backward along its forward moves away from
            // it; the offset is applied by Move below.
            Original_THIS_Position = -(smooth.transform.forward * _SpeedOfScroll);
            ScrollFixer = Vector3.Distance(smooth.transform.position, _CenterObject.transform.position);
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            Original_THIS_Position = (smooth.transform.forward * _SpeedOfScroll);
            ScrollFixer = Vector3.Distance(smooth.transform.position, _CenterObject.transform.position);
        }
        else if(Input.GetKey(_EditorCamera_Controls_XY) || FreeCamera_NoInput == true)      // Перетаскивание камеры вокруг центра
        {
            Original_THIS_Position = new Vector3(-Input.GetAxis("Mouse X") * _SpeedOfMovement_XY, (-Input.GetAxis("Mouse Y")) * _SpeedOfMovement_XY, 0);
            // The drag offset moves the helper at once and is also passed to Move below, scaled by
            // deltaTime.
            Original_THIS_Position = transform.TransformDirection(Original_THIS_Position); smooth.transform.position += Original_THIS_Position;
        }
        else
        {
            Original_THIS_Position = Vector3.zero;
        }


//        == Логика перемещения камеры ==          
        smooth.transform.LookAt(_CenterObject);                                                 // Направить smooth на центр
        // Each physics step closes 8% of the gap by default; 0 freezes the camera and 1 snaps it.
        transform.position = Vector3.Lerp(transform.position, smooth.transform.position, _SpeedOfSmooth);       // Так, скорость изменения позиции
        transform.rotation = Quaternion.Lerp(transform.rotation, smooth.transform.rotation, _SpeedOfSmooth);    // И такво ротации всегда будет смотреть в ЦентрОбджект
                                                                                                            // SmoothHelpGameObject - является контроллером, направляя его, можно менять перспективу
        if (_CenterObject != null)                                                              // Фиксируем максимальное расстояние прокрутки
        {
            float current_dist = Vector3.Distance(smooth.transform.position, _CenterObject.transform.position);
            if (current_dist > _Maximum_Scroll_Distance)
            {
                // Beyond the maximum, 10% of the gap is removed per step, so 25 units becomes
                // 22.5.
                smooth.transform.position = Vector3.Lerp(smooth.transform.position, _CenterObject.transform.position, 0.1f);
            }
        }

        // Dragging can push the helper past the last scroll distance; once more than 1 unit
        // beyond, it drifts back 2% per step, so 12 against 10 loses 0.24.
        if (Vector3.Distance(smooth.transform.position, _CenterObject.transform.position) > ScrollFixer + 1)    // Возвращаем камеру при выходе за пределы скролла
        {
            smooth.transform.position = Vector3.Lerp(smooth.transform.position, _CenterObject.transform.position, 0.02f);
        }
        smooth.transform.GetComponent<CharacterController>().Move(Original_THIS_Position * Time.deltaTime);  //Отталкиваемся от позиции с CharacterController
    }
}
