/*
 * Asks the licence server whether an activation code is valid and turns the answer into a
 * LicenseInfo. Every failure path produces a disabled UNLICENSED result carrying the code and a
 * message: an empty code, an unsuccessful request, or a malformed answer. Callers therefore never
 * receive null.
 */
namespace Sealed
{
  using System;
  using Seal.General;
  using Seal.Helpers;

  /// <summary>
  /// Checks an activation code with the maker's licence server (api/license).
  /// </summary>
  public class LicenseInspector
  {
    readonly ProductDetail _product;
    readonly string _serverUrl;

    public LicenseInspector(ProductDetail product, string serverUrl)
    {
      _product = product;
      _serverUrl = serverUrl;
    }

    public LicenseInfo Check(string activation_code)
    {
      if (string.IsNullOrEmpty(activation_code))
        return unlicensed(null, null);

      string product_key = _product.ProductKey;
      string oem_key = _product.OemKey;
      string code = activation_code;   // the field name is the lambda's parameter, so the value is captured under another name
      var content = Common.CreatePostContent(product => product_key, oem => oem_key, activation_code => code);
      ServerAnswer answer = ServerRequest.Post(_serverUrl, "api/license", content);
      if (!answer.Success)
        return unlicensed(activation_code, answer.Message);

      // OK answer: run type name, master (0/1), setting lock (0/1).
      ELicenseType run_type;
      // Enum.TryParse here is case-sensitive and also accepts numeric strings. IsDefined rejects a
      // number outside ELicenseType, and UNLICENSED itself is refused as a success value.
      if (answer.Lines.Length < 3 || !Enum.TryParse(answer.Lines[0], false, out run_type)
        || !Enum.IsDefined(typeof(ELicenseType), run_type) || run_type == ELicenseType.UNLICENSED)
        return unlicensed(activation_code, "Unexpected answer from the licence server.");

      // Only the exact string "1" sets Master or SettingLock; anything else, such as "true" or "
      // 1", means false.
      return new LicenseInfo
      {
        Enabled = true,
        RunType = run_type,
        ActivationCode = activation_code,
        Master = answer.Lines[1] == "1",
        SettingLock = answer.Lines[2] == "1",
        Message = answer.Message
      };
    }

    static LicenseInfo unlicensed(string activation_code, string message)
    {
      return new LicenseInfo
      {
        Enabled = false,
        RunType = ELicenseType.UNLICENSED,
        ActivationCode = activation_code,
        Message = message
      };
    }
  }
}
