/*
 * Fronts a video site's pages and a version web service for callers such as a UI, passing session
 * work to the shared SessionManager. Each fetch method builds a page URL, wraps it in a request
 * object, gets a response through HttpFacade, and hands it to a parser that ParserStrategy picks
 * by page kind. Dispose ends any authenticated session. Session calls act on the one
 * SessionManager.Instance, so every SiteManager shares the same login state.
 */
using System;
using System.Collections.Generic;
using Veldavex.Business.Model;
using Veldavex.Business.Session;
using Veldavex.Business.Facade;
using Veldavex.Business.Parser;
using Veldavex.Business.Services;

namespace Veldavex.Business
{
    /// <summary>
    /// High Business Class To Communicate To Site
    /// </summary>
    public class SiteManager : IDisposable
    {

        #region Properties

        #region Constants
        /// <summary>
        /// Base page addresses; the day, news and TV schedule pages take an id query built by the
        /// fetch methods below.
        /// </summary>
        private const string SiteDayUrl = "http://www.russiantvonline.com/index.php";
        private const string SiteNewsUrl = "http://www.russiantvonline.com/videonews.php";
        private const string SiteTvProgUrl = "http://www.russiantvonline.com/tvprogramms.php";
        private const string VeldavexWebServiceUrl= "http://www.versionhost.example/veldavex/rtvowebservice.asmx";
        #endregion

        /// <summary>
        /// Shared instance created when the class is first used; the class also has a public
        /// constructor, so other instances can exist, but they share the same session.
        /// </summary>
        public static SiteManager Instance = new SiteManager();

        #endregion

        #region Destructor

        /// <summary>
        /// The finalizer calls Dispose(false), which does nothing, so a logout happens only through
        /// an explicit Dispose.
        /// </summary>
        ~SiteManager()
        {
            Dispose(false);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Virtual Dispose

        /// <summary>
        /// Logout runs only when disposing is true, because in the finalizer path the session
        /// objects may already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logout();
            }
        }

        #endregion
        #region Login/Logout/Session

        public bool Login(string userName, string password)
        {
            SessionManager  manager = SessionManager.Instance;

            // Ends any current session first, so a failed login leaves the user logged out rather
            // than still signed in under the earlier account.
            Logout();

            return manager.Login(userName, password);
        }

        public void Logout()
        {
            SessionManager manager = SessionManager.Instance;

            // Checks authentication first so SessionManager.Logout is called only when there is a
            // session to end.
            bool loggedIn = manager.IsAuthenticated;
            if (loggedIn)
            {
                manager.Logout();
            }
        }

        public void LoadSession()
        {
            SessionManager manager = SessionManager.Instance;

            // Any exception from loading is caught and dropped, so the caller cannot tell a
            // missing or unreadable session from a loaded one.
            try
            {
                manager.LoadSession();
            }
            catch (Exception)
            {
            }
        }

