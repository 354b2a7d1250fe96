/*
 * Turns keyboard keys and one tracked finger on the screen into yaw (xRotation) and pitch
 * (yRotation) angles each frame, clamps them, and writes the combined rotation to tempTransform,
 * which then feeds separate horizontal and vertical objects. Update reads input only while isTouch
 * is set through TouchStart, but the stun offset decays every frame either way. Sensitivity comes
 * from PlayerPrefs through UpdateSensitivity, which Start calls and other code can call again.
 * Awake registers the component in KS_GameController's RefClass so other code can reach it.
 */
using UnityEngine;


public class CustomTouchPad : MonoBehaviour
{
    [Header("----Horizontal----")]
    public Transform xRotateObject;
    public float xRotation = 0.0f;
    /// <summary>
    /// rotationXtemp and yRotationTemp hold the angles stored at the end of the previous Update; a
    /// touch drag adds its delta to these rather than to the live angles.
    /// </summary>
    private float rotationXtemp = 0.0f;

    [Header("----Vertical----")]
    public Transform yRotateObject;
    public float yRotation = 0.0f;
    private float yRotationTemp = 0.0f;

    [Header("----Common----")]
    public Transform tempTransform;

    [Range(0, 10)]
    public float xSensitivity = 1f;
    [Range(-360, 0)]
    public float xMinimum = -360;
    [Range(0, 360)]
    public float xMaximum = 360;

    [Range(0, 10)]
    public float ySensitivity = 1f;
    [Range(-360, 0)]
    public float yMinimum = -60;
    [Range(0, 360)]
    public float yMaximum = 60;

    public int dir = 1;

    //----------Fixed Values--------
    private Vector2 controllerPositionTemp;
    /// <summary>
    /// controllerPositionTemp trails controllerPositionNext, and the gap between them is the drag
    /// delta for the frame. Both are stored with Y flipped (Screen.height - y), so a drag down the
    /// screen gives a positive Y delta.
    /// </summary>
    private Vector2 controllerPositionNext;
    int width = 0;
    /// <summary>
    /// Position in Input.touches of the finger that drives the rotation, or -1 when no finger does.
    /// </summary>
    private int index = -1;
    Quaternion originalRotation;
    /// <summary>
    /// Extra pitch added on top of yRotation; Stun sets it and Update decays it.
    /// </summary>
    float stunY;

    //---------Editor Only----------
    [HideInInspector]
    public float editorTestingSpeed = 3;
    /// <summary>
    /// Gates every input branch in Update; TouchStart sets it.
    /// </summary>
    public bool isTouch;

    public void TouchStart(bool isTrue)
    {
        isTouch = isTrue;
    }
    public void UpdateSensitivity()
    {
        // An unset key reads as Settings' default, 1.
        float sensitivity = PlayerPrefs.GetFloat("MouseSensitivity", 1);
        xSensitivity = sensitivity; ySensitivity = sensitivity;
    }

    void Awake()
    {
        // KS_GameController.Instance looks the controller up on first use, so a controller must
        // exist in the scene before this Awake runs.
        KS_GameController.Instance.RefClass.touchPad = this;
    }
    void Start()
    {
        UpdateSensitivity();
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
        // Base rotation that the yaw and pitch quaternions are multiplied onto each frame.
        originalRotation = transform.localRotation;

    }
    void Update()
    {
        // With no fingers down, no touch is tracked, so the next touch that begins takes over.
        if (Input.touchCount <= 0)
        {
            index = -1;
        }
        //Stunning Effect 
        ySensitivity = xSensitivity;
        // Each frame stunY loses a twentieth of its value: 20 becomes 19, then 18.05, easing
        // toward zero.
        stunY += (0 - (stunY)) / 20f;
        if (!isTouch)
        {
            return;
        }
        // The else-if chain applies at most one key per frame, and only while the angle is inside
        // its limit. Each step is sensitivity * deltaTime * editorTestingSpeed degrees:
        // sensitivity 1, speed 3 at 60 fps gives 0.05 degrees per frame.
        if (Input.GetKey(KeyCode.I) && yRotation < yMaximum)
        {
            yRotation += ySensitivity * Time.deltaTime * editorTestingSpeed;
        }
        else if (Input.GetKey(KeyCode.K) && yRotation > yMinimum)
        {
            yRotation -= ySensitivity * Time.deltaTime * editorTestingSpeed;
        }
        else if (Input.GetKey(KeyCode.J) && xRotation > xMinimum)
        {
            xRotation -= xSensitivity * Time.deltaTime * editorTestingSpeed;
        }
        else if (Input.GetKey(KeyCode.L) && xRotation < xMaximum)
        {
            xRotation += xSensitivity * Time.deltaTime * editorTestingSpeed;
        }

        if (isTouch)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];

