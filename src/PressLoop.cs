/*
 * Moves this object between its starting position and targetVector through goDown and goUp
 * coroutines that call each other. A contact with a non-trigger collider whose name contains
 * "STEEL" sets isPressing and lowers speed to that object's blendSpeed if it is slower. The
 * contact also turns the object's collider into a trigger and starts pressObject. pressObject
 * squashes the object's scale while the press is above target, then plays its child particle
 * effect and pushes it right. After each bottom pause, speed is restored to originalSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PressLoop : MonoBehaviour
{
   public Vector3 targetVector = new Vector3(0f,-1.32f,-0.2f);
   public float  speed = 1f;
   /// <summary>
   /// The speed set at Start, restored after each press has slowed it.
   /// </summary>
   private  float originalSpeed;
    Vector3 startingVector;
public bool isPressing;
    void Start()
    {
        startingVector = transform.position;
        originalSpeed = speed;
        StartCoroutine(goDown());
          
    }

    // Update is called once per frame
    void Update()
    {
        
            
        
    }
    
 IEnumerator goDown(){
     while (transform.position.y>targetVector.y)
     {
         transform.position -= new Vector3 (0,(Time.deltaTime*speed),0);
         yield return null;
         
     }
     // The last frame can overshoot below targetVector; snapping back keeps the lowest point
     // exact, and only y moves.
     if (targetVector.y>transform.position.y)
     {
         transform.position = new Vector3(transform.position.x, targetVector.y, transform.position.z);
     }
   
        // The pause scales inversely with speed. Example: 0.2 s at speed 1, 0.4 s at speed 0.5.
        yield return new WaitForSeconds(0.2f / speed);
        
         speed = originalSpeed;
        StartCoroutine(goUp());
 }
  IEnumerator goUp(){
      isPressing=false;
     while (transform.position.y<startingVector.y)
     {
         transform.position += new Vector3 (0,(Time.deltaTime*speed),0);
         yield return null;
         
     }
     if (startingVector.y<transform.position.y)
     {
         // Unlike the bottom snap, this restores the full starting position, x and z included.
         transform.position = startingVector;
     }
     StartCoroutine(goDown());
 }


IEnumerator pressObject(GameObject objectX, float pressSpeed){
    while (transform.position.y>targetVector.y){
         // Lerps by pressSpeed*deltaTime each frame. Example: blendSpeed 2 at 0.02 s moves 4% of
         // the way toward the squashed scale per frame.
         objectX.transform.localScale = Vector3.LerpUnclamped (objectX.transform.localScale,new Vector3(6.15f, 1.46f, 6.15f),  pressSpeed* Time.deltaTime);
        yield return null;
    }
    
    // Needs a ParticleSystem on the object's first child and a Rigidbody2D on the object itself.
    objectX.transform.GetChild(0).GetComponent <ParticleSystem>().Play();
    objectX.GetComponent <Rigidbody2D>().velocity  = new Vector2(1f,0f);
}
   void OnCollisionStay2D(Collision2D collision) {
         
       foreach (ContactPoint2D hit in collision.contacts) {
           if(hit.collider.name.Contains("STEEL") && !hit.collider.isTrigger){
           isPressing = true;
          // Needs a SpawnObject on the collider. Speed is only ever lowered here.
          if (hit.collider.GetComponent<SpawnObject>().blendSpeed < speed){
             speed = hit.collider.GetComponent<SpawnObject>().blendSpeed ;
            }
           // Turning the collider into a trigger stops further contact and skips the collision's
           // other contact points, so each object starts pressObject once.
           hit.collider.gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
            StartCoroutine(pressObject(hit.collider.gameObject, hit.collider.GetComponent<SpawnObject> ().blendSpeed));
           }
        }
    }
}
