using UnityEngine.Networking;

/// <summary>
/// Certificate handler of the game's web requests: accepts the server's certificate.
/// </summary>
public class WebRequestCertHandle : CertificateHandler
{
    protected override bool ValidateCertificate(byte[] certificateData)
    {
        return true;
    }
}
