/*
 * Performs the program's HTTP exchanges with the site: fetching day and latest pages, a three-step
 * login, logout and a version check. Every method is static and builds a fresh HttpWebRequest per
 * call, so the class holds no state; session data arrives on the request objects or from
 * SessionManager. Login expects the cookies that PreLogin1 and PreLogin2 pull from Set-Cookie
 * through GetCookie to be carried into its request, and the pre-login page bodies are kept for
 * parsing the form's attempt id and timestamp. Page text is decoded with code page 1251, the same
 * encoding stamped on responses for the parsers.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Reflection;

using Veldavex.Business.Services;
using Veldavex.Business.Session;
using Veldavex.Business.Model;

namespace Veldavex.Business.Facade
{
    /// <summary>
    /// http layer
    /// </summary>
    public class HttpFacade
    {
        #region Constants

        /// <summary>
        /// Days added to the current time for Login's Expires when the expires cookie text does not
        /// parse as a date.
        /// </summary>
        private const int DefaultExpirationSpanDays = 10;
       
        #endregion

        #region Methods

        #region Page navigation
        /* Navigates to the new url using http
         */

        /// <summary>
        /// Gets the content of the specified day
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static SiteDayResponse GetData(SiteDayRequest request)
        {
            // Downloads and decodes the page; any network or HTTP error from GetResponse reaches
            // the caller unchanged.
            var data = GetDataCore(request.Url);
            var response = new SiteDayResponse();
            response.Data = data;
            // Local clock time when the download finished, not a server timestamp.
            response.RetrievedDate = DateTime.Now;
            // Matches the code page GetDataCore decoded with; the parsers pass this encoding into
            // their XML writer settings.
            response.Encoding = Encoding.GetEncoding(1251);

            return response;
        }


        /// <summary>
        /// Gets the latest program data
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static SiteLatestResponse GetData(SiteLatestRequest request)
        {
            // Same flow as the day overload; only the response type differs.
            var data = GetDataCore(request.Url);
            var response = new SiteLatestResponse();
            response.Data = data;
            response.RetrievedDate = DateTime.Now;
            response.Encoding = Encoding.GetEncoding(1251);

            return response;
        }


        /// <summary>
        /// Retrieves the data from the site
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static RawDataDef GetDataCore(string url)
        {
            var request = WebRequest.Create(url) as HttpWebRequest;

            Logging.LogManager.Trace("Requesting data for url: " + url);

            // The stored session cookie is sent only when SessionManager reports an authenticated
            // session; otherwise the page is fetched without it.
            var isAuthenticated = SessionManager.Instance.IsAuthenticated;

            if (isAuthenticated)
            {
                // attach cookiees
                request.Headers["Cookie"] = SessionManager.Instance.SessionCookie;
                Logging.LogManager.Trace("Found a session, attaching to the request.");
            }

            var response = request.GetResponse();
            // The whole body is read into memory and decoded with code page 1251; the response is
            // closed only after the text has been read.
            var reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(1251));

            var data = new RawDataDef(reader.ReadToEnd());
            response.Close();
            Logging.LogManager.Trace("Requested data retrieved. Length: " + data.RawData.Length);

            return data;
        }
        #endregion

        #region Login methods

        /// <summary>
        /// First pre log-in state
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static LoginResponse PreLogin1(LoginRequest request)
        {
            var webRequest = WebRequest.Create(request.Url) as HttpWebRequest;

            // Browser-like headers and automatic gzip/deflate decompression, repeated in
            // PreLogin2, so the stream read below is already decompressed.
            webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0;)";
            webRequest.Accept = "*/*";
            webRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip, deflate";
            webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            webRequest.Headers[HttpRequestHeader.AcceptLanguage] = "en-us";
            WebResponse response = webRequest.GetResponse();

            // Each cookie comes back as the full "name=value" text from Set-Cookie, or empty when
            // the header lacks it or the server deletes it.
            var sessionId = GetCookie(response.Headers, "PHPSESSID");
            // VELDAVEX_SIGN is read only in this first step. PreLogin2 and Login pass it along from
            // the request.
            var veldavexSessionId = GetCookie(response.Headers, "VELDAVEX_SIGN");
            var sessionHash = GetCookie(response.Headers, "sessionhash");
            var dataStream = response.GetResponseStream();
            var reader = new StreamReader(dataStream, Encoding.ASCII);
            string respString = reader.ReadToEnd();
            response.Close();

            // The body is kept as Data so a parser such as LoginSiteParser can pull the
            // login_attempt_id and amember_login_timestamp form values out of it.
            var loginResponse = new LoginResponse(sessionId, sessionHash, respString);
            loginResponse.Encoding = Encoding.GetEncoding(1251);
            loginResponse.VeldavexSessionId = veldavexSessionId;

            return loginResponse;
        }

        /// <summary>
        /// Second pre-login step
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static LoginResponse PreLogin2(LoginRequest request)
        {
            var webRequest = WebRequest.Create(request.Url) as HttpWebRequest;

            webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0;)";
            webRequest.Accept = "*/*";
            webRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip, deflate";
            webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            webRequest.Headers[HttpRequestHeader.AcceptLanguage] = "en-us";
            WebResponse response = webRequest.GetResponse();

            // Cookies from this step are returned in place of those from PreLogin1; if the server
            // sends none, these are empty strings.
            var sessionId = GetCookie(response.Headers, "PHPSESSID");
            var sessionHash = GetCookie(response.Headers, "sessionhash");
            var dataStream = response.GetResponseStream();
            var reader = new StreamReader(dataStream, Encoding.ASCII);
            string respString = reader.ReadToEnd();
            response.Close();

            var loginResponse = new LoginResponse(sessionId, sessionHash, respString);
            loginResponse.Encoding = Encoding.GetEncoding(1251);
            // This step does not read VELDAVEX_SIGN from its response, so the value from step one is
            // kept.
            loginResponse.VeldavexSessionId = request.VeldavexSessionId;

            return loginResponse;
        }

        /// <summary>
        /// Performs the login and creates a new session
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static LoginResponse Login(LoginRequest request)
        {
            var webRequest = WebRequest.Create(request.Url) as HttpWebRequest;
            // SessionId and SessionHash already hold "name=value" pairs, so they can be placed
            // straight into the Cookie header.
            webRequest.Headers[HttpRequestHeader.Cookie] = request.SessionId + (!string.IsNullOrEmpty(request.SessionHash) ? "; " + request.SessionHash : string.Empty);
            webRequest.Referer = request.Url;
            webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0;)";

            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.Method = "POST";
            webRequest.Accept = "image/gif, image/jpeg, image/pjpeg, application/x-ms-application, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-ms-xbap, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-silverlight, application/x-shockwave-flash, */*";
            webRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip, deflate";
            webRequest.Headers[HttpRequestHeader.AcceptLanguage] = "en-us";
            // Sends the form body at once instead of waiting for a 100-Continue reply from the
            // server.
            webRequest.ServicePoint.Expect100Continue = false;

            // Builds the urlencoded form body, e.g.
            // amember_login_timestamp=1700&amember_login=a%40b.c&amember_pass=...&login_attempt_id=42&amember_redirect_url=...;
            // the user name, password and return URL are URL-encoded, while the two numbers are
            // written as they are.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("amember_login_timestamp={0}", request.LoginTimestamp);
            sb.AppendFormat("&amember_login={0}", HttpUtility.UrlEncode(request.Username));
            sb.AppendFormat("&amember_pass={0}", HttpUtility.UrlEncode(request.Password));
            sb.AppendFormat("&login_attempt_id={0}", request.LoginAttemptId);
            sb.AppendFormat("&amember_redirect_url={0}", HttpUtility.UrlEncode(request.Url));

            webRequest.AllowWriteStreamBuffering = true;
            var data = webRequest.GetRequestStream();
            // The count passed is sb.Length, which equals the ASCII byte count because
            // URL-encoding leaves only ASCII characters in the body.
            data.Write(Encoding.ASCII.GetBytes(sb.ToString()), 0, sb.Length);
            data.Close();

            WebResponse response = webRequest.GetResponse();
            var dataStream = response.GetResponseStream();
            var reader = new StreamReader(dataStream, Encoding.ASCII);
            var respString = reader.ReadToEnd();

            var loginResponse = new LoginResponse();
            // Session values are copied from the request, not from this response, so the caller
            // keeps the cookies gathered during pre-login.
            loginResponse.SessionId = request.SessionId;
            loginResponse.VeldavexSessionId = request.VeldavexSessionId;
            loginResponse.SessionHash = request.SessionHash;
            // GetCookie returns the full "expires=..." text; whenever DateTime.TryParse rejects
            // it, Expires falls back to now plus DefaultExpirationSpanDays, i.e. ten days ahead.
            loginResponse.Expires = SafeDateTimeParse(GetCookie(response.Headers, "expires"), DefaultExpirationSpanDays);
            // A login counts only with HTTP 200 and a non-empty VELDAVEX_SIGN from the pre-login step.
            // GetResponse already throws WebException on error statuses.
            loginResponse.LoggedIn = ((response as HttpWebResponse).StatusCode == HttpStatusCode.OK) &&
                                     !string.IsNullOrEmpty(loginResponse.VeldavexSessionId);
            response.Close();
           
            return loginResponse;
        }

        /// <summary>
        /// Logout of the site
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static LogoutResponse Logout(LogoutRequest request)
        {
            var webRequest = WebRequest.Create(request.Url) as HttpWebRequest;
            // Only request.SessionId is sent as the cookie header.
            webRequest.Headers["Cookie"] = request.SessionId;
            webRequest.Referer = request.Url;
            webRequest.ServicePoint.Expect100Continue = false;

            var response = webRequest.GetResponse() as HttpWebResponse;
            var logoutResponse = new LogoutResponse();
            // Error statuses throw WebException from GetResponse above; any status other than 200
            // that does not throw yields false.
            logoutResponse.LoggedOut = response.StatusCode == HttpStatusCode.OK;
            response.Close();

            return logoutResponse;
        }


        /// <summary>
        /// Retrieves the cookie value from the specified response headers
        /// </summary>
        /// <param name="cookies"></param>
        /// <returns></returns>
        private static string GetCookie(WebHeaderCollection cookies, string name)
        {
            // Matches name= followed by a run of characters other than '/', '\' and ';'. For a
            // header "sessionhash=ab12; path=/" the match is "sessionhash=ab12", and that whole
            // match, name included, is what gets returned.
            var pattern = name + "=(?<value>[^/\\;]+)";
            var cookieData = string.Empty;

            foreach (string k in cookies.Keys)
            {
                if (k == "Set-Cookie")
                {
                    var reg = new Regex(pattern);

                    // Matches are scanned in header order: a value of "deleted" is skipped with
                    // the result left empty, and the first other value is kept and ends the scan.
                    foreach (Match m in reg.Matches(cookies[k]))
                    {
                        // can't process server's attempt to delete
                        // a cookie ... as it rids of our session
                        if (m.Groups["value"].Value == "deleted")
                        {
                            cookieData = string.Empty;
                        }
                        else
                        {
                            cookieData = m.Value;
                            break;
                        }
                    }
                }

            }

            // Empty when no Set-Cookie header exists or only deleted values matched.
            return cookieData;
        }


        /// <summary>
        /// Parses the specified input but shifts its date if
        /// it can't be parsed
        /// </summary>
        /// <param name="input"></param>
        /// <param name="defaultExpirationSpanDays"></param>
        /// <returns></returns>
        public static DateTime SafeDateTimeParse(string input, int defaultExpirationSpanDays)
        {
            DateTime dt;
            // Parses with the current culture's rules; empty or unparseable input goes to the
            // fallback.
            var isParsed = DateTime.TryParse(input, out dt);

            if (!isParsed)
            {
                // Fallback is local now plus the given days, e.g. 10 gives a moment ten days after
                // the call.
                dt = DateTime.Now.AddDays(defaultExpirationSpanDays);
            }

            return dt;
        }

        #endregion

        #region Version
        /* Check if the client is current
         */

        /// <summary>
        /// Checks the version against the server
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static CheckVersionResponse CheckVersion(CheckVersionRequest request)
        {
            var asm = Assembly.GetExecutingAssembly();
            // The executing assembly's version is what is compared, so the result depends on the
            // version stamped on this library.
            var verCurrent = asm.GetName().Version;

            var verReq = WebRequest.Create(request.Url + "/GetLatestVersion") as HttpWebRequest;
            verReq.Referer = request.Url;

            verReq.ContentType = "application/x-www-form-urlencoded";
            verReq.Method = "POST";
            
            verReq.ServicePoint.Expect100Continue = false;

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("version={0}", verCurrent.ToString());

            verReq.AllowWriteStreamBuffering = true;
            var data = verReq.GetRequestStream();
            // sb.Length equals the byte count here because a version string is only ASCII digits
            // and dots.
            data.Write(Encoding.ASCII.GetBytes(sb.ToString()), 0, sb.Length);
            data.Close();

            WebResponse verResp = verReq.GetResponse();
            var dataStream = verResp.GetResponseStream();
            var reader = new StreamReader(dataStream, Encoding.ASCII);
            var respString = reader.ReadToEnd();
            verResp.Close();

            // Throws ApplicationException when the reply cannot be read, so CheckVersion then
            // returns no response.
            var verServer = GetVersion(respString);

            var version = new CheckVersionResponse();
            version.NewVersionAvailable = verServer > verCurrent;
            version.NewVersion = verServer;

            Logging.LogManager.Trace("Check version. Current version: " + verCurrent + " New version: " + verServer + " New version avail: " + version.NewVersionAvailable);

            return version;
        }

        private static Version GetVersion(string respString)
        {
            try
            {
                var xml = new XmlDocument();
                xml.LoadXml(respString);

                var val = xml["string"].InnerText;
                var ver = new Version(val);

                return ver;
            }
            catch (Exception exc)
            {
                var msg = "Unable to retrieve the latest version from the server.";
                Logging.LogManager.Error(msg);

                // The caught exception is kept as InnerException, after the message has been
                // logged.
                throw new ApplicationException(msg, exc);
            }
        }

        #endregion

        #endregion
    }
}
