/*
 * Builds the prototype scene. A press with PressLoop and a box collider sits at y 2, scaled 6 by
 * 0.5, over two STEEL objects at x -1.5 and 1.5. Each STEEL has its own blendSpeed and a child
 * Sparks particle system. A separate object carries NewSpawner. The press and the steel array are
 * returned for State.
 */
using UnityEngine;

/// <summary>
/// The prototype scene, built in code: a press with PressLoop over two STEEL objects, and an
/// object with NewSpawner.
/// </summary>
public class PrototypeScene
{
    public PressLoop press;
    public GameObject[] steel;

    static GameObject Steel(string name, float x, float blendSpeed)
    {
        GameObject steel = new GameObject(name, typeof(SpawnObject), typeof(BoxCollider2D), typeof(Rigidbody2D));
        steel.transform.position = new Vector3(x, -2.6f, 0f);
        // Scaled 2.5 on every axis, so its box collider is 2.5 by 2.5 units.
        steel.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
        steel.GetComponent<SpawnObject>().blendSpeed = blendSpeed;
        GameObject sparks = new GameObject("Sparks", typeof(ParticleSystem));
        sparks.transform.parent = steel.transform;
        // main is a public struct field here, so these assignments stick. playOnAwake is only set
        // after the object has been created.
        sparks.GetComponent<ParticleSystem>().main.playOnAwake = false;
        sparks.GetComponent<ParticleSystem>().main.maxParticles = 20;
        return steel;
    }

    public static PrototypeScene Build()
    {
        PrototypeScene scene = new PrototypeScene();
        GameObject press = new GameObject("Press", typeof(PressLoop), typeof(BoxCollider2D));
        press.transform.position = new Vector3(0f, 2f, 0f);
        press.transform.localScale = new Vector3(6f, 0.5f, 1f);
        scene.press = press.GetComponent<PressLoop>();
        scene.steel = new[] { Steel("STEEL A", -1.5f, 0.5f), Steel("STEEL B", 1.5f, 0.8f) };
        // The spawner object is created but not kept by the scene.
        new GameObject("Spawner", typeof(NewSpawner));
        return scene;
    }
}
