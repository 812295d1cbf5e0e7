/*
 * Holds one locale entry, pairing a numeric LCID with its locale name and Japanese name, all fixed
 * by the constructor.
 */
namespace Seal.General
{
    public class LcidDefinition
    {
        public uint Lcid { get; private set; }
        public string LocaleName { get; private set; }
        public string JapaneseName { get; private set; }

        public LcidDefinition(uint lcid, string locale, string japanese)
        {
            Lcid = lcid;
            LocaleName = locale;
            JapaneseName = japanese;
        }
    }
}
