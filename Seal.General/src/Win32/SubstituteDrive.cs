using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Seal.Win32
{
    /// <summary>
    /// Maps a folder to a free drive letter (as "subst X: folder" does) to keep paths short.
    /// Where the system has no drive letters (Mono on Linux) the folder itself is used and nothing is mapped.
    /// </summary>
    public class SubstituteDrive
    {
        const uint DDD_REMOVE_DEFINITION = 0x00000002;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool DefineDosDevice(uint dwFlags, string lpDeviceName, string lpTargetPath);

        string _path;

        /// <summary>
        /// 1 = A:, 2 = B:, ... ; 0 while nothing is mapped.
        /// </summary>
        public int DriveNumber { get; private set; }

        public SubstituteDrive(string path)
        {
            _path = path;
            DriveNumber = 0;
        }

        /// <summary>
        /// Returns the drive ("X:") that maps the folder, or the folder itself (without a trailing separator)
        /// where no drive could be mapped.
        /// </summary>
        public string substituteDrive()
        {
            string folder = trim_separator(_path);

            if (Path.DirectorySeparatorChar == '\\' && !string.IsNullOrEmpty(folder))
            {
                string[] used = Environment.GetLogicalDrives();
                for (char letter = 'Z'; 'D' <= letter; letter--)
                {
                    string drive = letter + ":";
                    if (Array.Exists(used, d => d.StartsWith(drive, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    try
                    {
                        if (DefineDosDevice(0, drive, folder))
                        {
                            DriveNumber = letter - 'A' + 1;
                            return drive;
                        }
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }

            return folder;
        }

        /// <summary>
        /// Removes the mapping made by substituteDrive(); false (and nothing done) when that drive was not mapped here.
        /// </summary>
        public bool remove(int drive_number)
        {
            if (drive_number <= 0 || drive_number != DriveNumber)
            {
                return false;
            }

            string drive = (char)('A' + drive_number - 1) + ":";
            bool ret = false;
            try
            {
                ret = DefineDosDevice(DDD_REMOVE_DEFINITION, drive, null);
            }
            catch (Exception)
            {
                ret = false;
            }
            DriveNumber = 0;
            return ret;
        }

        static string trim_separator(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string trimmed = path.TrimEnd('\\', '/');
            if (trimmed.Length == 0 || trimmed.EndsWith(":"))
            {
                return path;
            }
            return trimmed;
        }
    }
}
