using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Touch = UnityEngine.Touch;

public class TouchController : MonoBehaviour
{
    public Camera current_camera;
    public static TouchController current;

    /// Text to print the logs.
    Text DebugText;

    /// The on began.
    private string ON_BEGAN = "xOnTouchBegan";
    /// The on tap.
    private string ON_TAP = "xOnTap";
    /// The on ended.
    private string ON_ENDED = "xOnTouchEnded";
    /// The on moved.
    private string ON_MOVED = "xOnTouchMoved";
    /// The on stay.
    private string ON_STAY = "xOnTouchStay";
    /// The on cancel.
    private string ON_CANCEL = "xOnTouchCancelled";

    /// The on over.
    private string ON_OVER = "xOnTouchOver";
    /// The on out.
    private string ON_OUT = "xOnTouchOut";
    /// The on leave.
    private string ON_LEAVE = "xOnTouchLeave";

    /// The on drag in.
    private string ON_DRAG_IN = "xOnTouchDragIn";
    /// The on drag over.
    private string ON_DRAG_OVER = "xOnTouchDragOver";

    /// The on touch event.
    private string ON_ANY_EVENT = "xOnTouchAnyEvent";

    public bool mouseDebug = true;

    public bool anable3D = true;
    public bool anable2D = true;

	private Dictionary<int, Touch> last_touches = new Dictionary<int, Touch> ();

	/// <summary>
	/// Object hit when each finger began, indexed by finger id. Finger ids must stay below 100 or
	/// indexing throws.
	/// </summary>
	private GameObject[] started = new GameObject[100];

    /// <summary>
    /// Object currently under each finger, used to send out and over when it changes.
    /// </summary>
    private GameObject[] overed= new GameObject[100];

    /// The 2d listeners.
    private List<GameObject>[] listeners2d = new List<GameObject>[100];
    /// The 3d listeners.
    private List<GameObject>[] listeners3d = new List<GameObject>[100];

    /// <summary>
    /// Handles the log callback.
    /// </summary>
    /// <param name='log'>
    /// Log.
    /// </param>
    /// <param name='stack'>
    /// Stack.
    /// </param>
    /// <param name='type'>
    /// Type.
    /// </param>
    public void LogCallback(string log, string stack, LogType type){

        // Only errors and exceptions are appended to the on-screen text.
        if (type == LogType.Error || type == LogType.Exception) {
           
            if(DebugText != null)
                DebugText.text = DebugText.text + log + "\n";           
        }            
    }

    void Start(){
        // Uses whichever Text component is found first in the scene.
        DebugText = GameObject.FindObjectOfType<Text>();

        // Removing first keeps a single subscription even if Start runs again.
        Application.logMessageReceived -= LogCallback; // avoid double accounting
        Application.logMessageReceived += LogCallback;

        //2d
        int count_listen = listeners2d.Length;
        for(int i = 0; i < count_listen; i++){
            listeners2d[i] = new List<GameObject>();
        }

        //3d
        for(int i = 0; i < count_listen; i++){
            listeners3d[i] = new List<GameObject>();
        }

        // Set only after the listener lists exist, so add or remove calls through current find
        // them ready.
        current = this;
    }

    void OnDestroy(){

        Application.logMessageReceived -= LogCallback;
        current = null;
    }

    void Update(){
      
		touchTest();

	}		

