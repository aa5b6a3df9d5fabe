using System.Threading;

namespace StrategyAlertsDesk
{
   /// <summary>
   /// Handed to the monitoring worker; the Stop button sets the handle to end its loop.
   /// </summary>
   public class BackgroundWorkerParameters
   {
      public AutoResetEvent statusMonitorWaitHandle;
   }
}
