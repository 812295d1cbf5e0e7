/*
 * Declares the global Attacher setting sections, with each value wrapped in SsType so that it
 * carries a Fixed flag next to its Value. Every property starts from the default in its
 * initializer. Each section also has a copy constructor that takes another instance of the same
 * section.
 */
using System;

using SsSettings;

namespace EvriLio.Settings.Attacher.Global
{
    [Serializable]
    public class SecAttachment
    {
        public SsType<ECtrlBehavior> CtrlBehavior { get; set; } = new SsType<ECtrlBehavior>(ECtrlBehavior.NORMAL);
        public SsType<bool> ConfirmEverytime { get; set; } = new SsType<bool>(false);
        public SsType<EArchiveType> ArchiveType { get; set; } = new SsType<EArchiveType>(EArchiveType.NORMAL);
        public SsType<bool> ChangeFileExtension { get; set; } = new SsType<bool>(false);
        public SsType<string> FileExtension { get; set; } = new SsType<string>("_zip");

        public SecAttachment()
        {
        }

        /// <summary>
        /// Four properties are assigned straight from src. FileExtension is copied field by field
        /// into its existing default object, which gets src's Fixed flag and a String.Copy of src's
        /// Value. String.Copy throws ArgumentNullException when that Value is null.
        /// </summary>
        public SecAttachment(SecAttachment src)
        {
            this.ConfirmEverytime = src?.ConfirmEverytime;
            this.CtrlBehavior = src?.CtrlBehavior;
            this.ArchiveType = src?.ArchiveType;
            this.ChangeFileExtension = src?.ChangeFileExtension;
            if (src != null)
            {
                this.FileExtension.Fixed = src.FileExtension.Fixed;
                this.FileExtension.Value = String.Copy(src.FileExtension.Value);
            }
        }
    }

    [Serializable]
    public class SecMakingPassword
    {
        public SsType<bool> AutoGenerate { get; set; } = new SsType<bool>(true);
        public SsType<bool> ConfirmPassword { get; set; } = new SsType<bool>(true);
        /// <summary>
        /// The default length range runs from 6 to 10 characters.
        /// </summary>
        public SsType<int> MinCharacters { get; set; } = new SsType<int>(6);
        public SsType<int> MaxCharacters { get; set; } = new SsType<int>(10);
        public SsType<bool> UseAlphabets { get; set; } = new SsType<bool>(true);
        public SsType<bool> UseDigits { get; set; } = new SsType<bool>(true);
        public SsType<bool> UseSymbols { get; set; } = new SsType<bool>(true);
        public SsType<bool> NeedMixed { get; set; } = new SsType<bool>(false);
        public SsType<string> Template { get; set; } = new SsType<string>("$RV");

        public SecMakingPassword()
        {
        }

        /// <summary>
        /// Template is copied the same way as FileExtension above: its Fixed flag plus a
        /// String.Copy of its Value go into the default object. The other eight properties are
        /// assigned directly.
        /// </summary>
        public SecMakingPassword(SecMakingPassword src)
        {
            this.AutoGenerate = src?.AutoGenerate;
            this.ConfirmPassword = src?.ConfirmPassword;
            this.MinCharacters = src?.MinCharacters;
            this.MaxCharacters = src?.MaxCharacters;
            this.UseAlphabets = src?.UseAlphabets;
            this.UseDigits = src?.UseDigits;
            this.UseSymbols = src?.UseSymbols;
            this.NeedMixed = src?.NeedMixed;
            if (src != null)
            {
                this.Template.Fixed = src.Template.Fixed;
                this.Template.Value = String.Copy(src.Template.Value);
            }
        }
    }

    [Serializable]
    public class SecAttacherOption
    {
        public SsType<bool> SingleReplyCheck { get; set; } = new SsType<bool>(false);
        public SsType<bool> MarkOfTheWeb { get; set; } = new SsType<bool>(true);

        public SecAttacherOption()
        {
        }

        /// <summary>
        /// Both properties are assigned directly from src.
        /// </summary>
        public SecAttacherOption(SecAttacherOption src)
        {
            this.SingleReplyCheck = src?.SingleReplyCheck;
            this.MarkOfTheWeb = src?.MarkOfTheWeb;
        }
    }

    [Serializable]
    public class SecToSendPassword
    {
        public SsType<bool> NextMail { get; set; } = new SsType<bool>(false);
        [Serializable]
        public enum EInsertPasswordType
        {
            NONE,
            INSERT_BODY,
            APPEND_PICTURE,
        }
        public SsType<EInsertPasswordType> InsertPasswordType { get; set; } = new SsType<EInsertPasswordType>(EInsertPasswordType.INSERT_BODY);
        public SsType<bool> NotifyFullPassword { get; set; } = new SsType<bool>(false);
        public SsType<bool> AutoExtract { get; set; } = new SsType<bool>(true);

        public SecToSendPassword()
        {
        }

        /// <summary>
        /// All four properties are assigned directly from src.
        /// </summary>
        public SecToSendPassword(SecToSendPassword src)
        {
            this.NextMail = src?.NextMail;
            this.InsertPasswordType = src?.InsertPasswordType;
            this.NotifyFullPassword = src?.NotifyFullPassword;
            this.AutoExtract = src?.AutoExtract;
        }
    }
}
