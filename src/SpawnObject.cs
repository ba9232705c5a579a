using UnityEngine;

/// <summary>
/// Marks an object PressLoop can crush; blendSpeed is the press speed while it is crushed and how
/// fast it flattens.
/// </summary>
public class SpawnObject : MonoBehaviour
{
    public float blendSpeed = 1f;
}
