/*
 * Records, per attachment index of a mail item, the file an attachment was saved to, that file's
 * write time, a file count and a password, and keeps the list in an extra header of the item.
 * SavedInfo turns one record into six comma-separated fields, with its strings passed through
 * StringEncoder. SavedInfoHeader holds the records in memory, and Marge and Clear write the whole
 * list back through Save. Find can require that the saved file still exists and is not older than
 * recorded before it returns a record.
 */
using SsOutlook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Logic.Attacher
{
    public class SavedInfo
    {
        /// <summary>
        /// Shared with SavedInfoHeader, which applies it both to each record and to the joined
        /// header value.
        /// </summary>
        internal static Seal.General.Encoder StringEncoder = new Seal.General.Encoder();

        public static int VersionSavedInfo = 1;
        public int Version { get; set; } = VersionSavedInfo;
        /// <summary>
        /// Defaults to -1. Index is the key that Marge, Find and Remove match on.
        /// </summary>
        public int Index { get; set; } = -1;
        public string FileName { get; set; } = "";
        public DateTime LastWriteTime { get; set; } = DateTime.MinValue;
        public int FileCount { get; set; }
        public string Password { get; set; } = "";
        public SavedInfo() { }
        /// <summary>
        /// LastWriteTime is captured from the file at construction, so the record should be built
        /// after the file is written. A missing file gives DateTime.MinValue, and a null password
        /// becomes an empty string.
        /// </summary>
        public SavedInfo(int index, string filename, int file_count, string password = null)
        {
            Version = VersionSavedInfo;
            Index = index;
            FileName = filename;
            if (System.IO.File.Exists(FileName))
            {
                LastWriteTime = System.IO.File.GetLastWriteTime(FileName);
            }
            else
            {
                LastWriteTime = DateTime.MinValue;
            }
            FileCount = file_count;
            this.Password = (password == null) ? "" : password;
        }
        public SavedInfo(SavedInfo src)
        {
            Version = src.Version;
            Index = src.Index;
            FileName = src.FileName;
            LastWriteTime = src.LastWriteTime;
            FileCount = src.FileCount;
            Password = src.Password;
        }

        public bool hasPassword()
        {
            return !String.IsNullOrEmpty(Password);
        }

        /// <summary>
        /// LastWriteTime is stored with DateTime.ToString and read back with DateTime.Parse, both
        /// in the current culture, so sub-second precision is lost on the way.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0},{1},{2},{3},{4},{5}",
                Version,
                Index,
                StringEncoder.Encode(FileName),
                StringEncoder.Encode(LastWriteTime.ToString()),
                FileCount,
                StringEncoder.Encode(Password)
                );
        }

        /// <summary>
        /// Needs at least six fields. Returns false for empty input, too few fields, or any parse
        /// or decode failure; in the failure case, fields before the failing one have already been
        /// overwritten.
        /// </summary>
        public bool FromString(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                string[] splt = str.Split(',');
                if (6 <= splt.Length)
                {
                    try
                    {
                        Version = int.Parse(splt[0]);
                        Index = int.Parse(splt[1]);
                        FileName = StringEncoder.Decode(splt[2]);
                        LastWriteTime = DateTime.Parse(StringEncoder.Decode(splt[3]));
                        FileCount = int.Parse(splt[4]);
                        Password = StringEncoder.Decode(splt[5]);
                        return true;
                    }
                    catch { }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the file still exists and its write time is not earlier than the recorded one.
        /// Both sides go through ToString and Parse, so they drop the same sub-second part. A file
        /// unchanged since recording then compares equal rather than later by a fraction of a
        /// second.
        /// </summary>
        public bool CheckFileTime()
        {
            if (System.IO.File.Exists(FileName))
            {
                DateTime fileTime = System.IO.File.GetLastWriteTime(FileName);
                fileTime = DateTime.Parse(fileTime.ToString());
                if (DateTime.Parse(LastWriteTime.ToString()) <= fileTime)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class SavedInfoHeader
    {
        public const string Header = "X-BizAttacher-SavedInfo";

        private List<SavedInfo> SavedFileList;

        public SavedInfoHeader()
        {
            SavedFileList = new List<SavedInfo>();
        }

        /// <summary>
        /// Replaces the list with the entries parsed from the header. The raw value is split on
        /// '|', and each piece is decoded and parsed. The first bad piece stops parsing with false
        /// and leaves the entries read before it in the list. A null item or a missing or empty
        /// header returns false and keeps the current list.
        /// </summary>
        public bool Load(SsOutlook.ItemInterface item_interface)
        {
            bool result = false;

            string loaded = null;
            loaded = item_interface?.LoadExtraHeader(Header);
            if (!String.IsNullOrEmpty(loaded))
            {
                string[] entries = loaded.Split('|');
                SavedFileList = new List<SavedInfo>();
                if (entries != null)
                {
                    result = true;
                    foreach (var encoded in entries)
                    {
                        try
                        {
                            string entry_str = SavedInfo.StringEncoder.Decode(encoded);
                            var info = new SavedInfo();
                            if (!info.FromString(entry_str))
                            {
                                result = false;
                                break;
                            }
                            SavedFileList.Add(info);
                        }
                        catch
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Serializes every record, encodes each one, joins them with '|' and encodes the joined
        /// string, then stores it in the header and saves the item. An empty list, or a record that
        /// fails to serialize, leaves the value empty, and that empty value is still written. A
        /// null item skips the header write, but item_interface.Save then throws, which is caught
        /// and returns false.
        /// </summary>
        public bool Save(ItemInterface item_interface)
        {
            bool result = true;
            string encoded = "";
            var saveFileArray = new List<string>();
            if (0 < SavedFileList.Count)
            {
                foreach (var info in SavedFileList)
                {
                    try
                    {
                        string saveFile = info.ToString();
                        string encodedSaveFile = SavedInfo.StringEncoder.Encode(saveFile);
                        saveFileArray.Add(encodedSaveFile);
                    }
                    catch (Exception ex)
                    {
                        string message = ex.Message;
                        result = false;
                        break;
                    }
                }
                if (result == true)
                {
                    string joinedSaveFile = String.Join("|", saveFileArray);
                    encoded = SavedInfo.StringEncoder.Encode(joinedSaveFile);
                }
            }
            item_interface?.SaveExtraHeader(SavedInfoHeader.Header, encoded);
            try
            {
                item_interface.Save();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Replaces the first record with the same Index, or appends info if none matches, then
        /// saves. The result is that of Save, not whether a record was replaced.
        /// </summary>
        public bool Marge(ItemInterface item_interface, SavedInfo info)
        {
            bool result = false;
            if (0 < SavedFileList.Count)
            {
                for (int i = 0; i < SavedFileList.Count; ++i)
                {
                    if (SavedFileList[i].Index == info.Index)
                    {
                        SavedFileList[i] = info;
                        result = true;
                        break;
                    }
                }
            }
            if(result == false)
            {
                SavedFileList.Add(info);
            }

            return Save(item_interface);
        }

        /// <summary>
        /// Empties the list and saves, which writes an empty header value.
        /// </summary>
        public bool Clear(ItemInterface item_interface)
        {
            SavedFileList.Clear();

            return Save(item_interface);
        }

        /// <summary>
        /// Returns the first record for the index. With check_equal, it skips records whose file is
        /// gone or older than recorded and keeps looking at later records with the same index,
        /// returning null if none pass.
        /// </summary>
        public SavedInfo Find(int attachment_index, bool check_equal = true)
        {
            if (0 < SavedFileList.Count)
            {
                foreach (var info in SavedFileList)
                {
                    if (info.Index == attachment_index)
                    {
                        if (check_equal == false)
                        {
                            return info;
                        }
                        else if (info.CheckFileTime())
                        {
                            return info;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first record with the index, and only in memory, so a later Save or
        /// Marge is needed to persist the change. Returns false when no record matched.
        /// </summary>
        public bool Remove(int attachment_index)
        {
            bool result = false;
            if (0 < SavedFileList.Count)
            {
                foreach (SavedInfo info in SavedFileList)
                {
                    if (info.Index == attachment_index)
                    {
                        result = SavedFileList.Remove(info);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
