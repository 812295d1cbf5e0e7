// Stands in for the SevenZipSharp library (namespace SevenZip): SevenZipExtractor, which lists and extracts
// the entries of a zip archive (with its password when encrypted) through the SharpZipLib package.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

namespace SevenZip
{
    public sealed class SevenZipExtractor : IDisposable
    {
        private const int BUFFER_SIZE = 64 * 1024;

        private ZipFile _zip;

        public SevenZipExtractor(string archiveFullName) : this(archiveFullName, null)
        {
        }

        /// <summary>Opens the archive; throws SevenZipArchiveException when it is missing or not a zip archive.</summary>
        public SevenZipExtractor(string archiveFullName, string password)
        {
            try
            {
                // Only zip archives open here, through SharpZipLib. SevenZipSharp, through 7z.dll,
                // also reads 7z, rar, tar and other formats.
                _zip = new ZipFile(archiveFullName);
            }
            catch (Exception ex)
            {
                throw new SevenZipArchiveException("Invalid archive: " + archiveFullName + ": " + ex.Message, ex);
            }
            if (!string.IsNullOrEmpty(password))
                _zip.Password = password;
            FileName = archiveFullName;
            ArchiveFileNames = new ReadOnlyCollection<string>(_zip.Cast<ZipEntry>().Select(entry => entry.Name).ToList());
        }

        public string FileName { get; }

        /// <summary>Entry names as stored, folders separated by '/'.</summary>
        public ReadOnlyCollection<string> ArchiveFileNames { get; }

        public uint FilesCount => (uint)ArchiveFileNames.Count;

        public void ExtractArchive(string directory)
        {
            foreach (ZipEntry entry in entries())
                extract(entry, directory);
        }

        /// <summary>Extracts the named entries; an unknown name throws ArgumentException before anything is written.</summary>
        public void ExtractFiles(string directory, params string[] fileNames)
        {
            var selected = new List<ZipEntry>();
            foreach (var name in fileNames ?? new string[0])
            {
                var entry = entries().FirstOrDefault(e => e.Name == name);
                if (entry == null)
                    throw new ArgumentException("File not in the archive: " + name, nameof(fileNames));
                selected.Add(entry);
            }
            foreach (var entry in selected)
                extract(entry, directory);
        }

        public void Dispose()
        {
            _zip?.Close();
            _zip = null;
        }

        private IEnumerable<ZipEntry> entries()
        {
            if (_zip == null)
                throw new ObjectDisposedException(nameof(SevenZipExtractor));
            return _zip.Cast<ZipEntry>();
        }

        private void extract(ZipEntry entry, string directory)
        {
            string root = Path.GetFullPath(directory);
            string target = Path.GetFullPath(Path.Combine(root, entry.Name));
            if (!target.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                throw new ExtractionFailedException("Entry outside the target folder: " + entry.Name);
            if (entry.IsDirectory)
            {
                Directory.CreateDirectory(target);
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            bool written = false;
            try
            {
                var crc = new Crc32();
                byte[] buffer = new byte[BUFFER_SIZE];
                using (var input = _zip.GetInputStream(entry))
                using (var output = File.Create(target))
                {
                    written = true;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        crc.Update(new ArraySegment<byte>(buffer, 0, read));
                        output.Write(buffer, 0, read);
                    }
                }
                // ZipCrypto's one check byte lets about 1 in 256 wrong passwords through; the CRC catches them.
                if (entry.HasCrc && crc.Value != entry.Crc)
                    throw new ExtractionFailedException("Wrong password or damaged data: " + entry.Name);
                File.SetLastWriteTime(target, entry.DateTime);
            }
            catch (Exception ex)
            {
                if (written)
                {
                    try { File.Delete(target); } catch (Exception) { }
                }
                if (ex is ExtractionFailedException)
                    throw;
                throw new ExtractionFailedException("Failed to extract " + entry.Name + ": " + ex.Message, ex);
            }
        }
    }
}