    void touchTest()
    {

        // init
        if(current_camera == null)
        {
            // Until a camera is set, each frame just takes Camera.main and skips processing.
            current_camera = Camera.main;
            return;
        }

        // Copy of last frame's fingers. Every finger seen this frame is removed from it, so what
        // remains are fingers that have lifted and need a final leave event.
        Dictionary<int, Touch> touches_finished = new Dictionary<int, Touch>(last_touches);
        last_touches.Clear();

		int count = Input.touchCount;

		for(int i = 0; i < count; i++) {

			Touch touch = Input.GetTouch(i);
            int currentFingerId = touch.fingerId;            

            if (touches_finished.ContainsKey(currentFingerId))
            {
                touches_finished.Remove(currentFingerId);
            }

            last_touches.Add(currentFingerId, touch);

            bool missed2d = true;

            if (anable2D)
            {
                // Check if finger is over a 2d GameObject
                missed2d = !touch2d(touch.phase, touch, i, currentFingerId, touch.position);
            }

            if (anable3D && missed2d)
            {
                // Check if finger is over a 3d GameObject
                touch3d(touch.phase, touch, i, currentFingerId, touch.position);
            }

		}

        // use mouse for debug
        if( count == 0 && mouseDebug){

            // Canceled marks that no mouse button is active. No simulated touch is sent then, so a
            // bare mouse never triggers hover events.
            TouchPhase simulate_phase = TouchPhase.Canceled;

            if (Input.GetMouseButtonDown(0))
            {
                simulate_phase = TouchPhase.Began;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                simulate_phase = TouchPhase.Ended;
            }
            else if (Input.GetMouseButton(0))
            {
                simulate_phase = TouchPhase.Moved;
            }

            if (simulate_phase != TouchPhase.Canceled)
            {
                Touch touch = new Touch();
                // The mouse always plays finger 0. It only runs when there are no real touches, so
                // the Add below never meets a duplicate key.
                int currentFingerId = 0;

                if (touches_finished.ContainsKey(currentFingerId))
                {
                    touches_finished.Remove(currentFingerId);
                }

                last_touches.Add(currentFingerId, touch);

                bool missed2d = true;

                if (anable2D)
                {
                    // Check if finger is over a 2d GameObject
                    missed2d = !touch2d(simulate_phase, touch, 0, currentFingerId, Input.mousePosition);
                }

                if (anable3D && missed2d)
                {
                    // Check if finger is over a 3d GameObject
                    touch3d(simulate_phase, touch, 0, currentFingerId, Input.mousePosition);
                }

            }
        }     

        //touches finished detect
        foreach (KeyValuePair<int, Touch> pair in touches_finished){

            int finger_trash_id = pair.Key;

            // The object the vanished finger began on. It is still set when the release landed on
            // nothing, because the Ended branch in touchEvent never ran.
            GameObject target = started[finger_trash_id];

            // An empty TouchData with no target or position, so receivers should check is_empty.
            TouchData touch_data = new TouchData(finger_trash_id);

            if(target != null)
            {                
                target.SendMessage(ON_LEAVE, touch_data, SendMessageOptions.DontRequireReceiver);
                started[finger_trash_id] = null;
                overed[finger_trash_id] = null;
            }         

            if (anable2D)
            {
                touch_data.is_2d = true;
                dispatchToListener(listeners2d, finger_trash_id, touch_data);
            }
            if (anable3D)
            {
                dispatchToListener(listeners3d, finger_trash_id, new TouchData(finger_trash_id));
            }
            
      
        }
    }



    /**
     * Register new 2D listener of touch
     */
    public void add2DListener(GameObject _listener, int _touchId)
    {

        List < GameObject > _listeners = listeners2d[_touchId];

        _listeners.Add(_listener);
    }

    public void remove2DListener(GameObject _listener, int _touchId)
    {
       
        List<GameObject> _listeners = listeners2d[_touchId];

        _listeners.Remove(_listener);
    }


    /**
      * Register new 3D listener of touch
      */
    public void add3DListener(GameObject _listener, int _touchId)
    {
        List<GameObject> _listeners = listeners3d[_touchId];

        _listeners.Add(_listener);
    }

    public void remove3DListener(GameObject _listener, int _touchId)
    {
        
        List<GameObject> _listeners = listeners3d[_touchId];

        _listeners.Remove(_listener);
    }

    /// <summary>
    /// Listeners for a finger get ON_ANY_EVENT for every event of that finger, hit or miss.
    /// _touchId must be below 100.
    /// </summary>
    public void dispatchToListener(List<GameObject>[] _listeners, int _touchId, TouchData _touch_data)
    {

        List<GameObject> _list = new List<GameObject>(_listeners[_touchId]);

        int count = _list.Count;

        for (int i = 0; i < count; i++)
        {
            _list[i].SendMessage(ON_ANY_EVENT, _touch_data, SendMessageOptions.DontRequireReceiver); 
        }  
    }


