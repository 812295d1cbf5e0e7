// Stands in for the SevenZipSharp library (namespace SevenZip): the event arguments of SevenZipCompressor.
using System;

namespace SevenZip
{
    public class PercentDoneEventArgs : EventArgs
    {
        public PercentDoneEventArgs(byte percentDone)
        {
            PercentDone = percentDone;
        }

        /// <summary>Percent of the whole job done, 0 to 100.</summary>
        public byte PercentDone { get; }
    }

    public class ProgressEventArgs : PercentDoneEventArgs
    {
        public ProgressEventArgs(byte percentDone) : base(percentDone)
        {
        }
    }

    public class FileNameEventArgs : PercentDoneEventArgs
    {
        public FileNameEventArgs(string fileName, byte percentDone) : base(percentDone)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        /// <summary>Set by a FileCompressionStarted handler to stop the job; the partial archive is deleted.</summary>
        public bool Cancel { get; set; }
    }
}
