// Stand-in for UnityEngine.WWWForm: the form fields in insertion order, which WWW posts url-encoded.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Keeps text fields in order; unlike Unity's, no binary data or headers.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public IList<KeyValuePair<string, string>> fields => m_fields.AsReadOnly();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }
}
