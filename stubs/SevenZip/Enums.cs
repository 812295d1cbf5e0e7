// Stands in for the SevenZipSharp library (namespace SevenZip): its option enums, with the members of the
// library's own enums so that settings saved with their names stay readable.
namespace SevenZip
{
    public enum CompressionLevel
    {
        None,
        Fast,
        Low,
        Normal,
        High,
        Ultra,
    }

    public enum CompressionMethod
    {
        Copy,
        Deflate,
        Deflate64,
        BZip2,
        Lzma,
        Lzma2,
        Ppmd,
        Default,
    }

    public enum CompressionMode
    {
        Create,
        Append,
    }

    public enum OutArchiveFormat
    {
        SevenZip,
        Zip,
        GZip,
        BZip2,
        Tar,
        XZ,
    }

    public enum ZipEncryptionMethod
    {
        ZipCrypto,
        Aes128,
        Aes192,
        Aes256,
    }

    /// <summary>
    /// Where the events of the *Async methods are raised: Default and AlwaysSynchronous send them to the
    /// caller's SynchronizationContext when it had one, AlwaysAsynchronous raises them on the worker thread.
    /// </summary>
    public enum EventSynchronizationStrategy
    {
        Default,
        AlwaysAsynchronous,
        AlwaysSynchronous,
    }
}
