/*
 * Turns a nullable byte count into a readable size string by repeatedly dividing by 1024 and
 * picking the matching unit suffix; null gives an empty string.
 */
using System;

namespace Zenvelia.SDK.Support
{
    public static class FileSizeBeautified
    {
        private static readonly string[] suffixes =
        {
            "Bytes", "KB", "MB", "GB", "TB", "PB"
        };

        public static string FormatSize(long? bytes)
        {
            if (!bytes.HasValue) return "";

            var counter = 0;
            var number = (decimal)bytes.Value;
            // Math.Round on decimal rounds halves to even, so 512 bytes (0.5) stays "512.0 Bytes",
            // while 1536 bytes divides once to 1.5 and prints "1.5 KB".
            while (Math.Round(number / 1024) >= 1)
            {
                number = number / 1024;
                counter++;
            }

            return string.Format("{0:n1} {1}", number, suffixes[counter]);
        }
    }
}
