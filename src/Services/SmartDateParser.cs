/*
 * Turns free-form user input into a calendar date plus a display string in AppLanguage.DateFormat.
 * TryParse tries four stages in order and returns at the first success: all-digit shorthand split
 * by length, then two or three numbers separated by '/', '-' or '.', then exact matching against
 * eight AppLanguage formats, and finally general parsing under the AppLanguage culture and then
 * the invariant culture. The first two stages fill missing parts from today's date and pass
 * through TryValidateAndSet, which limits years to 1900–2100. The last two stages keep only the
 * date part.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Zalroren.Localization;

namespace Zalroren.Services
{
    /// <summary>
    /// Smart date parser detecting both absolute and relative numeric/regional dates (e.g. "1-5", "010126", "23/05/2026", "Maandag", "Tomorrow").
    /// </summary>
    public static class SmartDateParser
    {
        /// <summary>
        /// Attempts to parse a user-entered string into a valid DateTime instance and formatted string based on active language.
        /// </summary>
        public static bool TryParse(string text, out DateTime resultDate, out string formatted)
        {
            resultDate = default;
            // On failure formatted holds AppLanguage.Default and resultDate holds
            // default(DateTime).
            formatted = AppLanguage.Default;

            if (string.IsNullOrWhiteSpace(text)) return false;

            text = text.Trim();
            var today = DateTime.Today;
            // Parts the input leaves out come from today: "15" becomes the 15th of the current
            // month and year.
            int day = today.Day;
            int month = today.Month;
            int year = today.Year;

            // 1. Handle purely numeric styles (e.g. "1", "10", "105", "1015", "101026", "10102026")
            if (text.All(char.IsDigit))
            {
                int len = text.Length;
                int parsedDay = day;
                int parsedMonth = month;
                int parsedYear = year;

                try
                {
                    if (len == 1)
                    {
                        parsedDay = int.Parse(text);
                    }
                    else if (len == 2)
                    {
                        parsedDay = int.Parse(text);
                    }
                    else if (len == 3)
                    {
                        // Three digits are a two-digit day plus a one-digit month: "105" is day
                        // 10, month 5.
                        parsedDay = int.Parse(text.Substring(0, 2));
                        parsedMonth = int.Parse(text.Substring(2, 1));
                    }
                    else if (len == 4)
                    {
                        // "1015" is day 10, month 10 of the current year.
                        parsedDay = int.Parse(text.Substring(0, 2));
                        parsedMonth = int.Parse(text.Substring(2, 2));
                    }
                    else if (len == 5)
                    {
                        // "10526" is day 10, month 5, year 2026.
                        parsedDay = int.Parse(text.Substring(0, 2));
                        parsedMonth = int.Parse(text.Substring(2, 1));
                        parsedYear = 2000 + int.Parse(text.Substring(3, 2));
                    }
                    else if (len == 6)
                    {
                        // "101026" is day 10, month 10, year 2026; two-digit years always land in
                        // 2000–2099.
                        parsedDay = int.Parse(text.Substring(0, 2));
                        parsedMonth = int.Parse(text.Substring(2, 2));
                        parsedYear = 2000 + int.Parse(text.Substring(4, 2));
                    }
                    else if (len == 8)
                    {
                        parsedDay = int.Parse(text.Substring(0, 2));
                        parsedMonth = int.Parse(text.Substring(2, 2));
                        parsedYear = int.Parse(text.Substring(4, 4));
                    }
                    else
                    {
                        // Lengths of 7 and of more than 8 digits are rejected.
                        return false;
                    }

                    // An impossible date fails here: "3102" gives day 31 of month 2, which
                    // DaysInMonth rejects.
                    if (TryValidateAndSet(parsedYear, parsedMonth, parsedDay, out DateTime validDate))
                    {
                        resultDate = validDate;
                        formatted = validDate.ToString(AppLanguage.DateFormat);
                        return true;
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }

            // 2. Handle delimited numbers (e.g. "1/5", "01.05", "2026-05-23")
            var parts = text.Split(new[] { '/', '-', '.' }, StringSplitOptions.RemoveEmptyEntries);
            // Two parts are read as day then month in the current year: "1/5" is 1 May. If
            // validation fails, control falls through to the format stages.
            if (parts.Length == 2 && int.TryParse(parts[0], out int d1) && int.TryParse(parts[1], out int m1))
            {
                if (TryValidateAndSet(year, m1, d1, out DateTime validDate2))
                {
                    resultDate = validDate2;
                    formatted = validDate2.ToString(AppLanguage.DateFormat);
                    return true;
                }
            }
            else if (parts.Length == 3)
            {
                // A four-character first part means year-month-day order, as in "2026-05-23".
                if (parts[0].Length == 4 && int.TryParse(parts[0], out int y3) && int.TryParse(parts[1], out int m3) && int.TryParse(parts[2], out int d3))
                {
                    // YYYY-MM-DD
                    if (TryValidateAndSet(y3, m3, d3, out DateTime validDate3))
                    {
                        resultDate = validDate3;
                        formatted = validDate3.ToString(AppLanguage.DateFormat);
                        return true;
                    }
                }
                else if (int.TryParse(parts[0], out int a1) && int.TryParse(parts[1], out int a2) && int.TryParse(parts[2], out int a3))
                {
                    // DD/MM/YYYY or DD.MM.YYYY
                    if (a3 < 100) a3 += 2000;
                    // A two-digit year has had 2000 added, so "23.05.26" becomes 2026-05-23; a
                    // three-digit year is left as it is and fails the year range.
                    if (TryValidateAndSet(a3, a2, a1, out DateTime validDate4))
                    {
                        resultDate = validDate4;
                        formatted = validDate4.ToString(AppLanguage.DateFormat);
                        return true;
                    }
                }
            }

            // 3. Match against matching local date formats in the active languages configuration context
            string[] customFormats = {
                AppLanguage.DateFormat, AppLanguage.DateFormat_Alt1, AppLanguage.DateFormat_Alt2, 
                AppLanguage.DateFormat_Alt3, AppLanguage.DateFormat_Alt4, AppLanguage.DateFormat_Alt5, 
                AppLanguage.DateFormat_Alt6, AppLanguage.DateFormat_Alt7
            };

            // The formats are matched with InvariantCulture, so any month or day names in them
            // must be in invariant-culture form.
            if (DateTime.TryParseExact(text, customFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dExact))
            {
                // .Date drops any time part that a matched format may carry.
                resultDate = dExact.Date;
                formatted = resultDate.ToString(AppLanguage.DateFormat);
                return true;
            }

            // 4. Fall back to DateTime.TryParse using localized and invariant culture settings
            if (DateTime.TryParse(text, CultureInfo.GetCultureInfo(AppLanguage.CultureInfoName), DateTimeStyles.None, out DateTime dGen) ||
                DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out dGen))
            {
                // This stage does not go through TryValidateAndSet, so dates outside 1900–2100 can
                // be accepted here.
                resultDate = dGen.Date;
                formatted = resultDate.ToString(AppLanguage.DateFormat);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Month is checked before DaysInMonth is called because DaysInMonth throws for a month
        /// outside 1–12.
        /// </summary>
        private static bool TryValidateAndSet(int year, int month, int day, out DateTime validDate)
        {
            validDate = default;
            if (year < 1900 || year > 2100 || month < 1 || month > 12) return false;
            int daysInMonth = DateTime.DaysInMonth(year, month);
            if (day < 1 || day > daysInMonth) return false;

            // All parts are checked above, so this constructor call cannot throw.
            validDate = new DateTime(year, month, day);
            return true;
        }
    }
}
