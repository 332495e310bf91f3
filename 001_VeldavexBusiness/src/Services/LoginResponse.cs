using System;
using Veldavex.Business.Model;

namespace Veldavex.Business.Services
{
    /// <summary>
    /// Response of the login request service
    /// </summary>
    public class LoginResponse : SiteResponse
    {
        /// <summary>
        /// Holds the whole "PHPSESSID=value" pair as returned by GetCookie, not the bare id.
        /// </summary>
        public string SessionId
        {
            get;
            set;
        }


        /// <summary>
        /// Non-empty only if the pre-login step received VELDAVEX_SIGN. Login requires it to report
        /// LoggedIn.
        /// </summary>
        public string VeldavexSessionId
        {
            get;
            set;
        }


        public long LoginAttemptId
        {
            get;
            set;
        }


        public long LoginTimestamp
        {
            get;
            set;
        }

        public bool LoggedIn
        {
            get;
            set;
        }


        public DateTime Expires
        {
            get;
            set;
        }


        public string SessionHash
        {
            get;
            set;
        }

        public LoginResponse()
        {
        }


        /// <summary>
        /// Used by the pre-login steps. The raw page text becomes Data for LoginSiteParser.
        /// </summary>
        public LoginResponse(string sessionId, string sessionHash, string respString)
        {
            SessionId = sessionId;
            SessionHash = sessionHash;
            Data = new RawDataDef(respString);
        }
    }
}
