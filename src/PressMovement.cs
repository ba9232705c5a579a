/*
 * Slides the press parts sideways and turns the gears while a drag is held, using the first touch
 * on touch screens and the left mouse button otherwise. touchDown and touchUp switch the drag on
 * and off. Each frame the world-space movement since lastTouch is divided by 5, added to every
 * part's x and clamped, and the same movement times each gear's speed rotates that gear.
 * setPosition places every part at a given x with no clamping.
 */
using UnityEngine;

public class PressMovement : MonoBehaviour
{
    public GameObject[] PressParts;
    public GameObject[] gears;
    public float[] gearsSpeeds;

    /// <summary>
    /// Set by touchDown and cleared by touchUp; while it is false nothing moves and the delta is
    /// zeroed.
    /// </summary>
    private bool touching;
    Vector3 lastTouch = new Vector3(0,0,0);
    Vector3 touchDelta = new Vector2(0,0);
    /// <summary>
    /// True on the first touch frame of a drag, so that frame uses a zero delta instead of jumping
    /// from a stale lastTouch.
    /// </summary>
    bool skipUpdate = true;

    public void touchDown()
    {
        touching = true;
        // A mouse drag starts from where it is pressed, not from where the last drag ended.
        lastTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    public void touchUp()
    {
        touching = false;
    }

    void Update()
    {
        if (!touching)
        {
            touchDelta = new Vector3(0, 0, 0);
            skipUpdate = true;
        }
        else
        {
            if (Input.touchCount > 0)
            {
                if (!skipUpdate)
                {
                    touchDelta = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) - lastTouch;
                }
                for (int i = 0; i < PressParts.Length; i++)
                {
                    // A drag of 0.5 world units moves the part 0.1, and on the touch path x stays
                    // between -1.7 and 1.7.
                    PressParts[i].transform.position = new Vector3(Mathf.Clamp(PressParts[i].transform.position.x + (touchDelta.x / 5), -1.7f, 1.7f), PressParts[i].transform.position.y, PressParts[i].transform.position.z);
                }
                for (int i = 0; i < gears.Length; i++)
                {
                    // Rotates each gear by delta x times its speed, in degrees, so gearsSpeeds
                    // needs an entry for every gear.
                    gears[i].transform.Rotate(0, 0, touchDelta.x * gearsSpeeds[i]);
                }
                lastTouch = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                skipUpdate = false;
            }
            else
            {
                touchDelta = new Vector3(0, 0, 0);
                skipUpdate = true;
            }

            touchDelta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastTouch;
            if (Input.GetMouseButton(0))
            {
                for (int i = 0; i < PressParts.Length; i++)
                {
                    // The mouse path clamps to -2 to 1.9, which is a different range from the
                    // touch path.
                    PressParts[i].transform.position = new Vector3(Mathf.Clamp(PressParts[i].transform.position.x + (touchDelta.x / 5), -2f, 1.9f), PressParts[i].transform.position.y, PressParts[i].transform.position.z);
                }
                for (int i = 0; i < gears.Length; i++)
                {
                    gears[i].transform.Rotate(0, 0, touchDelta.x * gearsSpeeds[i]);
                }
            }
            if (Camera.main.ScreenToWorldPoint(Input.mousePosition) != lastTouch)
            {
                lastTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// Called when a save is loaded; it puts every part at the same x.
    /// </summary>
    public void setPosition(float xPosition)
    {
        for (int i = 0; i < PressParts.Length; i++)
        {
            PressParts[i].transform.position = new Vector3(xPosition, PressParts[i].transform.position.y, PressParts[i].transform.position.z);
        }
    }
}
