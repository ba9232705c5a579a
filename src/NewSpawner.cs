using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logs "SPAWN" every 3 seconds by starting a new coroutine each time, forever.
/// </summary>
public class NewSpawner : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
       StartCoroutine(spawn());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    IEnumerator spawn(){
        Debug.Log("SPAWN");
        yield return new WaitForSeconds(3);
        StartCoroutine(spawn());
    }
}
