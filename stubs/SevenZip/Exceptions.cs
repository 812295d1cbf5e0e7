// Stands in for the SevenZipSharp library (namespace SevenZip): its exception types.
using System;

namespace SevenZip
{
    public class SevenZipException : Exception
    {
        public SevenZipException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class CompressionFailedException : SevenZipException
    {
        public CompressionFailedException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    /// <summary>The archive could not be opened (missing, unreadable or not a zip archive).</summary>
    public class SevenZipArchiveException : SevenZipException
    {
        public SevenZipArchiveException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    /// <summary>An entry could not be extracted: wrong or missing password, or damaged data.</summary>
    public class ExtractionFailedException : SevenZipException
    {
        public ExtractionFailedException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
