/*
 * Shows one range of TabContainerRef's children and hides all the others, based on a "first-last"
 * string.
 */
using UnityEngine;

public class ScriptsUI : MonoBehaviour
{
    public GameObject TabContainerRef;
    void Start () {
		
	}
	
	void Update () {
		
	}

    public void tabShowChildren(string firstLast)
    {
        Vector2Int parserVector = new Vector2Int(0,0);
        string[] info = firstLast.Split('-');
        if (firstLast.Contains("-")) {
            parserVector = new Vector2Int(int.Parse(info[0]),int.Parse(info[1]));
        }
        for (int i = 0; i < TabContainerRef.transform.childCount; i++)
        {
            TabContainerRef.transform.GetChild(i).gameObject.SetActive(false);
        }
        // The range is half-open, so "2-5" shows children 2, 3 and 4; a string with no dash leaves
        // the range at 0 to 0, and every child stays hidden.
        for (int i = parserVector.x; i < parserVector.y; i++)
        {
            TabContainerRef.transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
