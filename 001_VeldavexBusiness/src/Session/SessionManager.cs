/*
 * Keeps one shared login state for the site: whether the user is authenticated, and the SessionDef
 * holding the cookie values. Login runs three HTTP stages through HttpFacade, passing session ids
 * from each response to the next request. Logout always clears the state. SaveSession and
 * LoadSession move the SessionDef through PersistanceManager's isolated storage, so a session can
 * outlive the process until it expires.
 */
using System;
using Veldavex.Business.Facade;
using Veldavex.Business.Logging;
using Veldavex.Business.Model;
using Veldavex.Business.Parser;
using Veldavex.Business.Persistence;
using Veldavex.Business.Services;

namespace Veldavex.Business.Session
{
    /// <summary>
    /// Manages the session for veldavex.
    /// </summary>
    public class SessionManager
    {
        // Urls
        private const string PreLoginUrl = @"http://www.russiantvonline.com/index.php";
        private const string LoginUrl =  @"https://www.russiantvonline.com/amember/login.php";
        private const string LogoutUrl = @"http://www.russiantvonline.com/amember/logout.php";

        /// <summary>
        /// The shared instance holds the state in its fields, so all callers see one login.
        /// </summary>
        public static SessionManager Instance = new SessionManager();

        private bool _isAuthenticated;
        private SessionDef _session;

        /// <summary>
        /// Gets a value indicating whether this instance is authenticated.
        /// </summary>
        /// <value><c>true</c> if this instance is authenticated; otherwise, <c>false</c>.</value>
        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
        }

        /// <summary>
        /// Gets the session cookie.
        /// </summary>
        /// <value>The session cookie.</value>
        public string SessionCookie
        {
            get
            {
                // Throws unless Login or LoadSession has set the authenticated flag.
                if (!_isAuthenticated)
                {
                    string error = "You're not authenticated. Please login before continuing.";
                    LogManager.Error(error);
                    throw new ApplicationException(error);
                }

                return _session == null ? string.Empty : _session.GetCookie();
            }
        }
        
        /// <summary>
        /// Logins the specified user name.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public bool Login(string userName, string password)
        {
            // Empty credentials are rejected before any network call, returning false rather than
            // throwing.
            if (string.IsNullOrEmpty(userName))
            {
                LogManager.Error("Username cannot be empty.");
                return false;
            }

            if (string.IsNullOrEmpty(password))
            {
                LogManager.Error("Password cannot be empty.");
                return false;
            }

            LogManager.Trace("Prelogin.");
            LoginRequest preLogin1 = new LoginRequest(userName, password, PreLoginUrl);
            // The first stage fetches the index page and yields the initial session ids.
            LoginResponse preLogin1Response = HttpFacade.PreLogin1(preLogin1);

            // The second stage targets the login page, reusing the ids from the first response.
            LoginRequest preLogin2 = new LoginRequest(userName, password, LoginUrl);
            preLogin2.SessionId = preLogin1Response.SessionId;
            preLogin2.SessionHash = preLogin1Response.SessionHash;
            preLogin2.VeldavexSessionId = preLogin1Response.VeldavexSessionId;
            LoginResponse preLogin2Response = HttpFacade.PreLogin2(preLogin2);

            ISiteParser loginParser = ParserStrategy.CreateParser(SiteParserType.Login);
            // The login parser reads the attempt id and timestamp from the second response; if it
            // returns anything but a LoginDef, preLogin is null and the next lines throw
            // NullReferenceException.
            LoginDef preLogin = loginParser.Parse(preLogin2Response) as LoginDef;

            // do login
            LoginRequest request = new LoginRequest(userName, password, LoginUrl);
            // The final request combines those two values with the session ids from the second
            // stage, not the first.
            request.LoginAttemptId = preLogin.LoginAttemptId;
            request.LoginTimestamp = preLogin.LoginTimestamp;
            request.SessionId = preLogin2Response.SessionId;
            request.SessionHash = preLogin2Response.SessionHash;
            request.VeldavexSessionId = preLogin2Response.VeldavexSessionId;
            LogManager.Trace(string.Concat("Prelogin completed. La # ", preLogin.LoginAttemptId, " Ts ", preLogin.LoginTimestamp));

            LoginResponse response = HttpFacade.Login(request);
            // The session is replaced even when the response reports failure, while the
            // authenticated flag follows LoggedIn. Only SessionId, VeldavexSessionId and Expires
            // are copied, so the hash part of the cookie stays empty.
            _session = new SessionDef();
            _session.SessionId = response.SessionId;
            _session.VeldavexSessionId = response.VeldavexSessionId;
            _session.Expires = response.Expires;

            _isAuthenticated = response.LoggedIn;

            LogManager.Trace(@"Login was successful. IsAuthenticated = " + IsAuthenticated);
            return response.LoggedIn;
        }

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        public void Logout()
        {
            LogoutRequest request = new LogoutRequest();
            request.SessionId = _session != null ? _session.SessionId : null;
            request.Url = LogoutUrl;
            try
            {
                // With no session, nothing is sent and the call just logs success.
                if (_session != null)
                {
                    LogoutResponse response = HttpFacade.Logout(request);

                    // A negative response throws, but the finally block still clears the state.
                    if (!response.LoggedOut)
                    {
                        LogManager.Trace("Logout failed.");
                        throw new ApplicationException("Logout failed."); 
                    }
                }

                LogManager.Trace("Logout was successful.");   
            }
            finally
            {
                // Runs on every exit path, so after Logout the manager is unauthenticated even if
                // the HTTP call failed.
                _isAuthenticated = false;
                _session = null;
            }
        }

        public void SaveSession()
        {
            PersistanceManager pm = PersistanceManager.Instance;
            // Writes _session to VeldavexMomento$SessionDef.xml, replacing any earlier save.
            pm.SaveIsolatedStorage(_session);
            LogManager.Trace("Saved session.");
        }
        
        public void LoadSession()
        {
            PersistanceManager pm = PersistanceManager.Instance;
            // Throws if no session has been saved yet, since the helper opens an existing file.
            SessionDef session = pm.LoadIsolatedStorage(typeof(SessionDef)) as SessionDef;

            // Expiry is compared against local time; an expired session is ignored, and the
            // current state is left as it was.
            if (DateTime.Now < session.Expires)
            {
                _session = session;
                // Counts as authenticated only when the stored SessionId is non-empty.
                _isAuthenticated = !(string.IsNullOrEmpty(_session.SessionId));
            }

            LogManager.Trace("Loaded session. IsAuthenticated = " + IsAuthenticated);
        }
    }
}