                // Touches in a strip at the left edge are ignored. Screen.width / 2 is integer
                // division: with a width of 1200 this is 600 - 500 = 100, so touches with x below
                // 100 are skipped.
                if (touch.position.x < Screen.width / 2 - (Screen.width / 2.4f))
                {
                    continue;
                }

                // A new finger takes over. Setting both positions to the same point makes its
                // first delta zero, so the view does not jump.
                if (touch.phase == TouchPhase.Began)
                {
                    controllerPositionNext = new Vector2(touch.position.x, Screen.height - touch.position.y);
                    controllerPositionTemp = controllerPositionNext;
                    index = i;

                }
                else if (index == i)
                {
                    controllerPositionNext = new Vector2(touch.position.x, Screen.height - touch.position.y);
                    // The rotation is the stored angle plus the delta scaled by sensitivity and
                    // deltaTime: a 30 px delta at sensitivity 1 and deltaTime 0.02 adds 0.6
                    // degrees. dir flips the vertical sign.
                    Vector2 controllerDiff = controllerPositionNext - controllerPositionTemp;

                    xRotation = rotationXtemp + (controllerDiff.x * xSensitivity * Time.deltaTime);
                    yRotation = yRotationTemp + (dir * controllerDiff.y * ySensitivity * Time.deltaTime);

                    // Temp moves 30% of the way toward Next each frame, so a finger that stops
                    // yields shrinking deltas: a 100 px gap becomes 70, then 49, and the rotation
                    // eases out.
                    controllerPositionTemp = Vector2.Lerp(controllerPositionTemp, controllerPositionNext, 0.3f);
                    // When the tracked finger lifts, control passes to a remaining finger (touch 1
                    // when two remain and index is 0, touch 0 when one remains) with both
                    // positions reset. The return skips clamping and applying the rotation for
                    // this frame.
                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (Input.touchCount == 2 && index == 0)
                        {
                            controllerPositionNext = new Vector2(Input.touches[1].position.x, Screen.height - Input.touches[1].position.y);
                            controllerPositionTemp = controllerPositionNext;
                            index = 0;
                            return;
                        }
                        if (Input.touchCount == 1)
                        {
                            controllerPositionNext = new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y);
                            controllerPositionTemp = controllerPositionNext;
                            index = 0;
                            return;
                        }

                    }
                    // Stops the loop after the tracked finger, so touches later in the array are
                    // not looked at this frame.
                    break;
                }
            }
            //Added to handle when on ground and player lefts one finger from pan, this bug stops rotation to directly change to new position
            if (Input.touchCount == 1 && index != 0)
            {
                // Both positions are set to the same point, so the delta on the next frame starts
                // at zero.
                controllerPositionNext = new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y);
                controllerPositionTemp = controllerPositionNext;
                index = 0;
            }
        }
        // Reaching a full turn either way resets both the live and the stored yaw to 0, so later
        // drags continue from 0.
        if (xRotation >= 360)
        {
            xRotation = 0;
            rotationXtemp = 0;
        }
        if (xRotation <= -360)
        {
            xRotation = 0;
            rotationXtemp = 0;
        }

        // Clamping runs after all input, so key and touch changes are both held within the min/max
        // limits.
        xRotation = ClampAngle(xRotation, xMinimum, xMaximum);
        yRotation = ClampAngle(yRotation, yMinimum, yMaximum);
        // In originalRotation * xQuaternion * yQuaternion the pitch is applied in the already
        // yawed frame, so the view tilts about its own left axis.
        Quaternion xQuaternion = Quaternion.AngleAxis(xRotation, Vector3.up);
        Quaternion yQuaternion = Quaternion.AngleAxis(yRotation + stunY, Vector3.left);

        // On a frame where tempTransform is null, it becomes this object's transform and nothing
        // is rotated; rotation applies from the next frame.
        if (tempTransform != null)
        {
            tempTransform.localRotation = originalRotation * xQuaternion * yQuaternion;
            //Horizontal Rotation
            if (xRotateObject != null)
            {
                // xRotateObject takes only the yaw of tempTransform and yRotateObject only the
                // pitch, so one can turn a body while the other tilts a child.
                xRotateObject.localEulerAngles = new Vector3(0, tempTransform.localEulerAngles.y, 0);
            }
            if (yRotateObject != null)
            {
                yRotateObject.localEulerAngles = new Vector3(tempTransform.localEulerAngles.x, 0, 0);
            }

        }
        else
        {
            tempTransform = transform;
        }

        // Stored as the base that the next frame's drag delta is added to.
        rotationXtemp = xRotation;
        yRotationTemp = yRotation;

    }

    /// <summary>
    /// Sets the pitch offset that Update adds to the view and then decays.
    /// </summary>
    void Stun(float val)
    {
        stunY = val;
    }

    static float ClampAngle(float angle, float min, float max)
    {
        // Wraps at most once before clamping: 370 becomes 10 and -400 becomes -40, after which
        // Mathf.Clamp applies the limits.
        if (angle < -360) angle += 360;
        if (angle > 360) angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
