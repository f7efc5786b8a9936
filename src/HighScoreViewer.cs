/*
 * Builds one row per saved score each time the object is enabled and destroys those rows when it
 * is disabled.
 */
using UnityEngine;

public class HighScoreViewer : MonoBehaviour
{
    public int maxCount;
    public GameObject rowPrefab;

    private void Create()
    {
        SimpleSaveLoad.controller.Sort();
        // Indices 4 down to 0 are read, so exactly five saved scores must exist, and the entry at
        // index 4 becomes the first row.
        for(int i = 4; i >= 0; i--)
        {
            GameObject row = Instantiate(rowPrefab, transform);
            ScoreRowController rowController = row.GetComponent<ScoreRowController>();
            rowController.UpdateText(SimpleSaveLoad.controller.savedScores[i].score, SimpleSaveLoad.controller.savedScores[i].Initials);
        }
    }
    private void OnEnable()
    {
        Create();
    }

    private void OnDisable()
    {
        // Removes the first five children, which are the five rows Create added.
        Destroy(transform.GetChild(0).gameObject);
        Destroy(transform.GetChild(1).gameObject);
        Destroy(transform.GetChild(2).gameObject);
        Destroy(transform.GetChild(3).gameObject);
        Destroy(transform.GetChild(4).gameObject);
    }
}
