/*
 * Holds the MIME Content-Disposition type names as string constants and lists the supported
 * transfer encodings, where Unknown is -1.
 */
namespace Mono.Mime
{
    public static class DispositionTypeNames
    {
        public const string Attachment = "attachment";
        public const string Inline = "inline";
    }

    public enum TransferEncoding : int
    {
        QuotedPrintable,
        Base64,
        SevenBit,
        Unknown = -1,
    }
}
