namespace Sealed
{
  /// <summary>
  /// Licence level, ordered: a higher value allows more.
  /// </summary>
  public enum ELicenseType
  {
    UNLICENSED = 0,
    INSTALLED = 1,
    BUSINESS_PACK = 2
  }
}
