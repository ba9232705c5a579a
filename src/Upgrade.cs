using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A product upgrade row: once bought (level above 0) its product joins the spawner's list.
/// </summary>
public class Upgrade : MonoBehaviour
{
    public long cost;
    public long income;
    public int level;
    public GameObject productObject;
    public ProductSpawner spawner;
    public Text costText;
    public Text incomeText;
    public Text levelText;

    /// <summary>
    /// SaveManager.load calls this on every load, so a product already purchased is not added
    /// again.
    /// </summary>
    public void addPruchasedObject()
    {
        ProductBehaviour product = productObject.GetComponent<ProductBehaviour>();
        if (level > 0 && !product.purchased)
        {
            product.purchased = true;
            spawner.addObjectToarray(productObject);
        }
    }

    public void updateTexts()
    {
        costText.text = string.Empty + cost;
        incomeText.text = "+" + income;
        levelText.text = "LVL\n" + level;
    }
}
