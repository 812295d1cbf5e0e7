namespace EvriLio
{
    /// <summary>
    /// What the Ctrl key does while a file is attached. NONE (the zero value) means it does nothing;
    /// NORMAL: Ctrl attaches the file as it is; INVERT: the file is archived only with Ctrl.
    /// </summary>
    public enum ECtrlBehavior
    {
        NONE,
        NORMAL,
        INVERT,
    }
}
