/*
 * Holds one strategy's positions and recomputes its alert state when new prices arrive.
 * UpdatePrices copies each position's price from a SecurityDictionary and increments the
 * position-evaluation counters. It then calls UpdateActualAllocations once for core and once for
 * hedge positions, which sets each position's Alerted flag and the strategy's CoreAlert and
 * HedgeAlert. It returns an AlertSummaryCollection naming the strategy if either flag is set, and
 * MergeAlerts folds such summaries together. The two counters are static and shared by all
 * instances.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using Soss.Client;

namespace Common
{
    [Serializable]
    public class Strategy
    {
        public const string SUMMARY_CACHE_NAME     = "Strategy Summary Cache";
        public const string STRATEGY_CACHE_NAME    = "Strategies Cache";
        public const string SUMMARY_OBJ_NAME       = "Alert Summary";

        private Collection<Position> _positions;

        /// <summary>
        /// These stay null when the static constructor fails to open them, which is why
        /// UpdatePrices checks them before incrementing.
        /// </summary>
        private static PerformanceCounter _totalUpdatesCounter;
        private static PerformanceCounter _updatesPerSecCounter;

        public Strategy(string id)
        {
            _positions = new Collection<Position>();
            ID = id;
        }

        static Strategy() 
        { 
            // Opens writable counters in the category created by PerfCounters.InstallCounters; any
            // exception, such as the category not existing, is swallowed and leaves the fields
            // null.
            try
            {
                _totalUpdatesCounter    = new PerformanceCounter(PerfCounters.CounterCategoryName, PerfCounters.PositionEvalsTotal, readOnly: false);
                _updatesPerSecCounter   = new PerformanceCounter(PerfCounters.CounterCategoryName, PerfCounters.PositionEvalsPerSec, readOnly: false);
            }
            catch
            {
                // Silently
            }
        }

        public Collection<Position> Positions { get { return _positions; } }
        public bool CoreAlert { get; set; }
        public bool HedgeAlert { get; set; }
        public string ID { get; set; }

        public override string ToString()
        {
            return this.ID;
        }

        public decimal GetTotalStrategyValue(PositionType type)
        {
            // Sums Exposure over positions of the given type only; with no such positions it
            // returns 0.
            var exposures = from p in Positions where (p.PositionType == type) select p.Exposure;
            return exposures.Sum();
        }

        public void UpdateActualAllocations(PositionType positionType, int alertThresholdPercent)
        {
            decimal totalCurrentStrategyValue = GetTotalStrategyValue(positionType);
            bool alert = false;

            foreach (var position in Positions)
            {
                if (position.PositionType == positionType)
                {
                    // Gives each position's percent share of its type's total exposure: exposures
                    // of 3000 and 1000 give a total of 4000, so 75 and 25.
                    position.ActualAllocationPercent = (position.Exposure/totalCurrentStrategyValue)*100;

                    // The comparison is strict: with targets of 70 and 30 and a threshold of 2,
                    // deviations of 5 and -5 both alert, but a deviation of exactly 2 would not.
                    if (Math.Abs(position.Deviation) > alertThresholdPercent)
                    {
                        // alert only ever turns true inside the loop, so one alerted position is
                        // enough to set the strategy flag.
                        alert = position.Alerted = true;
                    }
                    else
                    {
                        position.Alerted = false;
                    }
                }
            }
            
            // Any type other than Core writes HedgeAlert.
            if (positionType==PositionType.Core){
                this.CoreAlert = alert;
            }
            else{
                this.HedgeAlert = alert;
            }
        }

        public static AlertSummaryCollection UpdatePrices(Strategy strategy, SecurityDictionary latestPrices, EvalArgs evalArgs)
        {            
            foreach (var position in strategy.Positions)
            {                
                // Every position's ticker must be present in latestPrices; otherwise the keyed
                // indexer throws KeyNotFoundException.
                position.Price = latestPrices[position.Ticker].Price;
                
                // Update performance counters
                if (_updatesPerSecCounter != null)
                {
                    // Each position counts as one evaluation on both counters.
                    _updatesPerSecCounter.Increment();
                }

                if (_totalUpdatesCounter != null)
                {
                    _totalUpdatesCounter.Increment();
                }

            }
            // All prices are updated before allocations are computed, because each total uses
            // every position's new exposure.
            strategy.UpdateActualAllocations(PositionType.Core, latestPrices.AlertThresholdPercent);
            strategy.UpdateActualAllocations(PositionType.Hedge, latestPrices.AlertThresholdPercent);

            bool alert = false;
            if (strategy.CoreAlert || strategy.HedgeAlert)
            {
                alert = true;
            }

            var alertSummaryColl = new AlertSummaryCollection();
            // PositionsEvaluated counts all positions, alerted or not, while the ID is added only
            // when a core or hedge alert is set.
            alertSummaryColl.PositionsEvaluated = strategy.Positions.Count;
            if (alert) alertSummaryColl.Add(strategy.ID);

            // Reports to the evaluation that the strategy object was modified.
            evalArgs.ObjectDisposition = Soss.Client.EvalObjectDisposition.Changed;
            return alertSummaryColl;
        }

        public static AlertSummaryCollection MergeAlerts(AlertSummaryCollection alertColl1, AlertSummaryCollection alertColl2)
        {
            // alertColl1 is changed in place and returned, while alertColl2 is only read;
            // duplicate IDs are kept and the evaluated counts are added together.
            foreach (var alert in alertColl2)
            {
                alertColl1.Add(alert);
            }
            alertColl1.PositionsEvaluated += alertColl2.PositionsEvaluated;

            return alertColl1;
        }
    }
}
