/*
 * Simple result holder that pairs an error flag with a tip message. ToString renders it as
 * "[Error=True] [Tip=...]".
 */
using System.Runtime.ExceptionServices;

public class ResponseBase
{
    public bool Error { get; set; }
    public string Tip { get; set; }

    public ResponseBase() { }
    public ResponseBase(bool error, string tip)
    {
        SetResponse(error, tip);
    }
    /// <summary>
    /// The two-argument constructor routes through here.
    /// </summary>
    public void SetResponse(bool error, string tip)
    {
        this.Error = error;
        this.Tip = tip;
    }
    public override string ToString()
    {
        return string.Format("[Error={0}] [Tip={1}]", Error, Tip);
    }
}
