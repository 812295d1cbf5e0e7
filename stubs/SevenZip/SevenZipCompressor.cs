// Stands in for the SevenZipSharp library (namespace SevenZip): SevenZipCompressor, which packs files into
// a zip archive with the SharpZipLib package (Deflate, ZipCrypto or AES password) instead of 7z.dll.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;

namespace SevenZip
{
    public class SevenZipCompressor
    {
        private const int BUFFER_SIZE = 64 * 1024;

        public OutArchiveFormat ArchiveFormat { get; set; } = OutArchiveFormat.Zip;
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Normal;
        public CompressionMethod CompressionMethod { get; set; } = CompressionMethod.Default;
        public CompressionMode CompressionMode { get; set; } = CompressionMode.Create;
        public ZipEncryptionMethod ZipEncryptionMethod { get; set; } = ZipEncryptionMethod.ZipCrypto;
        public EventSynchronizationStrategy EventSynchronization { get; set; } = EventSynchronizationStrategy.Default;

        /// <summary>Only false is supported: entries are named by the file name alone.</summary>
        public bool DirectoryStructure { get; set; }

        // Options of the library that change nothing for a zip archive made from a list of files.
        public bool FastCompression { get; set; }
        public bool EncryptHeaders { get; set; }
        public bool ScanOnlyWritable { get; set; }
        public bool IncludeEmptyDirectories { get; set; }
        public bool PreserveDirectoryRoot { get; set; }

        /// <summary>Only 0 (one archive, no volumes) is supported.</summary>
        public long VolumeSize { get; set; }

        /// <summary>Raised before each file; setting Cancel stops the job and deletes the partial archive.</summary>
        public event EventHandler<FileNameEventArgs> FileCompressionStarted;
        /// <summary>Progress of the whole job, raised while and after each file is packed.</summary>
        public event EventHandler<ProgressEventArgs> Compressing;
        public event EventHandler<EventArgs> FileCompressionFinished;
        /// <summary>Raised once at the end of every job: done, cancelled or failed.</summary>
        public event EventHandler<EventArgs> CompressionFinished;

        public void CompressFiles(string archiveName, params string[] fileFullNames)
        {
            check_arguments(archiveName, fileFullNames);
            compress(archiveName, null, fileFullNames, null);
        }

        public void CompressFilesEncrypted(string archiveName, string password, params string[] fileFullNames)
        {
            check_arguments(archiveName, fileFullNames);
            compress(archiveName, password, fileFullNames, null);
        }

        /// <summary>
        /// Wrong arguments or options throw here; the job itself runs on a Task, whose failure is in the Task.
        /// </summary>
        public Task CompressFilesAsync(string archiveName, params string[] fileFullNames)
        {
            check_arguments(archiveName, fileFullNames);
            var context = SynchronizationContext.Current;
            return Task.Run(() => compress(archiveName, null, fileFullNames, context));
        }

        public Task CompressFilesEncryptedAsync(string archiveName, string password, params string[] fileFullNames)
        {
            check_arguments(archiveName, fileFullNames);
            var context = SynchronizationContext.Current;
            return Task.Run(() => compress(archiveName, password, fileFullNames, context));
        }

        private void check_arguments(string archiveName, string[] fileFullNames)
        {
            if (string.IsNullOrEmpty(archiveName))
                throw new ArgumentException("No archive file name", nameof(archiveName));
            if (fileFullNames == null || fileFullNames.Length == 0)
                throw new CompressionFailedException("No files to compress");
            // SevenZipSharp, through 7z.dll, also writes 7z, tar and other formats and can append
            // to an existing archive. This stub throws NotSupportedException for any format but
            // zip and any mode but Create.
            if (ArchiveFormat != OutArchiveFormat.Zip)
                throw new NotSupportedException("Only zip archives are supported: " + ArchiveFormat);
            if (CompressionMode != CompressionMode.Create)
                throw new NotSupportedException("Only new archives are supported: " + CompressionMode);
            // For zip the library also takes methods such as BZip2, Lzma and Ppmd. Here only
            // Deflate, Default and Copy are accepted, and the others throw.
            if (CompressionMethod != CompressionMethod.Deflate && CompressionMethod != CompressionMethod.Default
                && CompressionMethod != CompressionMethod.Copy)
                throw new NotSupportedException("Unsupported compression method for zip: " + CompressionMethod);
            // Aes192, which the library writes through 7z.dll, is refused here, since SharpZipLib
            // writes only 128-bit and 256-bit AES.
            if (ZipEncryptionMethod == ZipEncryptionMethod.Aes192)
                throw new NotSupportedException("Unsupported zip encryption: " + ZipEncryptionMethod);
            if (DirectoryStructure)
                throw new NotSupportedException("Directory structure in archives is not supported");
            if (VolumeSize != 0)
                throw new NotSupportedException("Multi-volume archives are not supported");
            foreach (var file in fileFullNames)
            {
                if (!File.Exists(file))
                    throw new CompressionFailedException("File not found: " + file);
            }
        }

