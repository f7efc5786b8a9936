/*
 * Sets a UI Text at start to an ordinal taken from this object's position among its siblings, so
 * index 0 shows "1st" and index 4 shows "5th".
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextBasedOnHeritage : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Text>().text = NameFromChildIndex(transform.GetSiblingIndex());
    }

    string NameFromChildIndex(int i)
    {
        switch(i)
        {
            case 0:
                return "1st";
            case 1:
                return "2nd";
            case 2:
                return "3rd";
            case 3:
                return "4th";
            case 4:
                return "5th";
            // Any index from 5 upward shows "Last".
            default:
                return "Last";
        }
    }
}
