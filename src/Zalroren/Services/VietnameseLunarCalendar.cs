/*
 * Converts a Gregorian date to a Vietnamese lunar date with approximate astronomical formulas
 * evaluated at a fixed offset of 7 hours. ConvertSolarToLunar turns the date into a day number,
 * finds the new moon that starts its month, and finds the month-11 starts before and after it with
 * SunLongitudeOfDay. Months are counted from the earlier start; when the two starts are more than
 * 365 days apart the year has 13 months and LeapmonthOfYear picks the repeated one.
 */
using System;
using V = aua.ben;

namespace Zalroren.Services
{
    /// <summary>
    /// Công cụ chuyển đổi Dương lịch sang Âm lịch Việt Nam.
    /// Tính toán theo thuật toán thiên văn, không cần file dữ liệu.
    /// </summary>
    public static class VietnameseLunarCalendar
    {
        public readonly struct LunarDate
        {
            public int Day { get; }
            public int Month { get; }
            public int Year { get; }
            public bool IsLeap { get; }

            public LunarDate(int day, int month, int year, bool isLeap)
            {
                Day = day;
                Month = month;
                Year = year;
                IsLeap = isLeap;
            }

            /// <summary>
            /// Hiển thị dạng ngắn: 15/8 hoặc 15/8N (nếu là tháng nhuận)
            /// </summary>
            public string ShortDisplay => $"{Day}/{Month}{(IsLeap ? "N" : "")}";

            /// <summary>
            /// Hiển thị dạng đầy đủ gồm ngày, tháng (kèm nhuận nếu có) và năm
            /// </summary>
            public string FullDisplay => $"{Day}/{Month}{(IsLeap ? " nhuận" : "")}/{Year}{V.asP()}";
        }

        private const double PI = Math.PI;

        public static LunarDate ConvertSolarToLunar(DateTime solarDate)
        {
            int dd = solarDate.Day;
            int mm = solarDate.Month;
            int yy = solarDate.Year;

            int dayNumber = jdFromDate(dd, mm, yy);
            // New-moon index estimated as days since a fixed reference day divided by the mean
            // lunation length; it can be one too low, so the next new moon is tried first and the
            // previous one used if it falls after the date.
            int k = (int)Math.Floor((dayNumber - 2415021.076998695) / 29.530588853);
            
            int monthStart = NewMoon(k + 1, 7);
            if (monthStart > dayNumber)
            {
                monthStart = NewMoon(k, 7);
            }

            // a11 and b11 become the month-11 starts around monthStart: if this year's is not yet
            // reached the previous year's is used and the year is yy, otherwise the next year's
            // and yy + 1.
            int a11 = SunLongitudeOfDay(yy, 7);
            int b11 = a11;
            int y;

            if (a11 >= monthStart)
            {
                y = yy;
                a11 = SunLongitudeOfDay(yy - 1, 7);
            }
            else
            {
                y = yy + 1;
                b11 = SunLongitudeOfDay(yy + 1, 7);
            }

            int day = dayNumber - monthStart + 1;
            // Whole months since a11 at about 29 days each; diff 0 gives month 11, 1 gives 12, and
            // 2 gives 13, which wraps to 1.
            int diff = (int)Math.Round((monthStart - a11) / 29.0);
            bool isLeap = false;
            int lunarMonth = diff + 11;

            // Năm có tháng nhuận
            if (b11 - a11 > 365)
            {
                // The month at leapMonthDiff reuses its predecessor's number: with leapMonthDiff
                // 5, diffs 4 and 5 both give 15, wrapped to 3, and only diff 5 is marked leap.
                int leapMonthDiff = LeapmonthOfYear(a11, 7);
                if (diff >= leapMonthDiff)
                {
                    lunarMonth = diff + 10;
                    if (diff == leapMonthDiff)
                    {
                        isLeap = true;
                    }
                }
            }

            if (lunarMonth > 12)
            {
                lunarMonth -= 12;
            }
            // Months 11 and 12 reached within four months of a11 keep the earlier lunar year
            // number.
            if (lunarMonth >= 11 && diff < 4)
            {
                y -= 1;
            }

            return new LunarDate(day, lunarMonth, y, isLeap);
        }

        /// <summary>
        /// For dd 1, mm 1, yy 2000: a = 1, y = 6799, m = 10, giving 2451545. Results below 2299161
        /// are recomputed with the Julian-calendar formula.
        /// </summary>
        private static int jdFromDate(int dd, int mm, int yy)
        {
            int a, y, m, jd;
            a = (14 - mm) / 12;
            y = yy + 4800 - a;
            m = mm + 12 * a - 3;
            jd = dd + (153 * m + 2) / 5 + 365 * y + y / 4 - y / 100 + y / 400 - 32045;
            if (jd < 2299161)
            {
                jd = dd + (153 * m + 2) / 5 + 365 * y + y / 4 - 32083;
            }
            return jd;
        }

