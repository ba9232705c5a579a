/*
 * Animates a press and a conveyor. The goDown and goUp coroutines call each other in turn, moving
 * transform.parent between startingVector and targetVector. Descent runs at PressSpeed times
 * SpeedBoost and SpeedDown, and ascent at half of PressSpeed times SpeedBoost. Update counts
 * SpeedBoostDuration down, holding SpeedBoost at SpeedBoostMult while it is positive, and feeds
 * the remaining fraction to speedClock. The conveyor texture and wheels move only while isPressing
 * is false. activateSpeedupBoost, called by the ad reward, sets a 180-second boost, and
 * speedUpDuration adds one second at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ConveyorPress : MonoBehaviour
{
    public SpeedUpClock speedClock;
    public GameObject Conveyor;
    public GameObject[] Wheels;
    public float conveyorSpeed = 1f;
    public float PressSpeed = 4f;
    /// <summary>
    /// The % 1 keeps this between -1 and 0, so the texture offset does not grow without bound.
    /// </summary>
    float conveyorOffset;
    public Vector3 targetVector = new Vector3(0f, -1.32f, -0.2f);
    Vector3 startingVector;
    public float SpeedBoostMult =2f;
    public float SpeedBoostMaxDuration =5f;
    public float SpeedBoost = 1f;
    public float SpeedBoostDuration;
    public float SpeedDown = 1f;
    Coroutine speedReseter;
    public AdmobManager adsMan;
    public GameObject x2BoostBar;
    public Button x2BoostButton;
    public bool isPressing;
    // Start is called before the first frame update
    void Start()
    {
        startingVector = transform.parent.position;
        StartCoroutine(goDown());
         

    }

    // Update is called once per frame
    void Update()
    {
        if(SpeedBoostDuration > 0)
        {
            
            // Reasserted every frame while the boost lasts, so outside writes to SpeedBoost do not
            // stick.
            SpeedBoost = SpeedBoostMult;
            SpeedBoostDuration -= Time.deltaTime;
            if (SpeedBoostDuration < 0)
            {
                SpeedBoostDuration = 0;
                // The x2 button comes back only on the frame the countdown crosses zero.
                x2BoostButton.interactable = true;
                
            }
        }
        else
        {
            if(SpeedBoost > 1f)
            {
              SpeedBoost = 1f;
            }
            
        }
        speedClock.Value = SpeedBoostDuration / SpeedBoostMaxDuration;
        if (!isPressing)
        {
            // C# % keeps the sign. Example: with speed 1 and a 0.02 s frame, the offset drops by
            // 0.032 per frame and wraps from -1 back toward 0.
            conveyorOffset = (conveyorOffset - Time.deltaTime * conveyorSpeed * 1.6f) % 1f;
            for (int i = 0; i < Wheels.Length; i++)
            {
                // Rotates a fixed number of degrees per frame, not scaled by deltaTime.
                Wheels[i].transform.Rotate(0f, 0f, -conveyorSpeed * 1.6f);
            }

        }
        Conveyor.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(conveyorOffset, 0f);

    }
    public void speedUpDuration()
    {
        if(SpeedBoostDuration< SpeedBoostMaxDuration)
        {
            // Adds one second while below the maximum. Example: at 4.5 with a maximum of 5 it
            // becomes 5.5, so the result can exceed the maximum by less than one.
            SpeedBoostDuration++;
        }
    }
    public void activateSpeedupBoost()
    {
        x2BoostBar.gameObject.SetActive(true);
        // Bypasses SpeedBoostMaxDuration. The countdown in Update then re-enables the button after
        // 180 seconds.
        SpeedBoostDuration = 180;
    }
    IEnumerator goDown()
    {
        while (transform.parent.position.y > targetVector.y)
        {
            transform.parent.position -= new Vector3(0, (Time.deltaTime * PressSpeed * SpeedBoost * SpeedDown), 0);
            yield return null;

        }
        // The last frame can overshoot below target, so y is snapped back.
        if (targetVector.y > transform.parent.position.y)
        {
            transform.parent.position = new Vector3(transform.parent.position.x,targetVector.y,transform.parent.position.z);
        }


        yield return new WaitForSeconds(0.1f);
        // Each phase starts a new coroutine and ends, so only one movement coroutine runs at a
        // time.
        StartCoroutine(goUp());
    }
    IEnumerator goUp()
    {
        // Each ascent clears the resistance and restarts conveyor motion.
        SpeedDown = 1f;
        isPressing = false;
        while (transform.parent.position.y < startingVector.y)
        {
            transform.parent.position += new Vector3(0, (Time.deltaTime * PressSpeed * SpeedBoost * 0.5f), 0);
            yield return null;

        }
        if (startingVector.y < transform.parent.position.y)
        {
            transform.parent.position = new Vector3(transform.parent.position.x, startingVector.y, transform.parent.position.z);
        }
        StartCoroutine(goDown());
    }

    IEnumerator ResetPressSpeed(float afterDelay)
    {
        yield return new WaitForSeconds(afterDelay);
        SpeedDown = 1;


    }
    /// <summary>
    /// Cancels any pending reset, so only the latest delay takes effect.
    /// </summary>
    public void ResetPressResitance(float Delay)
    {
        if (speedReseter != null)
        {
            StopCoroutine(speedReseter);
        }
        speedReseter = StartCoroutine(ResetPressSpeed(Delay));


    }
}
