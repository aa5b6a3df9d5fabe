using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Common;
using Soss.Client;
using Xunit;

// The programs under test share the grid's store, which the GRID_STORE variable of this process
// points at, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StrategyAlerts.Tests
{
    public class MarketSimulatorTests
    {
        [Fact]
        public void PricesEveryStrategyAndStoresTheMergedAlertSummary()
        {
            string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("GRID_STORE", store);
            // A folder without the desk, so that the simulator starts none.
            string folder = Directory.CreateDirectory(Path.Combine(store, "run")).FullName;
            foreach (string file in new[] { "MarketSimulator.exe", "Common.dll", "Soss.Client.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));

            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(folder, "MarketSimulator.exe"), "20 500 3")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            ConcurrentQueue<string> output = new ConcurrentQueue<string>();
            using (Process simulator = Process.Start(start))
            {
                simulator.OutputDataReceived += (s, e) => output.Enqueue(e.Data);
                simulator.BeginOutputReadLine();
                Stopwatch sw = Stopwatch.StartNew();
                while (sw.Elapsed < TimeSpan.FromSeconds(30) && output.Count(l => l != null && l.Contains("Strategy updates took")) < 3)
                    System.Threading.Thread.Sleep(100);
                simulator.Kill();
            }

            string printed = string.Join("\n", output);
            Assert.Contains("Loading 20 strategies", printed);
            Assert.Contains("Strategy updates took", printed);
            Assert.DoesNotContain("Distributed invocation failed", printed);

            AlertSummaryCollection summary = CacheFactory.GetCache(Strategy.SUMMARY_CACHE_NAME).Get(Strategy.SUMMARY_OBJ_NAME) as AlertSummaryCollection;
            Assert.Equal(20 * 3 * 2, summary.PositionsEvaluated);
            NamedCache strategies = CacheFactory.GetCache(Strategy.STRATEGY_CACHE_NAME);
            Assert.Equal(20, strategies.Count);
            Assert.All(summary, id => Assert.NotNull(strategies.Get(id)));
            // The grid keeps what each pass computed: the actual allocations of both sides.
            Strategy stored = strategies.Get("Strategy 007") as Strategy;
            Assert.Equal(100M, Math.Round(stored.Positions.Where(p => p.PositionType == PositionType.Core).Sum(p => p.ActualAllocationPercent), 6));
            Assert.Equal(100M, Math.Round(stored.Positions.Where(p => p.PositionType == PositionType.Hedge).Sum(p => p.ActualAllocationPercent), 6));
            // Each side holds about its dollars, drawn from the strategy's seed, split over its positions.
            Random seeded = new Random(7);
            Assert.InRange(stored.GetTotalStrategyValue(PositionType.Core) / seeded.Next(10000, 1000000), 0.95M, 1.05M);
            Assert.InRange(stored.GetTotalStrategyValue(PositionType.Hedge) / seeded.Next(10000, 1000000), 0.95M, 1.05M);
        }
    }
}