    bool touch3d(TouchPhase _phase, Touch _touch, int _index, int _fingerId, Vector2 _position)
    {
        RaycastHit hit;
        
        // Only a screen point has been created
        Ray ray = current_camera.ScreenPointToRay(_position);


        // Check if the ray casted from the screen point intersected any objects
        if (Physics.Raycast(ray, out hit))
        {   
            // Raycast reports the nearest collider along the ray.
            GameObject gameObject = hit.transform.gameObject;

            TouchData touch_data = new TouchData(gameObject, _phase, _touch, _position, _fingerId, ray, hit);

            touchEvent(_phase, _fingerId, _position, gameObject, touch_data);

            dispatchToListener(listeners3d, _fingerId, touch_data);



            // True tells touchTest that something was hit.
            return true;

        }else{

            // over none
            GameObject last_one = overed[_fingerId];

            // On a miss, hit is left at its default value.
            TouchData touch_data = new TouchData(null, _phase, _touch, _position, _fingerId, ray, hit);

            if(last_one != null){
                last_one.SendMessage(ON_OUT, touch_data, SendMessageOptions.DontRequireReceiver);
                overed[_fingerId] = null;
            }

            dispatchToListener(listeners3d, _fingerId, touch_data);

        }


        return false;

    }


    bool touch2d(TouchPhase _phase, Touch _touch, int _index, int _fingerId, Vector2 _position)
    {

        //Get world cords of screen cords
        var ws_position = current_camera.ScreenToWorldPoint(_position);

        //cast to 2d (xy goes to xy)
        Vector2 v2_ws_position = new Vector2(ws_position.x, ws_position.y) ;

        //Query what is at position
        Collider2D touched = Physics2D.OverlapPoint(v2_ws_position); // returns any collisiones

        // A Collider2D converts to false when null. With several overlapping colliders only one is
        // returned.
        if (touched)
        {
            GameObject gameObject = touched.gameObject;

            TouchData touch_data = new TouchData(gameObject, _phase, _touch, _position, _fingerId, v2_ws_position);

            touchEvent(_phase, _fingerId, _position, gameObject, touch_data);

            dispatchToListener(listeners2d, _fingerId, touch_data);

            return true;

        }
        else
        {

            // over none
            GameObject last_one = overed[_fingerId];

            TouchData touch_data = new TouchData(null, _phase, _touch, _position, _fingerId, v2_ws_position);

            // A 3D object is left to touch3d, which sends its out when the ray misses it too.
            if (last_one != null && (!anable3D || last_one.GetComponent<Collider2D>() != null))
            {
                last_one.SendMessage(ON_OUT, touch_data, SendMessageOptions.DontRequireReceiver);
                overed[_fingerId] = null;
            }

            dispatchToListener(listeners2d, _fingerId, touch_data);

        }  

        return false;
    }

    //Program specific methods
    void touchEvent(TouchPhase _phase, int _fingerId, Vector2 _position, GameObject _gameObject, TouchData _touch_data)
    {        
        switch (_phase)
        {
            case TouchPhase.Began:

                //---------------TouchStart Event----------------- 

                started[_fingerId] = _gameObject;
                overed[_fingerId] = _gameObject;

                _gameObject.SendMessage(ON_BEGAN, _touch_data, SendMessageOptions.DontRequireReceiver);
                break;

            case TouchPhase.Ended:

                //---------------TouchEnd Event----------------- 

                GameObject started_gameObject = started[_fingerId];

                // Release on the same object the finger began on counts as a tap, followed by
                // ended and leave.
                if (started_gameObject == _gameObject)
                {
                    // It's a Tap
                    _gameObject.SendMessage(ON_TAP, _touch_data, SendMessageOptions.DontRequireReceiver);
                    _gameObject.SendMessage(ON_ENDED, _touch_data, SendMessageOptions.DontRequireReceiver);
                    _gameObject.SendMessage(ON_LEAVE, _touch_data, SendMessageOptions.DontRequireReceiver);

                }
                else if(started_gameObject != null)
                {        
                    // is a dragIn
                    _gameObject.SendMessage(ON_DRAG_IN, _touch_data.cloneWithTransObject(started_gameObject), SendMessageOptions.DontRequireReceiver);
                    started_gameObject.SendMessage(ON_DRAG_OVER, _touch_data.cloneWithTransObject(_gameObject, started_gameObject), SendMessageOptions.DontRequireReceiver);
                    started_gameObject.SendMessage(ON_LEAVE, _touch_data, SendMessageOptions.DontRequireReceiver);
                    _gameObject.SendMessage(ON_ENDED, _touch_data, SendMessageOptions.DontRequireReceiver);
                }            
                else
                {
                    // other Ended
                    _gameObject.SendMessage(ON_ENDED, _touch_data, SendMessageOptions.DontRequireReceiver);
                }

                // Clearing both slots here means next frame's finished loop sends no second leave.
                // It still notifies the listeners.
                started[_fingerId] = null;
                overed[_fingerId] = null;

            break;
            case TouchPhase.Moved:

                //---------------TouchMove Event-----------------             

                if (overed[_fingerId] != _gameObject)
                {
                    // it's a over
                    if (overed[_fingerId] != null)
                    {
                        overed[_fingerId].SendMessage(ON_OUT, _touch_data, SendMessageOptions.DontRequireReceiver);
                    }
                    _gameObject.SendMessage(ON_OVER, _touch_data, SendMessageOptions.DontRequireReceiver);

                }

                overed[_fingerId] = _gameObject;

                _gameObject.SendMessage(ON_MOVED, _touch_data, SendMessageOptions.DontRequireReceiver);

                break;

            case TouchPhase.Stationary:

                //---------------TouchStationary Event-----------------          
                _gameObject.SendMessage(ON_STAY, _touch_data, SendMessageOptions.DontRequireReceiver);
                break;

            case TouchPhase.Canceled:

                //---------------TouchCanceled Event-----------------          
                _gameObject.SendMessage(ON_CANCEL, _touch_data, SendMessageOptions.DontRequireReceiver);
                break;
                
        }

    }
}


