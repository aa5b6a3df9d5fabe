namespace StrategyAlertsDesk
{
   /// <summary>
   /// What one monitoring pass read from the grid, handed from the background worker to the form.
   /// </summary>
   public class StrategyState
   {
      public Common.AlertSummaryCollection strategyList;
      public Common.Strategy SelectedStrategy;
   }
}
