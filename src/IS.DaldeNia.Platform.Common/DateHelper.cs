/*
 * Extension methods that widen a date to the bounds of its calendar day; the nullable forms pass
 * null through unchanged.
 */
using System;

namespace IS.DaldeNia.Platform.Common
{
    public static class DateHelper
    {
        /// <summary>
        /// Начало дня (00:00:00)
        /// </summary>
        public static DateTime StartOfDay(this DateTime date)
        {
            return date.Date;
        }

        public static DateTime? StartOfDay(this DateTime? date)
        {
            return date?.StartOfDay();
        }

        /// <summary>
        /// Конец дня (последний момент перед следующими сутками)
        /// </summary>
        public static DateTime EndOfDay(this DateTime date)
        {
            // One tick before the next midnight, so 15:30 on a day gives 23:59:59.9999999 of that
            // day, keeping the Kind; on the last day DateTime can hold, AddDays(1) throws
            // ArgumentOutOfRangeException.
            return date.Date.AddDays(1).AddTicks(-1);
        }

        public static DateTime? EndOfDay(this DateTime? date)
        {
            return date?.EndOfDay();
        }
    }
}
