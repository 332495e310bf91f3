/*
 * Tests login, logout, saved sessions, the version check and settings persistence on the shared
 * SiteManager singleton, whose requests the "Site" fixture sends to a local SiteServer. Each test
 * starts logged out, because Dispose logs out after every test. Server-side effects are checked
 * through the fixture's LoggedInCount, which counts the sessions the server holds.
 */
using System;
using System.Net;
using Veldavex.Business;
using Veldavex.Business.Configuration;
using Veldavex.Business.Model;
using Veldavex.Business.Persistence;
using Xunit;

namespace Veldavex.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share a single SiteFixture and run one after another, which
    /// they must do because all of them use the same SiteManager.Instance.
    /// </summary>
    [Collection("Site")]
    public class SessionTests : IDisposable
    {
        private readonly SiteFixture _fixture;
        private readonly SiteManager _site = SiteManager.Instance;

        public SessionTests(SiteFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            // Logging out here keeps a session from one test out of the next; calling it when
            // already logged out is harmless, as LogoutWhenLoggedOutDoesNothing shows.
            _site.Logout();
        }

        [Fact]
        public void LoginOpensASessionThatLogoutEnds()
        {
            Assert.True(_site.Login("viewer", "tvonline"));
            Assert.True(_site.IsAuthenticated);
            Assert.Equal(1, _fixture.Server.LoggedInCount);
            Assert.Equal(9, _site.GetDay(DateTime.Today).Count);

            _site.Logout();

            Assert.False(_site.IsAuthenticated);
            Assert.Equal(0, _fixture.Server.LoggedInCount);
        }

        [Fact]
        public void ASavedSessionIsLoadedAgain()
        {
            _site.Login("viewer", "tvonline");
            // The session is written to storage and the in-memory session is then dropped, so
            // LoadSession can only succeed by reading it back.
            _site.SaveSession();
            _site.Logout();

            _site.LoadSession();

            Assert.True(_site.IsAuthenticated);
        }

        [Fact]
        public void AnExpiredSavedSessionIsNotRestored()
        {
            // A session is written straight to isolated storage with an expiry one minute in the
            // past, so LoadSession must reject it on its expiry alone.
            PersistanceManager.Instance.SaveIsolatedStorage(new SessionDef
            {
                SessionId = "PHPSESSID=old",
                Expires = DateTime.Now.AddMinutes(-1)
            });

            _site.LoadSession();

            Assert.False(_site.IsAuthenticated);
        }

        [Fact]
        public void EmptyOrRefusedCredentialsLeaveTheViewerLoggedOut()
        {
            // An empty user name or a null password returns false, and no session is opened on the
            // server.
            Assert.False(_site.Login("", "tvonline"));
            Assert.False(_site.Login("viewer", null));
            Assert.Equal(0, _fixture.Server.LoggedInCount);

            _site.Login("viewer", "tvonline");
            // A refused password throws WebException rather than returning false, and the session
            // opened just before is gone as well.
            Assert.Throws<WebException>(() => _site.Login("viewer", "wrong"));

            Assert.False(_site.IsAuthenticated);
            Assert.Equal(0, _fixture.Server.LoggedInCount);
        }

        [Fact]
        public void LogoutWhenLoggedOutDoesNothing()
        {
            _site.Logout();
            _site.Logout();

            Assert.False(_site.IsAuthenticated);
        }

        [Fact]
        public void CheckVersionReportsOnlyANewerVersion()
        {
            Version current = typeof(SiteManager).Assembly.GetName().Version;
            try
            {
                _fixture.Server.LatestVersion = new Version(current.Major + 1, 0, 0, 0).ToString();
                Assert.Equal(_fixture.Server.LatestVersion, _site.CheckVersion());

                _fixture.Server.LatestVersion = current.ToString();
                Assert.Equal(string.Empty, _site.CheckVersion());
            }
            finally
            {
                // The server's version is reset so that later tests see no newer version.
                _fixture.Server.LatestVersion = current.ToString();
            }
        }

        [Fact]
        public void SettingsAreKeptAcrossRuns()
        {
            ConfigurationManager.Instance.Settings.CheckVersion = false;
            ConfigurationManager.Instance.SaveSettings();
            try
            {
                // A new ConfigurationManager starts with CheckVersion true, and only LoadSettings
                // reads the saved false value.
                var nextRun = new ConfigurationManager();
                Assert.True(nextRun.Settings.CheckVersion);

                nextRun.LoadSettings();

                Assert.False(nextRun.Settings.CheckVersion);
            }
            finally
            {
                // The default is saved back so that other runs start with the version check turned
                // on.
                ConfigurationManager.Instance.Settings.CheckVersion = true;
                ConfigurationManager.Instance.SaveSettings();
            }
        }
    }
}
