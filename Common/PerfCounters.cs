/*
 * Creates and removes the Windows performance counter category that Strategy writes its evaluation
 * counts to. InstallCounters builds four counter definitions, a running total and a per-second
 * rate for both price updates and position evaluations. It registers them as one single-instance
 * category, but only if that category is not already present. UninstallCounters deletes the whole
 * category. Both methods report their outcome on the console and swallow exceptions instead of
 * throwing.
 */
using System;
using System.Diagnostics;

namespace Common
{
    public class PerfCounters
    {
        //
        // Perf Counter Category (one page listing all performance counters)
        //
        public const string CounterCategoryName = "Strategy Alerts";

        //
        // Perf Counter Names
        //
        public const string PriceUpdatesTotal 		= "Total Price Updates";
        public const string PriceUpdatesPerSec 		= "Price Updates/sec";
        public const string PositionEvalsTotal 		= "Total Position Evaluations";
        public const string PositionEvalsPerSec 	= "Position Evaluations/sec";

        public static void InstallCounters()
        {
            try
            {
                // An existing category is left untouched, so changed counter definitions take
                // effect only after UninstallCounters has removed it.
                if (PerformanceCounterCategory.Exists(CounterCategoryName) == false)
                {
                    CounterCreationDataCollection counters = new CounterCreationDataCollection();

                    CounterCreationData priceUpdatesTotal = new CounterCreationData();
                    // NumberOfItems64 shows the raw accumulated value, so this total keeps growing
                    // with each Increment.
                    priceUpdatesTotal.CounterType = PerformanceCounterType.NumberOfItems64;
                    priceUpdatesTotal.CounterName = PriceUpdatesTotal;
                    counters.Add(priceUpdatesTotal);

                    CounterCreationData priceUpdatesPerSec = new CounterCreationData();
                    // RateOfCountsPerSecond32 is shown as the increase between two samples divided
                    // by the elapsed seconds, so the same Increment calls that raise the total
                    // drive this rate.
                    priceUpdatesPerSec.CounterType = PerformanceCounterType.RateOfCountsPerSecond32;
                    priceUpdatesPerSec.CounterName = PriceUpdatesPerSec;
                    counters.Add(priceUpdatesPerSec);

                    CounterCreationData positionEvalsTotal = new CounterCreationData();
                    positionEvalsTotal.CounterType = PerformanceCounterType.NumberOfItems64;
                    positionEvalsTotal.CounterName = PositionEvalsTotal;
                    counters.Add(positionEvalsTotal);

                    CounterCreationData positionEvalsPerSec = new CounterCreationData();
                    positionEvalsPerSec.CounterType = PerformanceCounterType.RateOfCountsPerSecond32;
                    positionEvalsPerSec.CounterName = PositionEvalsPerSec;
                    counters.Add(positionEvalsPerSec);

                    // SingleInstance means the counters are opened without an instance name, as
                    // Strategy's static constructor does.
                    PerformanceCounterCategory.Create(
                        categoryName: CounterCategoryName,
                        categoryHelp: "Counters to measure Strategy Alerts activity.",
                        categoryType: PerformanceCounterCategoryType.SingleInstance,
                        counterData: counters
                        );

                    Console.WriteLine("Successfully installed performance category '{0}'.", 
                        CounterCategoryName
                        );
                }
            }
            catch (Exception ex)
            {
                // Any exception ends here and is only printed, so the caller cannot tell that
                // installation failed.
                Console.WriteLine(
                    "Counter installation failed. " + ex.Message);
            }
        }

        public static void UninstallCounters()
        {
            try
            {
                if (PerformanceCounterCategory.Exists(CounterCategoryName))
                {
                    // Deleting the category removes all four counters together.
                    PerformanceCounterCategory.Delete(CounterCategoryName);
                    Console.WriteLine("Successfully uninstalled performance category '{0}'.", 
                        CounterCategoryName
                        );
                }
                else
                {
                    Console.WriteLine("Could not find performance category '{0}'. Nothing to do.",
                        CounterCategoryName
                        );
                }
            }
            catch (Exception ex)
            {
                // Unlike installation, this prints the full exception text including the stack
                // trace.
                Console.WriteLine("An error occurred while uninstalling the performance counters.");
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
