/*
 * Posts the product key to the server's version endpoint and compares the first answer line, read
 * as a version, with the installed version.
 */
namespace Sealed
{
  using Seal.General;
  using Seal.Helpers;

  /// <summary>
  /// Compares the installed version with the latest one the maker's server names (api/version).
  /// </summary>
  public static class VersionChecker
  {
    public static EVersionCompareResult Compare(string serverUrl, ProductDetail product, string installedVersion)
    {
      string product_key = product.ProductKey;
      ServerAnswer answer = ServerRequest.Post(serverUrl, "api/version", Common.CreatePostContent(product => product_key));
      if (!answer.Success || answer.Lines.Length < 1 || string.IsNullOrEmpty(answer.Lines[0]))
        return EVersionCompareResult.ERROR;

      var latest = Common.CreateVersionFromString(answer.Lines[0]);
      // A null installed version is passed on as an empty string.
      var installed = Common.CreateVersionFromString(installedVersion ?? "");
      // Only a strictly older installed version gives NEED_UPDATE; an equal or newer one gives
      // NONEED_UPDATE.
      return installed < latest ? EVersionCompareResult.NEED_UPDATE : EVersionCompareResult.NONEED_UPDATE;
    }
  }
}
