namespace Seal.Helpers
{
  using System;
  using System.Net.Http;
  using System.Threading.Tasks;

  /// <summary>
  /// Answer of the maker's server: the first line of the body is "OK" or "NG";
  /// after "NG" the next line is the message, after "OK" come the payload lines.
  /// </summary>
  public class ServerAnswer
  {
    public bool Success;
    public string Message;
    public string[] Lines;
  }

  public static class ServerRequest
  {
    public static int TimeoutSeconds { get; set; } = 10;

    /// <summary>
    /// Posts the form content to baseUrl + path. Never throws: a network error, a timeout or
    /// an unexpected answer gives Success == false with the error text as Message.
    /// </summary>
    public static ServerAnswer Post(string baseUrl, string path, FormUrlEncodedContent content)
    {
      try
      {
        string url = (baseUrl ?? "").TrimEnd('/') + "/" + path.TrimStart('/');
        // Run on the thread pool so a caller on a UI thread cannot deadlock on .Result.
        string body = Task.Run(async () =>
        {
          using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) })
          using (var response = await client.PostAsync(url, content).ConfigureAwait(false))
          {
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
          }
        }).GetAwaiter().GetResult();
        return parse_answer(body);
      }
      catch (TaskCanceledException)
      {
        return new ServerAnswer { Success = false, Message = "The server did not answer in time.", Lines = new string[0] };
      }
      catch (Exception ex)
      {
        var inner = ex;
        while (inner.InnerException != null)
          inner = inner.InnerException;
        return new ServerAnswer { Success = false, Message = inner.Message, Lines = new string[0] };
      }
    }

    static ServerAnswer parse_answer(string body)
    {
      string[] lines = (body ?? "").Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
      string[] payload = new string[lines.Length - 1];
      Array.Copy(lines, 1, payload, 0, payload.Length);

      if (lines[0] == "OK")
        return new ServerAnswer { Success = true, Message = null, Lines = payload };
      if (lines[0] == "NG")
        return new ServerAnswer { Success = false, Message = payload.Length > 0 ? payload[0] : "", Lines = payload };
      return new ServerAnswer { Success = false, Message = "Unexpected answer from the server.", Lines = new string[0] };
    }
  }
}
