using UnityEngine;

public class DayNightEffect : MonoBehaviour
{
    public CanvasRenderer DayTimeTexture;
    public float currentTime = -300f;
    public float dayTime = 300f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // currentTime goes from -dayTime up to dayTime, so alpha goes 1 to 0 to 1 over 600 seconds
        // by default.
        if(currentTime < dayTime) 
        {
            currentTime += Time.deltaTime;
            DayTimeTexture.SetAlpha(Mathf.Abs(currentTime)/dayTime);
        }else{
            currentTime = -dayTime;
        }
    }
}
