namespace EvriLio
{
    /// <summary>
    /// How an attached file is sent. The member names are those of the predecessor products' XML.
    /// </summary>
    public enum EArchiveType
    {
        NORMAL,
        ZIP,
        CRYPT_ZIP,
    }
}
