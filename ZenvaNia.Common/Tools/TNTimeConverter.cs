/*
 * Converts between DateTime and whole seconds since 1970-01-01 UTC, despite the tick names,
 * replacing years outside 1970 to 2030 with 2012 and falling back to the current time on any
 * exception.
 */
using System;

namespace ZenvaNia.Common.Tools
{
    public class TNTimeConverter
    {
        /// <summary>
        /// 将时间转换为ticks时间类型
        /// </summary>
        /// <param name="time">时间</param>
        /// <returns></returns>
        public static long DateTimeToTicks(DateTime time)
        {
            try
            {
                if (time.Year < 1970 || time.Year > 2030)
                {
                    // Example: 1960-05-03 10:00 becomes 2012-05-03 10:00; the new value has
                    // Unspecified kind and no milliseconds, so ToUniversalTime treats it as local
                    // time.
                    time = new DateTime(2012, time.Month, time.Day, time.Hour, time.Minute, time.Second);
                }
                return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return (long)(DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// 将ticks时间格式转换为DateTime
        /// </summary>
        /// <param name="ticks">时间</param>
        /// <returns></returns>
        public static DateTime TicksToDateTime(long ticks)
        {
            try
            {
                // AddSeconds beyond the DateTime range throws ArgumentOutOfRangeException, caught
                // below, so huge inputs return DateTime.Now.
                DateTime result = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(ticks).ToLocalTime();
                if (result.Year < 1970 || result.Year > 2030)
                {
                    result = new DateTime(2012, result.Month, result.Day, result.Hour, result.Minute, result.Second);
                }
                // A local result of 08:30 on 1 January 1970, with any seconds, is replaced by the
                // current time; in a UTC+8 zone an input of 0 gives 08:00 and is kept.
                if (result.Year == 1970 && result.Month == 1 && result.Day == 1 && result.Hour == 8 && result.Minute == 30)
                {
                    result = DateTime.Now;
                }
                return result;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return DateTime.Now;
        }
    }
}
