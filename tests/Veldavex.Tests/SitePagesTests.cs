/*
 * Checks how SiteManager parses each kind of site page into ProgramDef lists, using the data that
 * the shared fixture serves from site.xml. The expected counts, names, times and URLs come from
 * that file. None of the tests log in.
 */
using System;
using System.Linq;
using Veldavex.Business;
using Veldavex.Business.Model;
using Xunit;

namespace Veldavex.Tests
{
    /// <summary>
    /// Joining the collection sets up the fixture's proxy before these tests send any request.
    /// </summary>
    [Collection("Site")]
    public class SitePagesTests
    {
        private readonly SiteManager _site = SiteManager.Instance;

        [Fact]
        public void GetDayReadsEveryProgrammeOfTheDay()
        {
            ProgramDefList programs = _site.GetDay(DateTime.Today);

            Assert.Equal(9, programs.Count);
            // Single also checks that the name occurs only once on the page; the start time is
            // 07:00 today and the length is 2 h 2 min.
            ProgramDef morning = programs.Single(p => p.Name == "Доброе утро");
            Assert.Equal(DateTime.Today.AddHours(7), morning.Date);
            Assert.Equal("http://www.russiantvonline.com/img/p01.jpg", morning.ImageUrl);
            Assert.Equal("http://www.russiantvonline.com/video/p01.rm", morning.VideoUrl);
            Assert.Equal(new TimeSpan(2, 2, 0), morning.Length);
            // The description lines are joined with CRLF.
            Assert.Equal("Утренний канал.\r\nНовости, погода и гости студии.\r\nВедущие отвечают на вопросы зрителей.", morning.Description);
        }

        [Fact]
        public void GetNewsReadsTheDayAndTheLatestNews()
        {
            ProgramDefList yesterday = _site.GetNews(DateTime.Today.AddDays(-1));
            // The names are sorted before the comparison, so the check does not depend on the
            // order in which the page lists them.
            Assert.Equal(new[] { "Новости. Утренний выпуск", "Вести. Вечерний выпуск" }, yesterday.Select(p => p.Name).OrderByDescending(n => n));
            Assert.All(yesterday, p => Assert.Equal(DateTime.Today.AddDays(-1), p.Date.Date));

            ProgramDefList latest = _site.GetLatestNews();
            // The latest-news list has five entries, and the first one is given a length of 25
            // minutes.
            Assert.Equal(5, latest.Count);
            Assert.Equal("Сегодня. Вечерний выпуск", latest[0].Name);
            Assert.Equal(TimeSpan.FromMinutes(25), latest[0].Length);
        }

        [Fact]
        public void GetTvProgramReadsChannelAndBothUrls()
        {
            ProgramDefList programs = _site.GetTvProgram(DateTime.Today.AddDays(-2));

            Assert.Equal(9, programs.Count);
            ProgramDef football = programs.Single(p => p.Name == "Футбол. Лига чемпионов");
            Assert.Equal("Спорт", football.Channel);
            Assert.Equal(DateTime.Today.AddDays(-2).AddHours(22), football.Date);
            Assert.Equal("http://www.russiantvonline.com/video/p27.rm", football.VideoUrl);
            // TV-programme entries carry a channel and two video URLs, a standard one and a
            // high-resolution one.
            Assert.Equal("http://www.russiantvonline.com/video/p27_hq.rm", football.HighResVideoUrl);
        }

        [Fact]
        public void GetLatestSpansPagesAndTakesOnlyWhatWasAsked()
        {
            ProgramDefList programs = _site.GetLatest(new PagingInformation(0, 25));

            Assert.Equal(25, programs.Count);
            // Distinct URLs show that no entry is repeated when the result is gathered from more
            // than one page, and the next check requires the dates to be newest first.
            Assert.Equal(25, programs.Select(p => p.VideoUrl).Distinct().Count());
            Assert.Equal(programs.OrderByDescending(p => p.Date).Select(p => p.Date), programs.Select(p => p.Date));
            Assert.Equal("События", programs[0].Name);
        }

        [Fact]
        public void GetLatestStopsOnAnEmptyPage()
        {
            ProgramDefList programs = _site.GetLatest(new PagingInformation(20, 50));

            // Asking for 50 entries gives only 7, because reading stops at an empty page instead
            // of failing.
            Assert.Equal(7, programs.Count);
            Assert.Equal("Играй, гармонь", programs.Last().Name);
        }

        [Fact]
        public void GetLiveReadsTheLiveChannels()
        {
            ProgramDefList channels = _site.GetLive();

            Assert.Equal(new[] { "Первый канал", "Россия", "НТВ" }, channels.Select(c => c.Name));
            Assert.Equal("rtsp://live.russiantvonline.com/ntv.rm", channels[2].VideoUrl);
            // Live channels have no start time of their own, so each one is dated today at
            // midnight.
            Assert.All(channels, c => Assert.Equal(DateTime.Today, c.Date));
        }

        [Fact]
        public void ABadLengthLineKeepsTheProgrammeWithZeroLength()
        {
            ProgramDef news = _site.GetDay(DateTime.Today).Single(p => p.Name == "Вести");

            // A length line that cannot be read gives a zero length, and the programme and its
            // description are still kept.
            Assert.Equal(TimeSpan.Zero, news.Length);
            Assert.Equal("Вечерний выпуск.\r\nНовости регионов.\r\nСпорт и культура.", news.Description);
        }

        [Fact]
        public void FiveLinesOrFewerGiveNoDescription()
        {
            ProgramDef late = _site.GetDay(DateTime.Today).Single(p => p.Name == "События");

            // The length is still read even though the description is empty.
            Assert.Equal(string.Empty, late.Description);
            Assert.Equal(TimeSpan.FromMinutes(25), late.Length);
        }
    }
}
