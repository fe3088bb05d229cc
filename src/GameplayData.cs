using System;
using System.Collections.Generic;

/// <summary>
/// Treasure spawn settings of a space template (normal and party). No member is read yet.
/// </summary>
[Serializable]
public class SpaceSpawnTreasureConfiguration
{
}

/// <summary>
/// One treasure chest record. No member is read yet; the treasure code adds what it reads.
/// </summary>
[Serializable]
public class Treasure
{
}

/// <summary>
/// Reply that lists the chests to spawn for a treasure hunt.
/// </summary>
[Serializable]
public class TipTreasureBoxData
{
    public int status;
    public string message;
    public double timestamp;
    public List<Treasure> data = new List<Treasure>();
}

/// <summary>
/// The quiz: its questions.
/// </summary>
[Serializable]
public class AnswerQuestions
{
    public List<QustionAnswer> qas = new List<QustionAnswer>();
}

/// <summary>
/// One quiz question with its choices and the right choice.
/// </summary>
[Serializable]
public class QustionAnswer
{
    public string question;
    public List<string> options = new List<string>();
    public string answer;
}

/// <summary>
/// A player command for the coordinate socket (written with JsonUtility).
/// </summary>
[Serializable]
public class CommandMessage
{
    public PlayerCMD cmd;
    public string id;      // user id
    public string val;     // payload, e.g. a geo position "x,y"
}

/// <summary>
/// A custom building model: where its glTF is, and its bytes, null until downloaded.
/// </summary>
[Serializable]
public class CustomModle
{
    public string GltfUrl;
    public byte[] GltfBytes;
}

/// <summary>
/// The custom building models; data stays null until the list arrives.
/// </summary>
[Serializable]
public class CustomModleList
{
    public List<CustomModle> data;
}

/// <summary>
/// Event data of a finished request or a status line: a text and, where there is one, the result.
/// </summary>
public class InfomationEventArgs : EventArgs
{
    public string Information { get; set; }
    public object VisiteResult { get; set; }

    public InfomationEventArgs()
    {
    }

    public InfomationEventArgs(string information)
    {
        Information = information;
    }
}
