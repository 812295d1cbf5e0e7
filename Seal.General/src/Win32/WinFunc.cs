using System.Text;

namespace Seal.Win32
{
    public static class WinFunc
    {
        /// <summary>
        /// Builds a path from its parts as the CRT's _makepath does: "d:" + dir (ending in a separator) + fname + "." + ext.
        /// Any part may be null or empty.
        /// </summary>
        public static string MakePath(string drive, string dir, string fname, string ext)
        {
            StringBuilder path = new StringBuilder();

            if (!string.IsNullOrEmpty(drive))
            {
                path.Append(drive[0]);
                path.Append(':');
            }

            if (!string.IsNullOrEmpty(dir))
            {
                path.Append(dir);
                char last = dir[dir.Length - 1];
                if (last != '\\' && last != '/')
                {
                    path.Append('\\');
                }
            }

            if (!string.IsNullOrEmpty(fname))
            {
                path.Append(fname);
            }

            if (!string.IsNullOrEmpty(ext))
            {
                if (ext[0] != '.')
                {
                    path.Append('.');
                }
                path.Append(ext);
            }

            return path.ToString();
        }
    }
}
