using UnityEngine;

/// <summary>
/// Detects a horizontal swipe of the mouse: press, move, release. The owner calls Update every
/// frame and the callback gets the swipe's state once, on the release.
/// </summary>
public class InputUtils
{
    public delegate void SwipeCallBack(uint state);

    /// <summary>
    /// Swipe flags. Left is the finger moving left, right the finger moving right.
    /// </summary>
    public enum enumInputState : uint
    {
        InputState_left = 1,
        InputState_right = 2,
    }

    /// <summary>
    /// Minimum horizontal distance in screen pixels when the caller gives none.
    /// </summary>
    const float DEFAULT_MIN_DISTANCE = 50f;

    SwipeCallBack callBack;
    bool pressed;
    Vector3 downPos;

    public InputUtils(SwipeCallBack callBack)
    {
        this.callBack = callBack;
    }

    /// <summary>
    /// True when state holds the flag.
    /// </summary>
    public static bool Check(uint state, uint flag)
    {
        return (state & flag) != 0;
    }

    /// <summary>
    /// Reads the mouse. minDistance is the horizontal distance a swipe needs, in screen pixels;
    /// 0 or less uses DEFAULT_MIN_DISTANCE. The drag must also be more horizontal than vertical.
    /// A release whose press was not seen by Update reports nothing.
    /// </summary>
    public void Update(float minDistance)
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressed = true;
            downPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0) && pressed)
        {
            pressed = false;
            float dx = Input.mousePosition.x - downPos.x;
            float dy = Input.mousePosition.y - downPos.y;
            float min = minDistance > 0 ? minDistance : DEFAULT_MIN_DISTANCE;
            if (Mathf.Abs(dx) >= min && Mathf.Abs(dx) > Mathf.Abs(dy))
            {
                callBack(dx < 0 ? InputState.Left : InputState.Right);
            }
        }
    }
}

/// <summary>
/// Short names of InputUtils' swipe flags.
/// </summary>
public static class InputState
{
    public const uint Left = (uint)InputUtils.enumInputState.InputState_left;
    public const uint Right = (uint)InputUtils.enumInputState.InputState_right;
}
