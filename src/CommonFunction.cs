using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small shared helpers: the auth header's RSA encryption, random numbers, the water layer test.
/// </summary>
public static class CommonFunction
{
    private static readonly System.Random random = new System.Random();

    /// <summary>Encrypts the value with the public key given as RSA XML (PKCS#1 v1.5), as base64.</summary>
    public static string RSAEncrypt(string publicKeyXml, string value)
    {
        using (RSA rsa = RSA.Create())
        {
            rsa.FromXmlString(publicKeyXml);
            byte[] data = rsa.Encrypt(Encoding.UTF8.GetBytes(value), RSAEncryptionPadding.Pkcs1);
            return Convert.ToBase64String(data);
        }
    }

    /// <summary>A random whole number from min to max, both included.</summary>
    public static int GetRandomNumber(int min, int max)
    {
        lock (random)
        {
            return random.Next(min, max + 1);
        }
    }

    public static bool IsOnWaterLayer(Transform tf)
    {
        return tf != null && tf.gameObject.layer == LayerMask.NameToLayer("Water");
    }
}

/// <summary>
/// Values read from the local settings: the custom start coordinate ("latitude,longitude").
/// </summary>
public static class LocalINIReader
{
    public static string CustomLatLng = "";
}
