// Stand-in for the Sentry crash-report component (FreeApp.SentryUnity.SentrySdk): nothing is sent
// anywhere; CaptureMessage logs the message.
using UnityEngine;

namespace FreeApp.SentryUnity
{
    public class SentrySdk : MonoBehaviour
    {
        public bool Debug;
        public string Dsn;

        public static void CaptureMessage(string message) => UnityEngine.Debug.Log("Sentry: " + message);
    }
}
