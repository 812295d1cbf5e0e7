/*
 * Declares the local Attacher setting sections as plain properties, without the SsType wrapper.
 * SecToSendPassword keeps its text settings as UTF-8 byte arrays written through its Set methods,
 * and SecAttachment keeps its check words as a list of byte arrays. Each section has a default
 * constructor and a copy constructor; given null, the copy constructor leaves only what the
 * property initializers set.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;

using SevenZip;

using Ss = SsOutlook.AddinLogic;
using Common = Seal.General.Common;
using SsSettings;

namespace EvriLio.Settings.Attacher.Local
{
    [Serializable]
    public class SecAttachment
    {
        public bool CheckNoAttachment { get; set; }

        public List<byte[]> CheckAttachmentsWords { get; set; }

        /// <summary>
        /// Builds a new list that holds the same byte array objects. Later changes to the source
        /// list do not reach this one, but changes inside an array do. A null words argument throws
        /// when enumerated.
        /// </summary>
        public void SetCheckAttachmentsWords(List<byte[]> words)
        {
            this.CheckAttachmentsWords = new List<byte[]>();
            foreach (var word in words)
            {
                this.CheckAttachmentsWords.Add(word);
            }
        }

        public SecAttachment()
        {
            CheckNoAttachment = false;
            CheckAttachmentsWords = new List<byte[]>();
        }

        /// <summary>
        /// Copies the flag and rebuilds the word list through SetCheckAttachmentsWords.
        /// </summary>
        public SecAttachment(SecAttachment src)
        {
            if (src != null)
            {
                this.CheckNoAttachment = src.CheckNoAttachment;
                this.SetCheckAttachmentsWords(src.CheckAttachmentsWords);
            }
        }
    }

    [Serializable]
    public class SecMakingPassword
    {
        /// <summary>
        /// Both the initializer and the default constructor give true; MaskPassword defaults to
        /// false.
        /// </summary>
        public bool CopyToClipboard { get; set; } = true;
        public bool MaskPassword { get; set; }

        public SecMakingPassword()
        {
            this.CopyToClipboard = true;
            this.MaskPassword = false;
        }
        /// <summary>
        /// With a null src the initializer values remain: CopyToClipboard is true and MaskPassword
        /// is false.
        /// </summary>
        public SecMakingPassword(SecMakingPassword src)
        {
            if (src != null)
            {
                this.CopyToClipboard = src.CopyToClipboard;
                this.MaskPassword = src.MaskPassword;
            }
        }
    }

    [Serializable]
    public class SecAttacherOption
    {
        /// <summary>
        /// All five flags default to true, and the three path strings default to null.
        /// </summary>
        public bool FolderAssociation { get; set; } = true;
        public bool QuickOpen { get; set; } = true;
        public bool ExtractArchiveOnSave { get; set; } = true;
        public bool UseDropTargetWindow { get; set; } = true;
        public bool AllowAutoSendNextMailInAnyCase { get; set; } = true;

        public string AttachSaveFolder { get; set; }
        public string PreviousSelectFile { get; set; }
        public string PreviousSelectFolder { get; set; }

        public SecAttacherOption()
        {
            AllowAutoSendNextMailInAnyCase = true;
            AttachSaveFolder = null;
            PreviousSelectFile = null;
            PreviousSelectFolder = null;
        }

        /// <summary>
        /// AllowAutoSendNextMailInAnyCase is set to true instead of being copied from src. The
        /// other seven properties are copied, the strings by reference.
        /// </summary>
        public SecAttacherOption(SecAttacherOption src)
        {
            if (src != null)
            {
                this.FolderAssociation = src.FolderAssociation;
                this.QuickOpen = src.QuickOpen;
                this.ExtractArchiveOnSave = src.ExtractArchiveOnSave;
                this.UseDropTargetWindow = src.UseDropTargetWindow;
                this.AllowAutoSendNextMailInAnyCase = true;
                this.AttachSaveFolder = src.AttachSaveFolder;
                this.PreviousSelectFile = src.PreviousSelectFile;
                this.PreviousSelectFolder = src.PreviousSelectFolder;
            }
        }
    }

    [Serializable]
    public class SecSevenZipSharp
    {
        /// <summary>
        /// Compression options typed with the SevenZip library's enums.
        /// </summary>
        public CompressionLevel compressionLevel { get; set; }
        public CompressionMethod compressionMethod { get; set; }
        public EventSynchronizationStrategy eventSynchronizationStrategy { get; set; }

        // ---- Common ----
        public bool directoryStructure { get; set; }
        // ---- Zip specific ----
        public bool fastCompression { get; set; }
        // ---- 7z specific ----
        public bool encryptHeaders { get; set; }
        public bool scanOnlyWritable { get; set; }
        public bool includeEmptyDirectories { get; set; }
        public bool preserveDirectoryRoot { get; set; }
        public long volumeSize { get; set; }

        /// <summary>
        /// Defaults are Deflate at Normal level, AlwaysAsynchronous events and volumeSize 0. Among
        /// the flags, only scanOnlyWritable starts true.
        /// </summary>
        public SecSevenZipSharp()
        {
            compressionMethod = CompressionMethod.Deflate;
            compressionLevel = CompressionLevel.Normal;
            eventSynchronizationStrategy = EventSynchronizationStrategy.AlwaysAsynchronous;
            directoryStructure = false;
            fastCompression = false;
            encryptHeaders = false;
            scanOnlyWritable = true;
            includeEmptyDirectories = false;
            preserveDirectoryRoot = false;
            volumeSize = 0;
        }

        /// <summary>
        /// Copies all ten values; every one is a value type, so the copy does not depend on src
        /// afterwards.
        /// </summary>
        public SecSevenZipSharp(SecSevenZipSharp src)
        {
            if (src != null)
            {
                this.compressionLevel = src.compressionLevel;
                this.compressionMethod = src.compressionMethod;
                this.eventSynchronizationStrategy = src.eventSynchronizationStrategy;
                this.directoryStructure = src.directoryStructure;
                this.fastCompression = src.fastCompression;
                this.encryptHeaders = src.encryptHeaders;
                this.scanOnlyWritable = src.scanOnlyWritable;
                this.includeEmptyDirectories = src.includeEmptyDirectories;
                this.preserveDirectoryRoot = src.preserveDirectoryRoot;
                this.volumeSize = src.volumeSize;
            }
        }
    }

    [Serializable]
    public class SecToSendPassword
    {
        [Serializable]
        public enum EInsertPasswordPosition
        {
            EIPP_TOP,
            EIPP_BOTTOM,
            EIPP_SIGNATURE,
        }
        /// <summary>
        /// Text settings are stored as UTF-8 bytes; SetSubject, SetSignature and SetInsertFormat
        /// convert strings into them.
        /// </summary>
        public byte[] Subject { get; set; }
        public byte[] Signature { get; set; }
        public byte[] InsertFormat { get; set; }
        public EInsertPasswordPosition InsertPasswordPosition { get; set; }
        public EInsertPasswordPosition InsertPasswordNoSigunature { get; set; }
        public string PictureFileName { get; set; } = "password.png";
        public string Font { get; set; }
        /// <summary>
        /// Default point size is 20.0; the other numeric and flag settings start at their type
        /// defaults.
        /// </summary>
        public double Point { get; set; } = 20.0;
        public bool Italic { get; set; }
        public bool Bold { get; set; }
        public bool AutoSend { get; set; }
        public int DelayPasswordMailPerMB { get; set; }

        /// <summary>
        /// Stores the default subject, signature and insert format through the Set methods, so none
        /// of the three arrays is null after default construction.
        /// </summary>
        public SecToSendPassword()
        {
            SetSubject("%s - password -");
            SetSignature("");
            SetInsertFormat("The password for attachment file is [$p]");
        }

        /// <summary>
        /// ToArray gives each byte array its own copy, and Enumerable.ToArray throws
        /// ArgumentNullException if one of src's arrays is null.
        /// </summary>
        public SecToSendPassword(SecToSendPassword src)
        {
            if (src != null)
            {
                this.Subject = src.Subject.ToArray();
                this.Signature = src.Signature.ToArray();
                this.InsertFormat = src.InsertFormat.ToArray();
                this.InsertPasswordPosition = src.InsertPasswordPosition;
                this.InsertPasswordNoSigunature = src.InsertPasswordNoSigunature;
                this.PictureFileName = src.PictureFileName;
                this.Font = src.Font;
                this.Point = src.Point;
                this.Italic = src.Italic;
                this.Bold = src.Bold;
                this.AutoSend = src.AutoSend;
                this.DelayPasswordMailPerMB = src.DelayPasswordMailPerMB;
            }
        }

        /// <summary>
        /// Encoding.UTF8.GetBytes throws ArgumentNullException for a null value, and the same holds
        /// for the two Set methods below.
        /// </summary>
        public void SetSubject(string value)
        {
            Subject = Encoding.UTF8.GetBytes(value);
        }

        public void SetSignature(string value)
        {
            Signature = Encoding.UTF8.GetBytes(value);
        }

        public void SetInsertFormat(string value)
        {
            InsertFormat = Encoding.UTF8.GetBytes(value);
        }
    }
}