        private void compress(string archiveName, string password, string[] files, SynchronizationContext context)
        {
            bool completed = false;
            try
            {
                completed = write_archive(archiveName, password, files, context);
            }
            catch (Exception ex) when (!(ex is SevenZipException))
            {
                throw new CompressionFailedException(ex.Message, ex);
            }
            finally
            {
                if (!completed)
                {
                    try { File.Delete(archiveName); } catch (Exception) { }
                }
                raise(context, CompressionFinished, EventArgs.Empty);
            }
        }

        /// <summary>Returns false when a FileCompressionStarted handler cancelled the job.</summary>
        private bool write_archive(string archiveName, string password, string[] files, SynchronizationContext context)
        {
            long total = 0;
            foreach (var file in files)
                total += new FileInfo(file).Length;
            long done = 0;
            int percent = 0;
            byte[] buffer = new byte[BUFFER_SIZE];

            using (var output = File.Create(archiveName))
            using (var zip = new ZipOutputStream(output))
            {
                zip.SetLevel(deflate_level(CompressionLevel));
                if (!string.IsNullOrEmpty(password))
                    zip.Password = password;

                for (int i = 0; i < files.Length; i++)
                {
                    var started = new FileNameEventArgs(files[i], (byte)percent);
                    raise(context, FileCompressionStarted, started);
                    if (started.Cancel)
                        return false;

                    var info = new FileInfo(files[i]);
                    var entry = new ZipEntry(ZipEntry.CleanName(info.Name))
                    {
                        DateTime = info.LastWriteTime,
                        Size = info.Length,
                        IsUnicodeText = true,
                        CompressionMethod = CompressionMethod == CompressionMethod.Copy
                            ? ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored
                            : ICSharpCode.SharpZipLib.Zip.CompressionMethod.Deflated,
                    };
                    if (!string.IsNullOrEmpty(password))
                        entry.AESKeySize = aes_key_size(ZipEncryptionMethod);
                    zip.PutNextEntry(entry);
                    using (var input = info.OpenRead())
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            zip.Write(buffer, 0, read);
                            done += read;
                            int now = percent_of(done, total, i, files.Length, false);
                            if (now != percent)
                            {
                                percent = now;
                                raise(context, Compressing, new ProgressEventArgs((byte)percent));
                            }
                        }
                    }
                    zip.CloseEntry();
                    percent = percent_of(done, total, i, files.Length, true);
                    raise(context, Compressing, new ProgressEventArgs((byte)percent));
                    raise(context, FileCompressionFinished, EventArgs.Empty);
                }
                zip.Finish();
            }
            return true;
        }

        private static int percent_of(long done, long total, int index, int count, bool file_done)
        {
            if (total > 0)
                return (int)(done * 100 / total);
            return (file_done ? index + 1 : index) * 100 / count;
        }

        private static int deflate_level(CompressionLevel level)
        {
            switch (level)
            {
                case CompressionLevel.None: return 0;
                case CompressionLevel.Fast: return 1;
                case CompressionLevel.Low: return 3;
                case CompressionLevel.High: return 7;
                case CompressionLevel.Ultra: return 9;
                default: return 5;
            }
        }

        private static int aes_key_size(ZipEncryptionMethod method)
        {
            switch (method)
            {
                case ZipEncryptionMethod.Aes128: return 128;
                case ZipEncryptionMethod.Aes256: return 256;
                default: return 0;  // ZipCrypto, the traditional PKWARE encryption
            }
        }

        private void raise<T>(SynchronizationContext context, EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler == null)
                return;
            if (context != null && EventSynchronization != EventSynchronizationStrategy.AlwaysAsynchronous)
                context.Send(_ => handler(this, e), null);
            else
                handler(this, e);
        }
    }
}
