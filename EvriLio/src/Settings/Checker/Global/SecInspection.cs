/*
 * Holds the mail inspection settings: group entries, five warning thresholds, a prohibited-word
 * check mode and its word list, each wrapped in SsType. SWarningSet is one threshold, made of an
 * enabled flag, a limit and whether to warn or inhibit, and it round-trips through a
 * comma-separated text form with ToString and FromString. The copy constructor copies each
 * threshold's Fixed flag and builds a new SWarningSet from its value, so edits to the copy's
 * thresholds do not reach the source's SWarningSet objects.
 */
using SsSettings;
using System;
using System.Collections.Generic;

namespace EvriLio.Settings.Checker.Global
{
    [Serializable]
    public class SecInspection
    {
        [Serializable]
        public class SWarningSet
        {
            public bool Enabled;
            public int Limit;
            public EWarningBehavior WarningBehavior;

            public SWarningSet()
            {
                Enabled = false;
                Limit = 0;
                WarningBehavior = EWarningBehavior.WARNING;
            }

            /// <summary>
            /// With a null source the fields keep their defaults of false, 0 and WARNING, which is
            /// the enum's zero value; the outer copy constructor depends on this when a threshold
            /// value is null.
            /// </summary>
            public SWarningSet(SWarningSet src)
            {
                if (src != null)
                {
                    Enabled = src.Enabled;
                    Limit = src.Limit;
                    WarningBehavior = src.WarningBehavior;
                }
            }

            public SWarningSet(bool enabled, int limit, EWarningBehavior warningBehavior)
            {
                Enabled = enabled;
                Limit = limit;
                WarningBehavior = warningBehavior;
            }

            /// <summary>
            /// Writes the enabled flag as 1 or 0, then the limit, then the behavior number; for
            /// example, enabled with limit 5 and INHIBIT gives "1,5,1".
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0},{1},{2}", Enabled ? 1 : 0, Limit, (int)WarningBehavior);
            }

            /// <summary>
            /// Changes nothing unless the text splits into exactly three parts. Each part is parsed
            /// on its own, so "1,abc,0" sets Enabled to true and WarningBehavior to WARNING but
            /// leaves Limit as it was. A null value throws.
            /// </summary>
            public void FromString(string value)
            {
                string[] splited = value.Split(new char[] { ',' });
                if( splited.Length== 3)
                {
                    int x = 0;
                    if(int.TryParse(splited[0], out x))
                    {
                        Enabled = x != 0;
                    }
                    if (int.TryParse(splited[1], out x))
                    {
                        Limit = x;
                    }
                    if (int.TryParse(splited[2], out x))
                    {
                        WarningBehavior = (EWarningBehavior)x;
                    }
                }
            }
        }


        [Serializable]
        public enum EWarningBehavior
        {
            WARNING = 0,
            INHIBIT = 1
        }

        [Serializable]
        public enum EProhibitiveCheck
        {
            NO_CHECK = 0,
            OUTSIDE_GROUPS = 1,
            ALL_MAIL = 2
        }

        public SsType<List<byte[]>> Groups { get; set; } = new SsType<List<byte[]>>();
        /// <summary>
        /// The null is cast to SsType&lt;SWarningSet&gt; because a bare null would match both the
        /// constructor that takes a value and the one that takes another SsType; the cast picks the
        /// latter.
        /// </summary>
        public SsType<SWarningSet> TotalAddresses { get; set; } = new SsType<SWarningSet>((SsType<SWarningSet>)null);
        public SsType<SWarningSet> OuterAddresses { get; set; } = new SsType<SWarningSet>((SsType<SWarningSet>)null);
        public SsType<SWarningSet> OuterDomains { get; set; } = new SsType<SWarningSet>((SsType<SWarningSet>)null);
        public SsType<SWarningSet> AttachmentFiles { get; set; } = new SsType<SWarningSet>((SsType<SWarningSet>)null);
        public SsType<SWarningSet> MailSize { get; set; } = new SsType<SWarningSet>((SsType<SWarningSet>)null);

        public SsType<EProhibitiveCheck> Prohibitive { get; set; } = new SsType<EProhibitiveCheck>(EProhibitiveCheck.NO_CHECK);
        public SsType<List<byte[]>> ProhibitiveWords { get; set; } = new SsType<List<byte[]>>();

        public SecInspection()
        {
        }

        public SecInspection(SecInspection src)
        {
            if (src != null)
            {
                SetGroups(src.Groups);
                TotalAddresses.Fixed = src.TotalAddresses.Fixed;
                TotalAddresses.Value = new SWarningSet(src.TotalAddresses.Value);
                OuterAddresses.Fixed = src.OuterAddresses.Fixed;
                OuterAddresses.Value=new SWarningSet( src.OuterAddresses.Value);
                OuterDomains.Fixed = src.OuterDomains.Fixed;
                OuterDomains.Value = new SWarningSet(src.OuterDomains.Value);
                AttachmentFiles.Fixed = src.AttachmentFiles.Fixed;
                AttachmentFiles.Value = new SWarningSet(src.AttachmentFiles.Value);
                MailSize.Fixed = src.MailSize.Fixed;
                MailSize.Value = new SWarningSet(src.MailSize.Value);
                Prohibitive = src.Prohibitive;
                SetProhibitiveWords(src.ProhibitiveWords);
            }
        }

        /// <summary>
        /// Replaces Groups with a new SsType built from the argument instead of storing the
        /// argument itself.
        /// </summary>
        public void SetGroups(SsType<List<byte[]>> groups)
        {
            Groups=new SsType<List<byte[]>>(groups);
        }

        public void SetProhibitiveWords(SsType<List<byte[]>> words)
        {
            ProhibitiveWords = new SsType<List<byte[]>>(words);
        }
    }
}
