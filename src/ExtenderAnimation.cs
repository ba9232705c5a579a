/*
 * Keeps this object 2.9 units above Slave on y, but only while Slave is above MinimumHeight.
 */
using UnityEngine;

public class ExtenderAnimation : MonoBehaviour
{
    public GameObject Slave;
    float distance = 2.9f;
    public float MinimumHeight = 1;
    void Update()
    {
        if(Slave.transform.position.y > MinimumHeight){
       
        transform.position = new Vector3(transform.position.x,Slave.transform.position.y+distance,transform.position.z);
        }
    }
}