        public void SaveSession()
        {
            SessionManager manager = SessionManager.Instance;

            // As with LoadSession, a save failure is caught and not reported to the caller.
            try
            {
                manager.SaveSession();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get News
        /// </summary>
        public ProgramDefList GetNews(DateTime day)
        {
            // The id is the letter D followed by the date as yyyyMMdd, picking that day's news
            // page.
            string url = String.Format("{0}?id=D{1:yyyyMMdd}", SiteNewsUrl, day);
            SiteDayRequest request = new SiteDayRequest(day, url);

            SiteDayResponse result = HttpFacade.GetData(request);

            // The Day parser also reads news pages, so news and day listings come back as the same
            // ProgramDefList shape.
            ISiteParser parser = ParserStrategy.CreateParser(SiteParserType.Day);
            ProgramDefList programs = parser.Parse(result) as ProgramDefList;

            return programs;
        }

        /// <summary>
        /// Get Latest News Today
        /// </summary>
        public ProgramDefList GetLatestNews()
        {
            // No id is added, so the site serves its default news page; today's date goes only
            // into the request object.
            SiteDayRequest request = new SiteDayRequest(DateTime.Now.Date, SiteNewsUrl);

            SiteDayResponse result = HttpFacade.GetData(request);

            ISiteParser parser = ParserStrategy.CreateParser(SiteParserType.Day);
            ProgramDefList programs = parser.Parse(result) as ProgramDefList;

            return programs;
        }


        /// <summary>
        /// Get Day
        /// </summary>
        public ProgramDefList GetDay(DateTime day)
        {
            // Same id scheme as GetNews, but against the day page.
            string url = String.Format("{0}?id=D{1:yyyyMMdd}", SiteDayUrl, day);
            SiteDayRequest request = new SiteDayRequest(day, url);

            SiteDayResponse result = HttpFacade.GetData(request);

            ISiteParser parser = ParserStrategy.CreateParser(SiteParserType.Day);
            ProgramDefList programs = parser.Parse(result) as ProgramDefList;

            return programs;
        }

        /// <summary>
        /// Get Tv Program
        /// </summary>
        public ProgramDefList GetTvProgram(DateTime day)
        {
            string url = String.Format("{0}?id=D{1:yyyyMMdd}", SiteTvProgUrl, day);
            SiteDayRequest request = new SiteDayRequest(day, url);

            SiteDayResponse result = HttpFacade.GetData(request);

            // The schedule page uses the TvProg parser, unlike the other dated pages.
            ISiteParser parser = ParserStrategy.CreateParser(SiteParserType.TvProg);
            ProgramDefList programs = parser.Parse(result) as ProgramDefList;

            return programs;
        }

        /// <summary>
        /// Get Latest
        /// </summary>
        /// <param name="paging">Starting number and number of programs requested</param>
        public ProgramDefList GetLatest(PagingInformation paging)
        {
            ProgramDefList result = new ProgramDefList();
            // current is the id of the next item to fetch, starting from the paging start number.
            int totalCount = 0, current = paging.StartingNumber;
            int requested = paging.NumberRequested;
            while (totalCount < requested)
            {
                // The id here is a plain number, not a D-prefixed date.
                string url = String.Format("{0}?id={1}", SiteDayUrl, current);

                ISiteParser parser = ParserStrategy.CreateParser(SiteParserType.Day);

                // The same paging object goes to every request; only the URL moves forward.
                SiteLatestRequest request = new SiteLatestRequest(url, paging);
                SiteLatestResponse response = HttpFacade.GetData(request);
                ProgramDefList parsedResult = parser.Parse(response) as ProgramDefList;
                // With 10 requested and 6 already taken, this gives 4, so a page of 8 adds only 4
                // and the loop then ends with 10.
                int remainingCount = (totalCount < requested ? requested - totalCount : 0);
                int addCount = Math.Min(parsedResult.Count, remainingCount);

                // A page with no items ends the loop early, so the result can hold fewer items
                // than requested.
                if (addCount == 0)
                    break;

                result.AddRange(parsedResult.GetRange(0, addCount));
                totalCount += addCount;
                // Advances the id by the number of items taken, so the next request begins after
                // them.
                current += addCount;
            }

            return result;
        }

        /// <summary>
        /// Get Live Programs
        /// </summary>
        public ProgramDefList GetLive()
        {
            // Live programs are read from the undated day page with a separate Live parser.
            SiteDayRequest request = new SiteDayRequest(DateTime.Today, SiteDayUrl);

            SiteDayResponse result = HttpFacade.GetData(request);

            ISiteParser parser = ParserStrategy.CreateParser(SiteParserType.Live);
            ProgramDefList programs = parser.Parse(result) as ProgramDefList;
            return programs; 
        }

        /// <summary>
        /// Check Version
        /// </summary>
        public string CheckVersion()
        {
            CheckVersionRequest request = null;
            CheckVersionResponse response = null;
            // Only ApplicationException is caught; other exception types from the version check
            // reach the caller.
            try
            {
                request = new CheckVersionRequest(VeldavexWebServiceUrl);
                response = HttpFacade.CheckVersion(request);
                if (response.NewVersionAvailable)
                {
                    return response.NewVersion.ToString();
                }
            }
            catch (ApplicationException)
            {
            }

            // An empty string means no newer version was reported or the check failed with an
            // ApplicationException.
            return String.Empty;
        }

        #endregion


        #region Properties

        /// <summary>
        /// IsAuthenticated
        /// </summary>
        public bool IsAuthenticated
        {
            // Reads the shared SessionManager state, so it reflects logins made through any
            // SiteManager.
            get
            {
                SessionManager manager = SessionManager.Instance;

                return manager.IsAuthenticated;
            }
        }

        #endregion
    }
}
