using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Seal.General;
using Seal.Helpers;
using SsOutlook;

namespace SsSettings
{
    /// <summary>
    /// Shared settings kept in step with the maker's server.
    /// UpdateTime is the time of the copy held: the file's last write time in UTC, or the
    /// server's time of the copy it was loaded from. The requests run on a Task; the Finished
    /// events are raised on the caller's SynchronizationContext when it has one (so a worker that
    /// pumps messages on the UI thread gets them there), else on the Task's thread.
    /// </summary>
    public class SyncSettings<T> : SsEncryptSettings<T> where T : class, new()
    {
        private const string TimeFormat = "yyyyMMddHHmmss";

        public event SettingEventHandler CheckNeedUpdateFinished;
        public event SettingEventHandler UpdateFinished;
        public event SettingEventHandler UploadFinished;

        public DateTime UpdateTime { get; set; }

        public SyncSettings(string filename) : base(filename) { }

        public override bool Read()
        {
            bool result = base.Read();
            UpdateTime = File.Exists(FileName) ? File.GetLastWriteTimeUtc(FileName) : DateTime.MinValue;
            return result;
        }

        public override bool Write()
        {
            bool result = base.Write();
            if (result)
            {
                UpdateTime = File.GetLastWriteTimeUtc(FileName);
            }
            return result;
        }

        /// <summary>
        /// Asks whether the server holds a newer copy. CheckNeedUpdateFinished: Flag = newer.
        /// </summary>
        public virtual void CheckNeedUpdate(AddinLogic logic)
        {
            string stamp = UpdateTime.ToString(TimeFormat, CultureInfo.InvariantCulture);
            run(logic, "api/settings/check", Common.CreatePostContent(
                company => logic.AddinCompany, product => AddinLogic.ProductInformation.ProductKey, time => stamp), answer =>
            {
                if (!answer.Success)
                {
                    return new SettingEventArgs(answer.Message ?? "", false);
                }
                return new SettingEventArgs(null, answer.Lines.Length > 0 && answer.Lines[0].Trim() == "1");
            }, () => CheckNeedUpdateFinished);
        }

        /// <summary>
        /// Loads the server's copy: it replaces the data and is written to the file.
        /// UpdateFinished: Message = error or null, Flag = updated.
        /// </summary>
        public virtual void ReadFromServer(AddinLogic logic)
        {
            run(logic, "api/settings/load", Common.CreatePostContent(
                company => logic.AddinCompany, product => AddinLogic.ProductInformation.ProductKey), answer =>
            {
                if (!answer.Success)
                {
                    return new SettingEventArgs(answer.Message ?? "", false);
                }
                try
                {
                    if (answer.Lines.Length < 2)
                    {
                        return new SettingEventArgs("Unexpected answer from the server.", false);
                    }
                    DateTime time = DateTime.ParseExact(answer.Lines[0].Trim(), TimeFormat, CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    T loaded = Deserialize(Encoding.UTF8.GetString(Convert.FromBase64String(answer.Lines[1].Trim())));
                    if (loaded == null)
                    {
                        return new SettingEventArgs("Unexpected answer from the server.", false);
                    }
                    data = loaded;
                    Check();
                    if (!Write())
                    {
                        return new SettingEventArgs(ErrorMessage, false);
                    }
                    File.SetLastWriteTimeUtc(FileName, time);
                    UpdateTime = time;
                    return new SettingEventArgs(null, true);
                }
                catch (Exception ex)
                {
                    return new SettingEventArgs(ex.InnerException?.Message ?? ex.Message, false);
                }
            }, () => UpdateFinished);
        }

        /// <summary>
        /// Stores the current data as the server's copy. UploadFinished: Flag = stored.
        /// </summary>
        public virtual void WriteToServer(AddinLogic logic)
        {
            DateTime now = DateTime.UtcNow;
            string stamp = now.ToString(TimeFormat, CultureInfo.InvariantCulture);
            string payload;
            try
            {
                payload = Convert.ToBase64String(Encoding.UTF8.GetBytes(Serialize(this.data)));
            }
            catch (Exception ex)
            {
                raise(SynchronizationContext.Current, UploadFinished, new SettingEventArgs(ex.Message, false));
                return;
            }
            run(logic, "api/settings/save", Common.CreatePostContent(
                company => logic.AddinCompany, product => AddinLogic.ProductInformation.ProductKey, time => stamp, data => payload), answer =>
            {
                if (!answer.Success)
                {
                    return new SettingEventArgs(answer.Message ?? "", false);
                }
                // The held copy is now the server's: stamp it so the next check finds nothing newer.
                UpdateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Utc);
                if (File.Exists(FileName))
                {
                    File.SetLastWriteTimeUtc(FileName, UpdateTime);
                }
                return new SettingEventArgs(null, true);
            }, () => UploadFinished);
        }

        /// <summary>
        /// Posts on a Task; the answer is turned into event arguments (and applied) on the
        /// caller's context, then the event is raised there.
        /// </summary>
        private void run(AddinLogic logic, string path, System.Net.Http.FormUrlEncodedContent content,
            Func<ServerAnswer, SettingEventArgs> apply, Func<SettingEventHandler> handler)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            string url = logic.ServerUrl;
            Task.Run(() =>
            {
                ServerAnswer answer = ServerRequest.Post(url, path, content);
                Action finish = () =>
                {
                    SettingEventArgs e;
                    try
                    {
                        e = apply(answer);
                    }
                    catch (Exception ex)
                    {
                        e = new SettingEventArgs(ex.Message, false);
                    }
                    handler()?.Invoke(this, e);
                };
                if (context != null)
                {
                    context.Post(_ => finish(), null);
                }
                else
                {
                    finish();
                }
            });
        }

        private void raise(SynchronizationContext context, SettingEventHandler handler, SettingEventArgs e)
        {
            if (context != null)
            {
                context.Post(_ => handler?.Invoke(this, e), null);
            }
            else
            {
                Task.Run(() => handler?.Invoke(this, e));
            }
        }
    }
}
