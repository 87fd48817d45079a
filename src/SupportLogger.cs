/*
 * Makes sure one persistent PunSupportLogger object with a SupportLogging component exists. This
 * component's LogTrafficStats flag is copied to it only when the object is created here.
 */
using UnityEngine;

public class SupportLogger : MonoBehaviour
{
    public bool LogTrafficStats = true;

    public void Start() {
        var logger = GameObject.Find("PunSupportLogger");
        if (logger == null) {
            logger = new GameObject { name = "PunSupportLogger" };
            DontDestroyOnLoad(logger);
            var supportLogging = logger.AddComponent<SupportLogging>();
            supportLogging.LogTrafficStats = LogTrafficStats;
        }
    }
}
