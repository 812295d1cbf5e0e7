/*
 * Shorthand constant for the INSTALLED licence type.
 */
namespace Sealed
{
  public static class RunType
  {
    public const ELicenseType Installed = ELicenseType.INSTALLED;
  }
}
