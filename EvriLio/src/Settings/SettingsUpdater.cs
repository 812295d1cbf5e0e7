/*
 * Runs the shared-settings license update as a MessageWorker whose steps are chained through
 * setNextStep. PreviousExecute ends successfully at once unless the setting lock is Lockable.
 * Otherwise WorkExecute schedules doCheckUpdate, which asks GSettings whether an update is needed
 * and then waits in doWait. The answer handler either fails, ends successfully, or schedules
 * doUpdate, which reads from the server and waits in doWait again. doWait aborts once the shared
 * stopwatch passes MAX_WAIT_SECONDS. Progress is reported against a total of 3.
 */
using Seal.DesignPattern;
using Seal.Slogger;
using SsSettings;
using SsOutlook;
using System;
using System.Diagnostics;

namespace EvriLio.Settings
{
    public class SettingsUpdater:MessageWorker
    {
        /// <summary>
        /// One unit each is counted for passing the lock check, learning that an update is needed,
        /// and finishing the update, so a full run goes 1, 2, 3. An early success jumps straight to
        /// 3, and errors leave the count where it was.
        /// </summary>
        int TotalVolume;
        int ProcessedVolume;

        GlobalSettings GSettings;
        SscLogger Logger;
        Stopwatch Timer;
        const int MAX_WAIT_SECONDS = 10;
        public bool Updated { get; private set; }
        public string ErrorMessage { get; private set; }

        public SettingsUpdater(BizLogic logic, GlobalSettings global_settings)
        {
            Logic = logic;
            Logger = logic.Logger;
            TotalVolume = 3;
            ProcessedVolume = 0;
            Terminated = false;
            GSettings = global_settings;
            Updated = false;
            Timer = null;
        }

        public override int getTotalVolume()
        {
            return TotalVolume;
        }

        public override int getProcessedVolume()
        {
            return ProcessedVolume;
        }

        protected override void PreviousStart()
        {
            WorkerResult = EWorkerResult.WORKING;
            Logger?.debugLog("SettingsUpdater::PreviousStart");
        }

        protected override void PreviousExecute()
        {
            Logger?.debugLog("SettingsUpdater::PreviousExecute");
            // Without a Lockable lock no server check is made: progress is filled and the worker
            // exits successfully.
            if(GSettings != null && GSettings.Data != null
                && GSettings.Data.SettingLock != null && GSettings.Data.SettingLock.Lockable)
            {
                ProcessedVolume++;
            }
            else
            {
                ProcessedVolume = TotalVolume;
                SuccessfullyExit();
            }
        }

        protected override void PreviousExit()
        {
        }

        protected override void WorkStart()
        {
            Logger?.debugLog("SettingsUpdater::WorkStart");
        }

        protected override void WorkExecute()
        {
            Logger?.debugLog("SettingsUpdater::WorkExecute");
            setNextStep(doCheckUpdate);
        }

        protected override void WorkExit()
        {
            Logger?.debugLog("SettingsUpdater::WorkExit");
        }

        protected override void ExitStart()
        {
            Logger?.debugLog("SettingsUpdater::ExitStart");
        }

        protected override void ExitExecute()
        {
            Logger?.debugLog("SettingsUpdater::ExitExecute");
        }

        protected override void ExitExit()
        {
            Logger?.debugLog("SettingsUpdater::ExitExecute");
            // A run that succeeded after cancellation was requested is reported as CANCELED
            // instead.
            if (WorkerResult == EWorkerResult.SUCCESSFULLY && Canceled)
            {
                WorkerResult = EWorkerResult.CANCELED;
            }
            Terminated = true;
        }


        private void doCheckUpdate()
        {
            Logger?.traceLog("license working :start checking need to update");
            // The handler is attached and doWait is set before CheckNeedUpdate is called. A
            // completion raised during that call is therefore still caught, and its own
            // setNextStep is not then overwritten by doWait.
            GSettings.CheckNeedUpdateFinished += onCheckNeedUpdateFinished;
            Timer = new Stopwatch();
            Timer.Start();
            setNextStep(doWait);
            GSettings.CheckNeedUpdate(Logic);
        }

        private void doWait()
        {
            System.Windows.Forms.Application.DoEvents();
            if (!Terminated && Timer != null)
            {
                TimeSpan passed = Timer.Elapsed;
                // The abort fires once the total elapsed time exceeds MAX_WAIT_SECONDS.
                if (MAX_WAIT_SECONDS < passed.TotalSeconds)
                {
                    Logger?.traceLog("license working :Update license timeouted.");
                    ErrorMessage = "Update license timeouted.";
                    // Both handlers are detached so that a late answer after the abort cannot move
                    // the worker to another step.
                    GSettings.CheckNeedUpdateFinished -= onCheckNeedUpdateFinished;
                    GSettings.UpdateFinished -= onUpdateFinished;
                    AbortExit();
                }
            }
        }


        private void onCheckNeedUpdateFinished(object sender, SettingEventArgs e)
        {
            // Detaching first means a later raise of the event does not reach this handler again.
            GSettings.CheckNeedUpdateFinished -= onCheckNeedUpdateFinished;
            Logger?.debugLog("SettingsUpdater::onCheckNeedUpdateFinished");
            // Stopping without resetting lets doUpdate resume the same count: if the check took 4
            // seconds, the update gets about 6 more before doWait aborts.
            Timer?.Stop();
            // A non-empty message means failure and takes precedence over Flag; with no message,
            // Flag true means an update is needed.
            if (!string.IsNullOrEmpty(e.Message))
            {
                Logger?.traceLog("license working :response error : " + e.Message);
                setNextStep(null);
                ErrorMessage = e.Message;
                ErrorExit();
            }
            else if(e.Flag)
            {
                // need to update
                Logger?.traceLog("license working :Need to update!");
                setNextStep(doUpdate);
                ProcessedVolume++;
            }
            else
            {
                // no need to update
                Logger?.debugLog("license working :No need to update.");
                setNextStep(null);
                ProcessedVolume = TotalVolume;
                SuccessfullyExit();
            }
        }

        private void doUpdate()
        {
            Logger?.traceLog("license updating:start to update!");
            GSettings.UpdateFinished += onUpdateFinished;
            Timer.Start();
            setNextStep(doWait);
            GSettings.ReadFromServer(Logic);
        }

        private void onUpdateFinished(object sender, SettingEventArgs e)
        {
            Logger?.traceLog("license updating:finished to update!");
            GSettings.UpdateFinished -= onUpdateFinished;
            if (!string.IsNullOrEmpty(e.Message)){
                Logger?.traceLog("license updater: error by " + e.Message);
                ErrorMessage = e.Message;
                ErrorExit();
            }
            else
            {
                WorkerResult = MessageWorker.EWorkerResult.SUCCESSFULLY;
                Logger?.traceLog("license updating:update finished!");
                Updated = true;
                ProcessedVolume++;
            }
            // Replacing the next step with null on both paths ends the doWait step that doUpdate
            // set.
            setNextStep(null);
        }
    }
}
