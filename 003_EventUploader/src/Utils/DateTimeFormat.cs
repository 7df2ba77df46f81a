/*
 * Holds the format strings for log timestamps and compact digit-only timestamps.
 */
namespace EventUploader.Utils
{
    public sealed class DateTimeFormat
    {
        public const string LogDateTimeFormat = "yyyy/MM/dd HH:mm:ss.fff";

        public const string YyyyMmDd24hhMmSsSss = "yyyyMMddHHmmssfff";

    }
}
