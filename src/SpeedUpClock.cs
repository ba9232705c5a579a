/*
 * Eases a dial toward Value at ClockSpeed per second without overshooting, and drives both the
 * needle angle and a radial fill from that one fill value.
 */
using UnityEngine;
using UnityEngine.UI;
public class SpeedUpClock : MonoBehaviour {

    GameObject arrow;
    Image fillTexture;
    float arrowStartAngle = 96;
    float arrowEndAngle = -204;
    float fillStart = 0.07f;
    float fillEnd = 0.93f;
    float fill;
    public float ClockSpeed = 1;
    public float Value;
    void Start () {
        fillTexture = transform.GetChild(0).GetComponent<Image>();
        arrow = transform.GetChild(1).gameObject;
	}

    void Update () {
		if (fill<Value)
        {
            fill += Time.deltaTime * ClockSpeed;
            if (fill > Value)
            {
                fill = Value;
            }
            // Both map fill linearly: 0 gives 96 degrees and fill 0.07, 1 gives -204 degrees and
            // 0.93, and 0.5 gives -54 degrees and 0.5.
            arrow.transform.rotation = Quaternion.Euler(0, 0, arrowStartAngle + (arrowEndAngle - arrowStartAngle) * fill);
            fillTexture.fillAmount = fillStart + (fillEnd - fillStart) * fill;
        }
        if (fill>Value)
        {
            fill -= Time.deltaTime * ClockSpeed;
            if (fill < Value)
            {
                fill = Value;
            }
            arrow.transform.rotation = Quaternion.Euler(0, 0, arrowStartAngle + (arrowEndAngle - arrowStartAngle) * fill);
            fillTexture.fillAmount = fillStart + (fillEnd - fillStart) * fill;
        }
    }
}
