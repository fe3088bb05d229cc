using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The quiz questions, read from the local data files.
/// </summary>
public class DoAnswerFunction
{
    /// <summary>The questions file under StreamingAssets: JSON of AnswerQuestions ({"qas":[{question, options, answer}]}).</summary>
    private const string QuestionsFileName = "AnswerQuestions.json";

    /// <summary>Reads the questions file; the callback gets the questions, and nothing happens when the file is missing or broken.</summary>
    public IEnumerator GetQuestResByLocal(Action<AnswerQuestions> callBack)
    {
        string path = Path.Combine(Application.streamingAssetsPath, QuestionsFileName);
        using UnityWebRequest www = UnityWebRequest.Get(new Uri(Path.GetFullPath(path)).AbsoluteUri);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("GetQuestResByLocal " + path + ": " + www.error);
            yield break;
        }
        AnswerQuestions questions;
        try
        {
            questions = JsonUtility.FromJson<AnswerQuestions>(www.downloadHandler.text);
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
            yield break;
        }
        if (questions != null)
        {
            callBack?.Invoke(questions);
        }
    }
}
