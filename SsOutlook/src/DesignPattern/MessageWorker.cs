using System;
using System.Threading;
using System.Threading.Tasks;

namespace Seal.DesignPattern
{
    /// <summary>
    /// A job run in three phases: previous, work and exit, each with Start/Execute/Exit hooks.
    /// After WorkExecute the step set by setNextStep runs again and again until a step sets null
    /// or one of the exits (SuccessfullyExit, ErrorExit, AbortExit) or Cancel is called; a step
    /// that leaves itself as the next step is polled with a short sleep in between. An exit called
    /// in the previous phase skips the work phase. The exit phase always runs.
    /// </summary>
    public abstract class MessageWorker
    {
        public enum EWorkerResult
        {
            WORKING,
            SUCCESSFULLY,
            ERROR,
            CANCELED,
            ABORTED,
        }

        protected const int PollMilliseconds = 20;

        protected SsOutlook.AddinLogic Logic;

        private volatile Action _nextStep;
        private volatile bool _exitCalled;
        private volatile bool _canceled;
        private volatile bool _terminated;
        private volatile EWorkerResult _workerResult = EWorkerResult.WORKING;

        public bool Canceled => _canceled;
        public bool Terminated { get => _terminated; protected set => _terminated = value; }
        public EWorkerResult WorkerResult { get => _workerResult; protected set => _workerResult = value; }

        public abstract int getTotalVolume();
        public abstract int getProcessedVolume();

        protected virtual void PreviousStart() { }
        protected virtual void PreviousExecute() { }
        protected virtual void PreviousExit() { }
        protected virtual void WorkStart() { }
        protected virtual void WorkExecute() { }
        protected virtual void WorkExit() { }
        protected virtual void ExitStart() { }
        protected virtual void ExitExecute() { }
        protected virtual void ExitExit() { }

        protected void setNextStep(Action step)
        {
            _nextStep = step;
        }

        protected void SuccessfullyExit() { exit(EWorkerResult.SUCCESSFULLY); }
        protected void ErrorExit() { exit(EWorkerResult.ERROR); }
        protected void AbortExit() { exit(EWorkerResult.ABORTED); }

        private void exit(EWorkerResult result)
        {
            WorkerResult = result;
            _exitCalled = true;
        }

        /// <summary>
        /// Asks the work phase to stop after the running step.
        /// </summary>
        public void Cancel()
        {
            _canceled = true;
        }

        private bool stopping => _exitCalled || _canceled;

        public void Run()
        {
            _exitCalled = false;
            _nextStep = null;
            try
            {
                PreviousStart();
                PreviousExecute();
                PreviousExit();
                if (!stopping)
                {
                    WorkStart();
                    if (!stopping)
                    {
                        WorkExecute();
                        run_steps();
                    }
                    WorkExit();
                }
            }
            catch (Exception ex)
            {
                Logic?.ErrorLog(GetType().Name + ": " + ex.Message);
                WorkerResult = EWorkerResult.ERROR;
            }
            if (_canceled && WorkerResult == EWorkerResult.WORKING)
            {
                WorkerResult = EWorkerResult.CANCELED;
            }
            try
            {
                ExitStart();
                ExitExecute();
                ExitExit();
            }
            catch (Exception ex)
            {
                Logic?.ErrorLog(GetType().Name + ": " + ex.Message);
            }
            Terminated = true;
        }

        public Task RunAsync()
        {
            return Task.Run(() => Run());
        }

        private void run_steps()
        {
            while (!stopping)
            {
                Action step = _nextStep;
                if (step == null)
                {
                    break;
                }
                step();
                if (!stopping && _nextStep == step)
                {
                    Thread.Sleep(PollMilliseconds);
                }
            }
        }
    }
}
