// Stand-in for Octodiff (binary delta library): progress sink for long delta operations.
namespace Octodiff.Core
{
    public interface IProgressReporter
    {
        void ReportProgress(string operation, long currentPosition, long total);
    }
}
