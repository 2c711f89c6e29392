/*
 * Turns an hour count into the local time that far from now; negative counts give past times.
 */
using System;

namespace Selnerex.Mobile.Core.Extensions
{
    public static class DoubleExtentions
    {
        public static DateTime FromHours(this double hours)
        {
            return DateTime.Now.AddHours(hours);
        }
    }
}
