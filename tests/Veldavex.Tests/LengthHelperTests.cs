using System;
using Veldavex.Business.Parser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Veldavex.Tests
{
    public class LengthHelperTests
    {
        [Fact]
        public void ParsesHoursAndMinutes()
        {
            Assert.Equal(new TimeSpan(3, 0, 0), LengthHelper.Parse("3 часа"));
            Assert.Equal(TimeSpan.FromMinutes(45), LengthHelper.Parse("45 минут"));
            Assert.Equal(TimeSpan.FromMinutes(61), LengthHelper.Parse("1 час 1 минут"));
        }

        [Fact]
        public void ParsesTheFormsOfItsExamples()
        {
            Assert.Equal(new TimeSpan(1, 31, 0), LengthHelper.Parse("1 час 31 минута"));
            Assert.Equal(new TimeSpan(2, 2, 0), LengthHelper.Parse("2 часа 2 минуты"));
            Assert.Equal(new TimeSpan(3, 3, 0), LengthHelper.Parse("3 час\u0061 3 минуты"));
        }

        [Fact]
        public void RejectsEmptyOddAndUnknownParts()
        {
            Assert.Throws<ArgumentNullException>(() => LengthHelper.Parse(""));
            Assert.Throws<ArgumentException>(() => LengthHelper.Parse("1 час 5"));
            Assert.Throws<ArgumentException>(() => LengthHelper.Parse("2 дня"));
        }
    }
}
