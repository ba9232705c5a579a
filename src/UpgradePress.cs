using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A press upgrade row: UpgradeLevels and UpgradeCost hold one entry per parameter, and
/// SelectedParametr picks the one the row shows.
/// </summary>
public class UpgradePress : MonoBehaviour
{
    public int SelectedParametr;
    public int[] UpgradeLevels;
    public long[] UpgradeCost;
    public Text levelText;
    public Text costText;

    public void UpdateText()
    {
        levelText.text = "LVL\n" + UpgradeLevels[SelectedParametr];
        costText.text = string.Empty + UpgradeCost[SelectedParametr];
    }
}
