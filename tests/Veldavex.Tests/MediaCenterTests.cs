using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;
using Veldavex.Business;
using Veldavex.Business.Configuration;
using Veldavex.Presentation.MediaCenter;
using Xunit;

namespace Veldavex.Tests
{
    [Collection("Site")]
    public class MediaCenterTests
    {
        private const string VersionMessage = "Для системы Windows Media Center выпущена новая версия.";

        private readonly SiteFixture _fixture;
        private readonly StringWriter _dialogs = new StringWriter();

        public MediaCenterTests(SiteFixture fixture)
        {
            _fixture = fixture;
        }

        private List<MenuCategory> Launch()
        {
            var addIn = new MyAddIn();
            addIn.Initialize(new Dictionary<string, object>(), new Dictionary<string, object>());
            addIn.Launch(new AddInHost(new MediaCenterEnvironment(_dialogs)));
            return (List<MenuCategory>)HistoryOrientedPageSession.Current.Properties["Categories"];
        }

        private static ProgramPage Open(MenuCategory category)
        {
            category.Invoke();
            Assert.EndsWith("/ProgramListPage", HistoryOrientedPageSession.Current.Source);
            return (ProgramPage)HistoryOrientedPageSession.Current.Properties["Page"];
        }

        private static IEnumerable<string> Names(IList content)
        {
            return content.Cast<ProgramItem>().Select(item => item.ProgramName);
        }

        [Fact]
        public void LaunchShowsTheMenuWithBothExperiences()
        {
            List<MenuCategory> categories = Launch();

            Assert.EndsWith("/Menu", HistoryOrientedPageSession.Current.Source);
            Assert.Equal(new[] { "Передачи", "Эфир" }, categories.Select(c => c.Title));
            Assert.Equal(string.Empty, _dialogs.ToString());
        }

        [Fact]
        public void LaunchTellsOfANewerVersionOnlyWhileTheCheckIsOn()
        {
            Version current = typeof(SiteManager).Assembly.GetName().Version;
            _fixture.Server.LatestVersion = new Version(current.Major + 1, 0).ToString();
            try
            {
                ConfigurationManager.Instance.Settings.CheckVersion = false;
                ConfigurationManager.Instance.SaveSettings();
                Launch();
                Assert.Equal(string.Empty, _dialogs.ToString());

                ConfigurationManager.Instance.Settings.CheckVersion = true;
                ConfigurationManager.Instance.SaveSettings();
                Launch();
                Assert.Contains("[АйТВ Онлайн] " + VersionMessage, _dialogs.ToString());
            }
            finally
            {
                _fixture.Server.LatestVersion = current.ToString();
                ConfigurationManager.Instance.Settings.CheckVersion = true;
                ConfigurationManager.Instance.SaveSettings();
            }
        }

        [Fact]
        public void ProgramsShowTodaysGuideFilteredByTheChosenChannel()
        {
            ProgramPage page = Open(Launch()[0]);

            Assert.Equal("Передачи", page.Description);
            Assert.Equal(DateTime.Today, page.ProgramDate);
            Assert.Equal(9, page.Content.Count);
            Assert.Equal(new[] { "Первый", "Россия", "Спорт", "ТВЦ", "НТВ" }, page.Filters.Options.Cast<Filter>().Select(f => f.Description));

            page.Filters.Chosen = page.Filters.Options[2];

            Assert.Equal(new[] { "Футбол. Обзор тура" }, Names(page.Content));
        }

        [Fact]
        public void ProgramsPageThroughDaysKeepingTheChannelAndNeverPastToday()
        {
            ProgramPage page = Open(Launch()[0]);
            page.Filters.Chosen = page.Filters.Options[2];

            page.RaiseNextPage();
            Assert.Equal(DateTime.Today.AddDays(-1), page.ProgramDate);
            Assert.Equal(new[] { "Хоккей. КХЛ" }, Names(page.Content));

            page.RaisePreviousPage();
            page.RaisePreviousPage();
            Assert.Equal(DateTime.Today, page.ProgramDate);
            Assert.Equal(new[] { "Футбол. Обзор тура" }, Names(page.Content));
        }

        [Fact]
        public void LiveShowsTheLiveChannels()
        {
            ProgramPage page = Open(Launch()[1]);

            Assert.Equal("Эфир", page.Description);
            Assert.Equal(new[] { "Первый канал", "Россия", "НТВ" }, Names(page.Content));
        }
    }
}
