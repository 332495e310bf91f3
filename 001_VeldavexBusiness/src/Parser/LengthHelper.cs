/*
 * Turns a Russian duration text made of number and unit pairs into a TimeSpan, adding hours and
 * minutes as it goes. The input is split on spaces. An odd token count or an unknown unit word is
 * logged and then rejected with ArgumentException.
 */
using System;
using Veldavex.Business.Logging;

namespace Veldavex.Business.Parser
{
    public class LengthHelper
    {
        
        public static TimeSpan Parse(string value)
        {
            // from examples:
            // 1 час 31 минута
            // 2 часа 2 минуты
            // 3 часа 3 минуты

            if (string.IsNullOrEmpty(value))
            {
                LogManager.Error("Parse error, empty value");
                // Both null and the empty string end up here.
                throw new ArgumentNullException("value");
            }

            char[] separators = new[] { ' ' };
            string[] parts = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            // Reached by a string of only spaces, which splits into no tokens.
            if (parts.Length == 0)
            {
                string error = string.Format("Invalud value {0}", value);
                LogManager.Error("Parse error: " + error);
                throw new ArgumentException(error);
            }
            if (parts.Length % 2 == 1)
            {
                string error = string.Format("Invalud value {0}", value);
                LogManager.Error("Parse error: " + error);
                throw new ArgumentException(error);
            }

            TimeSpan total = TimeSpan.Zero;
            // Every token is visited, but only tokens that start with a digit act, each reading
            // its unit from the next token. For example, "2 часа 2 минуты" adds 2 hours at index 0
            // and 2 minutes at index 2, giving 2:02, while the unit tokens at indexes 1 and 3 are
            // skipped.
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string valuePart = parts[i];
                if (char.IsDigit(valuePart, 0))
                {
                    string descPart = parts[i + 1];
                    switch(descPart)
                    {
                        case HourString:
                        case PluralHourString:
                        case PluralHourStringLatin:
                            // int.Parse throws FormatException when a digit-led token holds other
                            // characters, such as "3x".
                            int hours = int.Parse(valuePart);
                            total = total.Add(TimeSpan.FromHours(hours));
                            break;

                        case MinString:
                        case MinuteString:
                        case PluralMinuteString:
                            int minutes = int.Parse(valuePart);
                            total = total.Add(TimeSpan.FromMinutes(minutes));
                            break;

                        default:
                            string error = string.Format("Invalid part '{0}' found in the value {1}", descPart, value);
                            LogManager.Error(error);
                            throw new ArgumentException(error);
                    }
                }
            }

            return total;
        }

        

        private const string HourString = "час";
        private const string PluralHourString = "часа";
        private const string PluralHourStringLatin = "часa"; // some strings from rtv have 'a' in latin (use Hexid to hack and note there's a difference)
        private const string MinString = "минут";
        private const string MinuteString = "минута";
        private const string PluralMinuteString = "минуты";
    }
}
