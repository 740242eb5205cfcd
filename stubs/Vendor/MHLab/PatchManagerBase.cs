// Stand-in for MHLab.PATCH (patcher library): the callbacks shared by the launcher and install managers.
using System;

namespace MHLab.PATCH
{
    public abstract class PatchManagerBase
    {
        protected Action<int, int> _onSetMainProgressBar;
        protected Action<int, int> _onSetDetailProgressBar;
        protected Action _onIncreaseMainProgressBar;
        protected Action _onIncreaseDetailProgressBar;
        protected Action _onDownloadCompleted;
        protected Action<string, string> _onLog;
        protected Action<string, string, Exception> _onError;
        protected Action<string, string, Exception> _onFatalError;
        protected Action<string> _onTaskStarted;
        protected Action<string> _onTaskCompleted;
        protected Action<long, long, int> _onDownloadProgress;

        public void SetOnSetMainProgressBarAction(Action<int, int> a) { _onSetMainProgressBar = a; }
        public void SetOnSetDetailProgressBarAction(Action<int, int> a) { _onSetDetailProgressBar = a; }
        public void SetOnIncreaseMainProgressBarAction(Action a) { _onIncreaseMainProgressBar = a; }
        public void SetOnIncreaseDetailProgressBarAction(Action a) { _onIncreaseDetailProgressBar = a; }
        public void SetOnDownloadCompletedAction(Action a) { _onDownloadCompleted = a; }
        public void SetOnLogAction(Action<string, string> a) { _onLog = a; }
        public void SetOnErrorAction(Action<string, string, Exception> a) { _onError = a; }
        public void SetOnFatalErrorAction(Action<string, string, Exception> a) { _onFatalError = a; }
        public void SetOnTaskStartedAction(Action<string> a) { _onTaskStarted = a; }
        public void SetOnTaskCompletedAction(Action<string> a) { _onTaskCompleted = a; }
        public void SetOnDownloadProgressAction(Action<long, long, int> a) { _onDownloadProgress = a; }

        protected void Log(string main, string detail)
        {
            if (_onLog != null)
            {
                _onLog(main, detail);
            }
        }

        protected void ReportDownload(long done, long total)
        {
            if (_onDownloadProgress != null)
            {
                _onDownloadProgress(done, total, total > 0 ? (int)(done * 100 / total) : 0);
            }
        }
    }
}
