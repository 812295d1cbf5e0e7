/*
 * Declares three named outcomes, with ERROR declared between the two update results.
 */
namespace Sealed
{
  using Seal.Helpers;
  using System.Net.Http;
  using System.Net.Http.Headers;

  public enum EVersionCompareResult
  {
    /// <summary>
    /// Underlying values follow declaration order, so these are 0, 1 and 2.
    /// </summary>
    NONEED_UPDATE,
    ERROR,
    NEED_UPDATE
  }
}
