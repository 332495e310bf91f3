/*
 * Holds the site session identifiers and expiry, which SessionManager saves to isolated storage
 * and turns into a single cookie string.
 */
using System;
using System.Text;

namespace Veldavex.Business.Model
{
    [Serializable]
    public class SessionDef : DefBase
    {
        public string SessionId { get; set; }

        public string SessionHash { get;set; }

        public string VeldavexSessionId { get; set; }

        public DateTime Expires { get; set; }

        /// <summary>
        /// Joins the non-empty values in the fixed order SessionId, VeldavexSessionId, SessionHash,
        /// separated by "; ". For example, SessionId "a" and SessionHash "c" give "a; c", and all
        /// empty values give an empty string.
        /// </summary>
        public string GetCookie()
        {
            StringBuilder cookie = new StringBuilder();
            if (!string.IsNullOrEmpty(SessionId))
            {
                AddCookie(cookie, SessionId);   
            }

            if (!string.IsNullOrEmpty(VeldavexSessionId))
            {
                AddCookie(cookie, VeldavexSessionId);
            }

            if (!string.IsNullOrEmpty(SessionHash))
            {
                AddCookie(cookie, SessionHash);
            }

            return cookie.ToString();
        }

        private static void AddCookie(StringBuilder sb, string cookie)
        {
            // A separator goes only between parts, never before the first one.
            if (sb.Length > 0)
            {
                sb.Append("; ");
            }

            sb.Append(cookie);
        }

        public override string ToString()
        {
            return string.Format("Session (Id = {0}, Hash = {1}, VeldavexId = {2}, Expires = {3})",
                SessionId, SessionHash, VeldavexSessionId, Expires);
        }
    }
}
