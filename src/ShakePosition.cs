using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShakePosition : MonoBehaviour
{
    Vector3 originalPosition;
    // Start is called before the first frame update
    void Start()
    {
        // The rest position that every shake returns to, so overlapping shakes can't leave the
        // object displaced.
        originalPosition = transform.position;
        shake();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Each step lerps from the current position toward a random point over the given number of
    /// frames. The loop ends at 90% of the time and snaps back to the rest position.
    /// </summary>
    IEnumerator Shake(float time, float frequency,Vector3 minPos,Vector3 maxPos)
    {
        for (float i = 0; i < time*0.9f; i+= Time.deltaTime * frequency)
        {
            Vector3 randPos = new Vector3(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y), Random.Range(minPos.z, maxPos.z));
            for (float j = 0; j < frequency; j++)
            {
                transform.position = Vector3.LerpUnclamped(transform.position, randPos, j / frequency);
                yield return null;
            }
        }
        transform.position = originalPosition;
    }

    public void shake()
    {
        // z stays pinned at -10, so the shake moves only x and y, by at most 0.08. Overlapping
        // calls all restore the rest position.
        StartCoroutine(Shake(0.3f, 2, new Vector3(-0.08f, -0.08f, -10), new Vector3(0.08f, 0.08f, -10)));
    }
}
