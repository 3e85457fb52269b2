/*
 * Keeps input state in a lazily created singleton. Key events set per-key states, touches are
 * recorded into a fixed buffer of 10 slots, and a gravity vector is stored. Readers poll the
 * getters. Whoever feeds touches calls RecordTouch for each one, then TouchComplete, which
 * publishes that batch's count. ScheduleReset defers a full Reset until the next TouchComplete.
 */
using UnityEngine;

public class InputManager
{
    /// <summary>
    /// Triggered counts as pressed but can be consumed once with EatTriggered, while Pressed stays
    /// a held state.
    /// </summary>
    public enum KeyEventType
    {
        Triggered = 0,
        Pressed,
        Released,
        None,
    }

    private const int   maxTouchPoints = 10;

    public enum KeyType
    {
        Button1 = 0,
        Button2,
        Left,
        Right,
        Up,
        Down,
        Pause,
        Back,
        Menu1,
        Menu2,
        Menu3,
        Menu4,
        Menu5,
    }

    public static readonly int  KeyTypeCount = System.Enum.GetValues(typeof(KeyType)).Length;

    public int       MaxTouchPoints
    {
        get { return maxTouchPoints; }
    }

    /// <summary>
    /// Holds one recorded touch; its type stays None until a touch writes to the slot.
    /// </summary>
    private class TouchRecord
    {
        public Vector3      position;
        public KeyEventType type;

        public TouchRecord()
        {
            type = KeyEventType.None;
        }
    }

    /// <summary>
    /// Indexed by (int)KeyType, which needs the KeyType values to run from 0 upward.
    /// </summary>
    private KeyEventType[]  keyStatus = new KeyEventType[KeyTypeCount];
    /// <summary>
    /// The slots are created once in the constructor and reused for every batch.
    /// </summary>
    private TouchRecord[]   touchPoints = new TouchRecord[maxTouchPoints];
    /// <summary>
    /// touchPointCount counts the batch being recorded. lastTouchPointCount is the count of the
    /// last completed batch, which readers see.
    /// </summary>
    private int             touchPointCount;
    private int             lastTouchPointCount;

    private bool            timeToReset;
    private Vector3         gravity;

    private static volatile InputManager _instance;
    private static object  _lock = new object();
    
    /// <summary>
    /// Double-checked locking: the volatile field lets callers skip the lock once the instance
    /// exists.
    /// </summary>
    public static InputManager Instance
    {
        get 
        {
           if (_instance == null) 
           {
              lock(_lock) 
              {
                 if (_instance == null)
                     _instance = new InputManager();
              }
           }
   
           return _instance;
        }
    }

    private InputManager()
    {
        for (int i = 0; i < maxTouchPoints; i++)
        {
            touchPoints[i] = new TouchRecord();
        }
        
        Reset();
    }

    public KeyEventType GetKeyStatus(KeyType action)
    {
        return keyStatus[(int)action];
    }

    public bool GetTriggered(KeyType action)
    {
        return keyStatus[(int)action] == KeyEventType.Triggered;
    }

    public bool GetPressed(KeyType action)
    {
        return keyStatus[(int)action] == KeyEventType.Triggered ||
               keyStatus[(int)action] == KeyEventType.Pressed;
    }

    /// <summary>
    /// Turns a Triggered key into Pressed, so later readers no longer see it as new while it still
    /// counts as held.
    /// </summary>
    public void EatTriggered(KeyType action)
    {
        if (GetTriggered(action))
        {
            KeyEvent(action, KeyEventType.Pressed);
        }
    }

    public bool AnyKeyPressed()
    {
        bool keyPressed = false;
        for (int i=0; i<keyStatus.Length; i++)
        {
            if (keyStatus[i] == KeyEventType.Triggered ||
                keyStatus[i] == KeyEventType.Pressed)
            {
                keyPressed = true;
                break;
            }
        }

        return keyPressed;
    }
    
    /////////////Touch functions
    public void RecordTouch(Vector2 position, KeyEventType type)
    {
        // Touches past the tenth in one batch are dropped.
        if (touchPointCount < maxTouchPoints)
        {
            touchPoints[touchPointCount].position = position;
            touchPoints[touchPointCount].type = type;
            touchPointCount++;
        }
    }
    
    public int GetTouchPointCount()
    {
        // Returns the previous batch's count. If RecordTouch has run since, the low slots already
        // hold the new batch's touches.
        return lastTouchPointCount;
    }
    
    public Vector2 GetTouchPoint(int pointerIndex)
    {
        // An index of 10 or more throws IndexOutOfRangeException.
        return touchPoints[pointerIndex].position;
    }
    
    public bool GetTouchPressed(int pointerIndex)
    {
        return touchPoints[pointerIndex].type == KeyEventType.Pressed;
    }

    public bool GetTouchTriggered(int pointerIndex)
    {
        return touchPoints[pointerIndex].type == KeyEventType.Triggered;
    }

    public bool GetTouchReleased(int pointerIndex)
    {
        return touchPoints[pointerIndex].type == KeyEventType.Released;
    }

    public void EatTouchTriggered(int pointerIndex)
    {
        if (GetTouchTriggered(pointerIndex))
        {
            touchPoints[pointerIndex].type = KeyEventType.Pressed;
        }
    }
    
    public bool TouchComplete()
    {
        bool allClear = false;
        // A scheduled reset clears everything. Otherwise the batch count becomes visible and
        // recording restarts at slot 0.
        if (timeToReset)
        {
            Reset();
            timeToReset = false;
        }
        else
        {
            lastTouchPointCount = touchPointCount;
            touchPointCount = 0;
        }
        
        return allClear;
    }

    public void KeyEvent(KeyType key, KeyEventType type)
    {
        // None is ignored, so it cannot clear a key; Reset does that.
        if (type != KeyEventType.None)
        {
            keyStatus[(int)key] = type;
        }
    }

    public void SetGravity(Vector3 gravity)
    {
        this.gravity = gravity;
        
    }

    public Vector3 GetGravity()
    {
        return gravity;
    }

    public void ScheduleReset()
    {
        timeToReset = true;
    }

    public void Reset()
    {
        // Clears every key and both touch counts and points gravity down; the touch slot contents
        // are left as they are.
        for (int i=0; i<KeyTypeCount; i++)
        {
            keyStatus[i] = KeyEventType.None;
        }
        touchPointCount = 0;
        lastTouchPointCount = 0;

        // Default orientation of gravity is downward.
        gravity = -Vector3.up;
    }
}
