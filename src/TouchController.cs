/*
 * Each frame, builds one frame of input for InputManager: a fixed number of touch slots followed
 * by TouchComplete, then a gravity vector. In the editor the left mouse button stands in for a
 * single touch; on device every active touch is reported, and unused slots up to MaxTouchPoints
 * are padded so each frame records the same count.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Input.ResetInputAxes();
    }
	
    // Update is called once per frame
    void Update()
    {
        InputManager inputManager = InputManager.Instance;

        int touchCount = 0;
        if (Application.isEditor)
        {
            bool isPressed = Input.GetMouseButton(0);
            bool isDown = Input.GetMouseButtonDown(0);
            bool isUp = Input.GetMouseButtonUp(0);
            inputManager.RecordTouch(Input.mousePosition, KeyEventFromBools(isPressed, isDown, isUp));
            touchCount = 1;
        }
        else
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                bool isPressed = touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
                bool isDown = touch.phase == TouchPhase.Began;
                bool isUp = touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended;
                inputManager.RecordTouch(touch.position, KeyEventFromBools(isPressed, isDown, isUp));
            }
            touchCount = Input.touchCount;
        }

        // Padding slots carry a zero position and a None event, so with 2 touches and
        // MaxTouchPoints of 5, slots 2 to 4 are filled here.
        if (touchCount < inputManager.MaxTouchPoints)
        {
            for (int i = touchCount; i < inputManager.MaxTouchPoints; ++i)
            {
                inputManager.RecordTouch(Vector3.zero, InputManager.KeyEventType.None);
            }
        }
        inputManager.TouchComplete();

        Vector3 accel = Input.acceleration;
        // Axes are remapped for landscape: recorded x is the device's negated y, recorded y is its
        // z, and recorded z is its x.
        Vector3 recordedAccel = accel; recordedAccel.y = accel.z; recordedAccel.z = accel.x; recordedAccel.x = -accel.y; // rotate phone to landscape
        // Only the direction is kept; normalizing and scaling by 9.81 gives a fixed gravity
        // magnitude, and a zero reading stays zero.
        recordedAccel = recordedAccel.normalized * 9.81f;
        inputManager.SetGravity(recordedAccel);
    }

    InputManager.KeyEventType KeyEventFromBools(bool pressed, bool down, bool up)
    {
        InputManager.KeyEventType eventType = InputManager.KeyEventType.None;
        // Release wins over press, so a mouse click pressed and released in the same frame reports
        // Released.
        if (up)
            eventType = InputManager.KeyEventType.Released;
        else if (pressed)
        {
            // Triggered marks only the first frame of a press; later held frames report Pressed.
            if (down)
                eventType = InputManager.KeyEventType.Triggered;
            else
                eventType = InputManager.KeyEventType.Pressed;
        }
        return eventType;
    }
}
