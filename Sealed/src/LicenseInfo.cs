namespace Sealed
{
  /// <summary>
  /// Result of a licence check.
  /// </summary>
  public class LicenseInfo
  {
    public bool Enabled { get; set; }
    public ELicenseType RunType { get; set; }
    public string ActivationCode { get; set; }
    public bool Master { get; set; }
    public bool SettingLock { get; set; }
    /// <summary>
    /// Text of the server's answer or refusal; may be null.
    /// </summary>
    public string Message { get; set; }
  }
}
