/*
 * Spawns product prefabs in turn at its own position whenever its trigger area is empty. contacts
 * counts the colliders inside the trigger, and nothing spawns while it is above zero. After each
 * spawn, Delay holds off the next one for one physics step. objectQueue cycles through
 * objectReferance, and addObjectToarray grows that array by one; the save code reads and restores
 * both.
 */
using UnityEngine;

public class ProductSpawner : MonoBehaviour {

    public GameObject[] objectReferance;
    public ConveyorPress ConveyorPressRef;
    public int objectQueue = 0;
    public bool active = true;
    float Delay = 0;
    public int contacts = 0;
    void Start () {
		
	}

    /// <summary>
    /// Sums PoinstForDestruction over every prefab, whether purchased or not, so each prefab needs
    /// a ProductBehaviour.
    /// </summary>
    public long getOverAllIncome()
    {
        long sum = 0;
        for (int i = 0; i < objectReferance.Length; i++)
        {
            sum += objectReferance[i].GetComponent<ProductBehaviour>().PoinstForDestruction;
        }
        return sum;
    }

    public void addObjectToarray(GameObject newObjectReferance)
    {
        // Copies everything into an array one slot longer and appends the new prefab, so existing
        // entries keep their queue indices.
        GameObject[] TempReferances = new GameObject[objectReferance.Length+1];
        for (int i = 0; i < objectReferance.Length; i++)
        {
            TempReferances[i] = objectReferance[i];
        }
        TempReferances[TempReferances.Length - 1] = newObjectReferance;
        objectReferance = TempReferances;
    }

    string getAvailable()
    {
        string returns = string.Empty;
        for (int i = 0; i < objectReferance.Length; i++)
        {
            if (objectReferance[i].GetComponent<ProductBehaviour>().purchased)
            {
                // Appends each index as decimal digits, so purchases 0 and 2 give "02"; when
                // nothing is purchased the result is "0".
                returns += string.Empty + i;
            }
        }
        if (returns.Length > 0)
        {
            return returns;
        }
        else
        {
            return "0";
        }
    }

    void Update () {
        if (objectReferance.Length <= 0)
        {
            return;
        }
        // A count below zero is reset to zero before spawning is considered.
        if (contacts <= 0)
        {
            contacts = 0;
            Debug.Log("Contacts Count: " + contacts);
            if (Delay > 0)
            {
                Delay = Delay - Time.deltaTime;
            }
            else
            {
                Delay = 0;
                GameObject newObject = Instantiate<GameObject>(objectReferance[objectQueue]);
                newObject.transform.position = this.transform.position;
                newObject.GetComponent<ProductBehaviour>().conveyourPress = ConveyorPressRef;
                newObject.GetComponent<ProductBehaviour>().isActive = true;
                newObject.gameObject.SetActive(true);
                // Wraps the queue, so with 3 prefabs it runs 0, 1, 2, 0.
                objectQueue = (objectQueue + 1) % (objectReferance.Length);
                // Waits out a physics step, so the trigger registers the new product before the
                // next frame can spawn another.
                Delay = Time.fixedDeltaTime;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        contacts++;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        contacts--;
        // An exit clears the delay, so a spawn can follow as soon as the count drops to zero.
        Delay = 0;
    }
}
