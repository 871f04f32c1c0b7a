/*
 * Turns single-finger touch movement into swipe and tap gestures and keeps them in a short-lived
 * shared list that other code reads through the static accessors. Update runs each frame: it drops
 * expired entries, resets per-touch state when no finger is down, then follows touch 0 from Began
 * through Moved to Ended. A swipe is recorded once per touch, on the first frame the finger is at
 * least threshold_inch from where it started, and a tap is recorded on release if no swipe was
 * recognized. Start sets the dpi that turns pixels into inches.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Distance in inches a finger must travel before it counts as a swipe; at the fallback 240 dpi
    /// this is 12 pixels.
    /// </summary>
    const float threshold_inch = 0.05f;

    static float deltaDistanceInch;
    static Vector2 toucheDeltaDistance = Vector2.zero;
    /// <summary>
    /// Latches after the first swipe of a touch so a long drag yields one swipe rather than one per
    /// frame; it is cleared only when all fingers lift.
    /// </summary>
    static bool swipped = false;
    static bool fingerDown = false;
    static bool moved = false;
    static INPUT input = INPUT.NONE;

    public enum INPUT { SWIPE_UP, SWIPE_DOWN, SWIPE_LEFT, SWIPE_RIGHT, TAP, TAP_SHIRT, NONE };
    static List<MyInput> list = new List<MyInput>();
    /// <summary>
    /// Seconds of level time that a gesture recorded by Update stays in the list before it expires.
    /// </summary>
    static float dequeueTime = 0.2f;
    Vector2 init_pos;
    public static float dpi;
    /// <summary>
    /// Set when a UI button reports a press; gestures are ignored from then until every finger is
    /// lifted.
    /// </summary>
    bool pressedButtonDown;

    public class MyInput
    {
        
        public INPUT input;
        public float nextTimeDequeue;
    }

    void Start ()
    {
        mobileIntegration.DisplayMetricsAndroid();
        dpi = mobileIntegration.DensityDPI;
        Debug.Log("dpi = " + dpi);

        // A non-positive density falls back to 240, then the clamp keeps the value in 120..2000,
        // so a reported 3000 becomes 2000.
        if(dpi <= 0)
        {
            dpi = 240;
        }

        dpi = Mathf.Clamp(dpi, 120, 2000);

        UIButton.eventButtonPressed += ButtonPressed;
	}

    void OnDestroy()
    {
        // Matches the subscription in Start so the static event no longer calls into a destroyed
        // component.
        UIButton.eventButtonPressed -= ButtonPressed;
    }

    void ButtonPressed(bool isPressed)
    {
        if(isPressed)
        {
            pressedButtonDown = true;
        }
    }
	
	void Update ()
    {
        // Entries whose expiry time has passed are removed, so a gesture that is not consumed
        // within its window is lost.
        for(int i = 0; i < list.Count; i++)
        {
            if(Time.timeSinceLevelLoad >= list[i].nextTimeDequeue)
            {                
                list.RemoveAt(i);
            }
        }

        // This is the only place swipped and pressedButtonDown are cleared, so a new swipe or
        // gesture is possible only after every finger has lifted.
        if(Input.touchCount == 0)
        {
            toucheDeltaDistance = Vector2.zero;
            deltaDistanceInch = 0;
            swipped = false;
            moved = false;
            input = INPUT.NONE;
            pressedButtonDown = false;
            return;
        }

        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && !pressedButtonDown)
        {
            fingerDown = true;
            moved = false;
            init_pos = Input.GetTouch(0).position;
        }

        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved && !pressedButtonDown)
        {
            moved = true;
            toucheDeltaDistance = Input.GetTouch(0).position - init_pos;
            // Pixel distance from the start point divided by dpi gives inches; for example, a
            // 30-pixel drag at 240 dpi is 0.125 inch, past the threshold.
            deltaDistanceInch = toucheDeltaDistance.magnitude / dpi;

            if (deltaDistanceInch >= threshold_inch && !swipped)
            {
                fingerDown = false;
                Vector2 toucheDir = toucheDeltaDistance.normalized;

                // The dominant axis decides the direction: a drag of (30, -10) normalizes to about
                // (0.95, -0.32), and since x exceeds |y| it is SWIPE_RIGHT. A drag exactly on a
                // diagonal matches none of the four branches and records nothing.
                if (toucheDir.x > 0f && toucheDir.x > Mathf.Abs(toucheDir.y))
                {
                    swipped = true;
                    input = INPUT.SWIPE_RIGHT;

                    addToList();
                }
                else if (toucheDir.x < 0f && Mathf.Abs(toucheDir.x) > Mathf.Abs(toucheDir.y))
                {
                    swipped = true;
                    input = INPUT.SWIPE_LEFT;

                    addToList();
                }
                else if (toucheDir.y > 0f && toucheDir.y > Mathf.Abs(toucheDir.x))
                {
                    swipped = true;
                    input = INPUT.SWIPE_UP;

                    addToList();
                }
                else if (toucheDir.y < 0f && Mathf.Abs(toucheDir.y) > Mathf.Abs(toucheDir.x))
                {
                    swipped = true;
                    input = INPUT.SWIPE_DOWN;

                    addToList();
                }
            }
        }

        if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended && !pressedButtonDown)
        {
            // A tap needs fingerDown to still be true, meaning no swipe cleared it, and a total
            // movement under the threshold.
            if(fingerDown && deltaDistanceInch < threshold_inch)
            {
                input = INPUT.TAP;
                addToList();
            }
            else
            {
                fingerDown = false;
            }
        }
	}

    /// <summary>
    /// Queues the current value of input with the default dequeueTime lifetime.
    /// </summary>
    static void addToList()
    {
        MyInput l = new MyInput();
        l.input = input;
        l.nextTimeDequeue = Time.timeSinceLevelLoad + dequeueTime;
        list.Add(l);
    }

    public static void AddToList(INPUT action, float durationInQueue = 0.2f)
    {
        MyInput l = new MyInput();
        l.input = action;
        l.nextTimeDequeue = Time.timeSinceLevelLoad + durationInQueue;
        list.Add(l);
    }

    public static void remove(MyInput value)
    {
        if(list.Count == 0)
        {
            return;
        }

        list.Remove(value);
    }

    /// <summary>
    /// Peeks at the oldest entry without removing it; remove takes the returned object once it has
    /// been handled.
    /// </summary>
    public static MyInput getMyInput()
    {
        if(list.Count == 0)
        {
            return null;
        }

        return list[0];
    }

    /// <summary>
    /// Pops the oldest queued action, or returns NONE when the list is empty.
    /// </summary>
    public static INPUT getInputNoList()
    {
        if (list.Count == 0)
        {
            return INPUT.NONE;
        }

        INPUT i = list[0].input;
        remove(list[0]);
        return i;
    }

    /// <summary>
    /// Returns the last gesture of the current touch rather than a queued one; it reads NONE once
    /// all fingers lift.
    /// </summary>
    public static INPUT getInput()
    {
        return input;
    }
}
