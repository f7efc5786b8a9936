/*
 * Keeps a high-score table as JSON in SaveData.dat under the persistent data path, and holds it in
 * memory as a list sorted ascending by score. Awake makes the first instance a shared controller
 * that survives scene loads, then either seeds the file with five default entries or loads it.
 * SubmitScore adds an entry, drops the lowest and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Linq;

/// <summary>
/// JsonUtility cannot serialize a bare array at top level, so the scores are wrapped in this
/// object.
/// </summary>
[System.Serializable]
public class Scores
{
    public ScoreHolder[] scores;
}

[System.Serializable]
public class ScoreHolder
{
    public string Initials;
    public int score;
}

public class SimpleSaveLoad : MonoBehaviour
{
    public static SimpleSaveLoad controller;
    public string saveExtension;
    public List<ScoreHolder> savedScores;

    public void Save()
    {
        Debug.Log("Saving Data");
        FileStream file = File.Open(Application.persistentDataPath + "/SaveData.dat", FileMode.Create);

        Scores scores = new Scores();

        // Sorting first keeps the saved file ascending, with the lowest score first.
        savedScores.Sort(SortByScore);
        scores.scores = savedScores.ToArray();

        StreamWriter writer = new StreamWriter(file);
        writer.Write(JsonUtility.ToJson(scores));
        writer.Flush();
        file.Close();
    }

    public void Sort()
    {
        savedScores.Sort(SortByScore);
    }

    /// <summary>
    /// Returns true when i exceeds at least one stored score, which means it beats the lowest; a
    /// tie or an empty list gives false.
    /// </summary>
    public bool IsHighScore(int i)
    {
        foreach(ScoreHolder s in savedScores)
        {
            if(s.score < i)
            {
                return true;
            }
        }
        return false;
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/SaveData.dat"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/SaveData.dat", FileMode.Open);

            StreamReader reader = new StreamReader(file);
            string json = reader.ReadToEnd();

            file.Close();

            Scores scores;
            try
            {
                scores = JsonUtility.FromJson<Scores>(json);
            }
            catch (System.ArgumentException)
            {
                return;
            }
            // An object with a null array, as parsed from "{}", also leaves the in-memory list
            // unchanged.
            if (scores == null || scores.scores == null)
            {
                return;
            }

            savedScores.Clear();
            foreach (ScoreHolder s in scores.scores)
            {
                savedScores.Add(s);
            }
            savedScores.Sort(SortByScore);
        }
    }

    void Awake()
    {
        if (controller == null)
        {
            controller = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }

        if (!File.Exists(Application.persistentDataPath + "/SaveData.dat"))
        {
            FileStream file = File.Create(Application.persistentDataPath + "/SaveData.dat");

            Scores scores = new Scores();

            scores.scores = new ScoreHolder[5];
            for (int i = 0; i < 5; i++)
            {
                scores.scores[i] = new ScoreHolder();
                // The default scores are 20, 40, 60, 80 and 100.
                scores.scores[i].score = 20 * (i + 1);
                scores.scores[i].Initials = "AAA";
            }

            savedScores.Clear();
            foreach (ScoreHolder s in scores.scores)
            {
                savedScores.Add(s);
            }
            savedScores.Sort(SortByScore);

            StreamWriter writer = new StreamWriter(file);
            writer.Write(JsonUtility.ToJson(scores));
            writer.Flush();
            file.Close();
        }
        else
        {
            Load();
        }
    }

    public void SubmitScore(ScoreHolder s)
    {
        savedScores.Add(s);
        savedScores.Sort(SortByScore);
        // After the ascending sort, index 0 holds the lowest score, so the count stays constant; a
        // new score below all the others is itself the one dropped.
        savedScores.RemoveAt(0);

        Save();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Sorts ascending by score; entries with equal scores keep no guaranteed order because
    /// List.Sort is unstable.
    /// </summary>
    private static int SortByScore(ScoreHolder one, ScoreHolder two)
    {
        return one.score.CompareTo(two.score);
    }
}