        /// <summary>
        /// Local day number of the k-th new moon: a mean-lunation term plus periodic corrections,
        /// shifted by timeZone hours; the deltat term applies only when T is below -4.
        /// </summary>
        private static int NewMoon(int k, double timeZone)
        {
            double T, T2, T3, dr, Jd1, M, Mpr, F, C1, deltat;
            T = k / 1236.85;
            T2 = T * T;
            T3 = T2 * T;
            dr = PI / 180;
            Jd1 = 2415020.75933 + 29.53058868 * k + 0.0001178 * T2 - 0.000000155 * T3
                + 0.00033 * Math.Sin((166.56 + 132.87 * T - 0.009173 * T2) * dr);
            M = 359.2242 + 29.10535608 * k - 0.0000333 * T2 - 0.00000347 * T3;
            Mpr = 306.0253 + 385.81691806 * k + 0.0107306 * T2 + 0.00001236 * T3;
            F = 21.2964 + 390.67050646 * k - 0.0016528 * T2 - 0.00000239 * T3;
            C1 = (0.1734 - 0.000393 * T) * Math.Sin(M * dr) + 0.0021 * Math.Sin(2 * M * dr);
            C1 = C1 - 0.4068 * Math.Sin(Mpr * dr) + 0.0161 * Math.Sin(2 * Mpr * dr) - 0.0004 * Math.Sin(3 * Mpr * dr);
            C1 = C1 + 0.0104 * Math.Sin(2 * F * dr) - 0.0051 * Math.Sin((M + Mpr) * dr);
            C1 = C1 - 0.0074 * Math.Sin((M - Mpr) * dr) + 0.0004 * Math.Sin((2 * F + M) * dr);
            C1 = C1 - 0.0004 * Math.Sin((2 * F - M) * dr) - 0.0006 * Math.Sin((2 * F + Mpr) * dr)
                + 0.0010 * Math.Sin((2 * F - Mpr) * dr) + 0.0005 * Math.Sin((2 * Mpr + M) * dr);
            if (T < -4)
            {
                deltat = 102.3 + 123.5 * T + 32.5 * T2;
            }
            else
            {
                deltat = 0;
            }
            return (int)Math.Floor(Jd1 + C1 - deltat / 86400.0 + 0.5 + timeZone / 24.0);
        }

        /// <summary>
        /// Returns the 30-degree sector, 0 to 11, of the sun's longitude at local midnight of jdn,
        /// after reducing the angle into one turn.
        /// </summary>
        private static double SunLongitude(int jdn, double timeZone)
        {
            double T, T2, dr, M, L0, DL, L;
            T = (jdn - 0.5 - timeZone / 24.0 - 2451545.0) / 36525.0;
            T2 = T * T;
            dr = PI / 180;
            L0 = 280.46645 + 36000.76983 * T + 0.0003032 * T2;
            M = 357.52910 + 35999.05030 * T - 0.0001559 * T2 - 0.00000048 * T * T2;
            DL = (1.914600 - 0.004817 * T - 0.000014 * T2) * Math.Sin(M * dr)
                + (0.019993 - 0.000101 * T) * Math.Sin(2 * M * dr) + 0.000290 * Math.Sin(3 * M * dr);
            L = L0 + DL;
            L = L * dr;
            L = L - PI * 2 * Math.Floor(L / (PI * 2));
            return Math.Floor(L / (PI / 6));
        }

        /// <summary>
        /// Starts from the new moon indexed from 31 December and steps back one lunation when the
        /// sun's sector there is 9 or more.
        /// </summary>
        private static int SunLongitudeOfDay(int year, double timeZone)
        {
            int off = (int)Math.Floor((jdFromDate(31, 12, year) - 2415021) / 29.530588853);
            int mNew = NewMoon(off, timeZone);
            if (SunLongitude(mNew, timeZone) >= 9)
            {
                mNew = NewMoon(off - 1, timeZone);
            }
            return mNew;
        }

        private static int LeapmonthOfYear(int a11, double timeZone)
        {
            int first = (int)Math.Floor((a11 - 2415021.076998695) / 29.530588853 + 0.5);
            int b = 0;
            int i = 1;
            double last = SunLongitude(NewMoon(first + i, timeZone), timeZone);
            // Walks new moons after a11 until two consecutive ones share a sun sector and returns
            // the offset of the month between them; i below 14 bounds the search.
            do
            {
                b = (int)last;
                i++;
                last = SunLongitude(NewMoon(first + i, timeZone), timeZone);
            } while (last != b && i < 14);
            return i - 1;
        }
    }
}
