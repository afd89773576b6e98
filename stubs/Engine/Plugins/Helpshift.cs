// Stand-in for the Helpshift help-desk SDK (namespace Helpshiftandroid): log lines only.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshiftandroid
{
    /// <summary>
    /// Each call only logs: unlike the real SDK, install reaches no server and showFAQs opens no
    /// screen.
    /// </summary>
    public class Support
    {
        public void install(string apiKey, string domain, string appId, Dictionary<string, string> config)
        {
            Debug.Log("Helpshift: install " + appId);
        }

        public void setNameAndEmail(string userName, string email)
        {
            Debug.Log("Helpshift: name " + userName + ", email " + email);
        }

        public void setUserIdentifier(string identifier)
        {
            Debug.Log("Helpshift: user " + identifier);
        }

        public void updateMetaData(Dictionary<string, object> metaData)
        {
            Debug.Log("Helpshift: meta data (" + metaData.Count + " keys)");
        }

        public void showFAQs(Dictionary<string, object> config)
        {
            Debug.Log("Helpshift: showFAQs");
        }
    }

    public class HSLog
    {
        public void d(string tag, string message)
        {
            Debug.Log("Helpshift: " + tag + ": " + message);
        }
    }
}