public class TouchData: ICloneable
{
    /// The target.
    public GameObject target;

    // trans_object GameObject The movement from the target only in dragIn and dragOver events  
    public GameObject trans_object;

    // The phase.
    public TouchPhase phase;
    /// The touch.
    public Touch touch;
    /// The screen point.
    public Vector2 screen_point;
    // The touch identifier.
    public int touchId;

    public bool is_2d;
    // is a empty TouchData (for fast "leave n end" events)
    public bool is_empty;

    /// The ray.
    public Ray ray;
    // The raycast data
    public RaycastHit hit;

    /// The world point.
    public Vector2 world_point;

    /// <summary>
    /// For 3D GameObjects
    /// </summary>
    /// <param name="_screen_point">The screen point.</param>
    public TouchData(GameObject _target, TouchPhase _phase, Touch _touch, Vector2 _screen_point, int _touchId, Ray _ray, RaycastHit _hit)
    {
        target = _target;
        phase = _phase;
        touch = _touch;
        screen_point = _screen_point;
        touchId = _touchId;
        ray = _ray;
        hit = _hit;
    }

    /// <summary>
    /// For 2D GameObjects
    /// </summary>
    /// <param name="_target">Target.</param>
    /// <param name="_touch">Touch.</param>
    /// <param name="_screen_point">Screen point.</param>
    /// <param name="_world_point">World point.</param>
    public TouchData(GameObject _target, TouchPhase _phase, Touch _touch, Vector2 _screen_point, int _touchId, Vector2 _world_point)
    {
        target = _target;
        phase = _phase;
        touch = _touch;
        screen_point = _screen_point;
        touchId = _touchId;
        world_point = _world_point;
        is_2d = true;
    }

    /// <summary>
    /// For empty movement touchEnd events
    /// </summary>
    public TouchData(int _touchId)
    {
        touchId = _touchId;
        is_empty = true;
    }
        

    /// <summary>
    /// Shallow copy. Touch, Ray and RaycastHit are structs and get copied, while the GameObject
    /// references are shared.
    /// </summary>
    public TouchData cloneWithTransObject(GameObject _trans_object)
    {             
        TouchData _other = this.Clone() as TouchData;        
        _other.trans_object = _trans_object;

        return _other;
    }

    /// <summary>
    /// The first argument becomes trans_object and the second becomes target.
    /// </summary>
    public TouchData cloneWithTransObject(GameObject _trans_object, GameObject _target)
    {
        TouchData _other = this.Clone() as TouchData;
        _other.target = _target;
        _other.trans_object = _trans_object;      

        return _other;
    }

    public object Clone()
    {
        return MemberwiseClone();
    }
}
