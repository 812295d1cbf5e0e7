namespace SsSettings.Settings
{
    /// <summary>
    /// The first commit imports this namespace (FormCompressor: using SsSettings.Settings) but uses
    /// no type from it; a namespace exists only with a type in it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
