using System.Security.Cryptography;
using System.Text;
using LitJson;

/// <summary>
/// Members the game calls on JsonData that LitJson 0.19 does not have.
/// </summary>
public static class LitJsonExtensions
{
    extension(JsonData data)
    {
        // The game writes Contains for ContainsKey; anything but an object has no keys.
        public bool Contains(string key)
        {
            return !object.ReferenceEquals(data, null) && data.IsObject && data.ContainsKey(key);
        }
    }

    extension(JsonData)
    {
        // Lower-case hex MD5 of the UTF-8 bytes; callers cut fragments out of it with Substring.
        public static string GetMd5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        // The request signature (phpk of GameClient.Param): the MD5 of the key parts that
        // LogoScene and MainInterface put into Common.AA..FF, in that order.
        public static string Md5Sum()
        {
            return JsonData.GetMd5(Common.AA + Common.BB + Common.CC + Common.DD + Common.EE + Common.FF);
        }
    }
}
