/*
 * Builds a weighted drop selector once on Awake from the inspector's drop entries and picks a drop
 * from it on request.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipDropTable : MonoBehaviour
{
    public List<DropEntry> drops;

    private WeightedSelector<Drop> selector;

    void Awake()
    {
        selector = new WeightedSelector<Drop>();
        foreach (DropEntry entry in drops)
        {
            if (entry.drop != null)
            {
                // A drop listed more than once keeps the frequency of its last entry.
                selector[entry.drop] = entry.frequency;
            }
            else
            {
                // An entry with no drop passes its frequency to SetDefaultFrequency instead of
                // adding an element.
                selector.SetDefaultFrequency(entry.frequency);
            }

        }
    }

    public Drop SelectDrop()
    {
        return selector.ChooseElement();
    }
}

[System.Serializable]
public class DropEntry
{
    public Drop drop;

    public int frequency;
}
