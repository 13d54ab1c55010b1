/*
 * Holds build constants and composes the client version string from the platform, major and build
 * numbers.
 */
using UnityEngine;

public class WDVersion
{
    public const string GATE_SERVER_URL = "http://127.0.0.1";
    public const string AES_KEY = "dummy";
    public const string ENC_PWD = "dummy";
    public const string DEC_PWD = "dummy";

    public const int PLATFORM = 11;
    public const int MAJOR = 0;         // major version
    public const int BUILD = 41;
    
    public static string CDN_SERVER_URL;

    public static string CLIENT_VERSION
    {
        get
        {
            // With the values here, this yields "11.0.41".
            return string.Format("{0}.{1}.{2}", PLATFORM.ToString(), MAJOR.ToString(), BUILD.ToString());
        }
    }

}
