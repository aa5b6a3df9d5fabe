/*
 * Runs the market simulation from the command line, or just installs or removes its performance
 * counters. Setup reads 3000 tickers with random prices from an embedded resource, writes the
 * strategies built from them into the strategy cache, loads an invocation grid for that cache,
 * starts the price feed and launches the alerts desk program. Then, about once a second, it sends
 * a price snapshot with the current alert threshold to every cached strategy through the grid,
 * merges the returned alerts into one summary and stores it in the results cache for other
 * processes to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soss.Client;
using System.Diagnostics;
using System.Reflection;
using Common;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace MarketSimulator
{
    class Program
    {
        static void Main(string[] args)
        {
            // Check command line args
            int strategyCount;
            int priceUpdatesPerSec;
            int positionsPerStrategy;
            
            try
            {
                // A single "installcounters" or "removecounters" argument (any letter case) does
                // only that job and exits before any setup.
                if (args.Length == 1)
                {
                    if (args[0].ToLower() == "installcounters")
                    {
                        PerfCounters.InstallCounters();
                        return;
                    }

                    if (args[0].ToLower() == "removecounters")
                    {
                        PerfCounters.UninstallCounters();
                        return;
                    }
                }

                // Each argument is parsed in its own try, so a missing or non-numeric one falls
                // back to its default (2000 strategies, 1000 updates per second, 10 positions)
                // without affecting the others; e.g. running with only "500" gives 500, 1000, 10.
                try
                {
                    strategyCount = Int32.Parse(args[0]);
                }
                catch
                {
                    strategyCount = 2000;
                }

                try
                {
                    priceUpdatesPerSec = Int32.Parse(args[1]);
                }
                catch
                {
                    priceUpdatesPerSec = 1000;
                }

                try
                {
                    positionsPerStrategy = Int32.Parse(args[2]);
                }
                catch
                {
                    positionsPerStrategy = 10;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("MarketSimulator.exe strategyCount priceUpdatesPerSec positionsPerStrategy " + e.ToString());
                return;
            }

            // Some setup
            Console.WriteLine("{0}: Loading {1} strategies into the data grid, please wait...", DateTime.Now, strategyCount);
            int PriceSymbolCount = 3000;
            SecurityDictionary stockSymbols = GenerateSecurityList(PriceSymbolCount);

            // GenerateSecurityList gives null when the embedded symbol list has fewer lines than
            // requested.
            if (stockSymbols == null)
            {
                Console.WriteLine("Not enough symbols available.");
                return;
            }

            CreateStrategies(strategyCount, positionsPerStrategy, stockSymbols);

            // The GUID makes the grid name unique for each run; the executing assembly is added as
            // a dependency so the Strategy methods passed to Invoke are in an assembly known to
            // the grid.
            InvocationGridBuilder igBuilder = new InvocationGridBuilder("Strategy Worker Grid " + Guid.NewGuid().ToString());
            igBuilder.AddDependency(Assembly.GetExecutingAssembly());
            InvocationGrid ig = igBuilder.Load();

            ExchangeSimulator es = new ExchangeSimulator(stockSymbols, priceUpdatesPerSec);
            es.StartSimulatedFeed();

            Stopwatch sw = new Stopwatch();
            NamedCache strategyCache = CacheFactory.GetCache(Strategy.STRATEGY_CACHE_NAME);
            NamedCache strategyResultsCache = CacheFactory.GetCache(Strategy.SUMMARY_CACHE_NAME);
            NamedCache settingsCache = CacheFactory.GetCache(Settings.SETTINGS_CACHE_NAME);

            // Must be set before the Invoke in the loop, which runs the strategy methods on this
            // grid.
            strategyCache.InvocationGrid = ig;

            Thread.Sleep(500);

            LaunchStrategyAlertDesk();

            while (true)
            {
                AlertSummaryCollection asc = null;

                try
                {
                    // Get settings
                    Settings settings = settingsCache.Retrieve(Settings.SETTINGS_OBJ_NAME, false) as Settings;
                    // With no stored settings, defaults are created and written back so later
                    // passes and other readers of the settings cache find them.
                    if (settings == null)
                    {
                        settings = new Settings();
                        settings.MaxAllowedDeviationPercent = Settings.DEFAULT_MAX_DEVIATION_PCT;
                        settingsCache.Insert(Settings.SETTINGS_OBJ_NAME, settings, settingsCache.DefaultCreatePolicy, true, false);
                    }

                    // Update strategies with latest prices
                    SecurityDictionary latestPrices = es.GetSnapshot();
                    latestPrices.AlertThresholdPercent = settings.MaxAllowedDeviationPercent;

                    sw.Restart();

                    // Runs Strategy.UpdatePrices on the cached strategies with the snapshot and
                    // combines their results with Strategy.MergeAlerts, giving up after one minute
                    // with a timeout.
                    asc = 
                        strategyCache.Invoke<Strategy, SecurityDictionary, AlertSummaryCollection>(null, latestPrices, Strategy.UpdatePrices, Strategy.MergeAlerts, TimeSpan.FromMinutes(1));

                    sw.Stop();

                    // Paces the loop to one pass per second and reports at least a full second:
                    // e.g. a 300 ms invocation sleeps 700 ms and records 1000 ms, while a 1400 ms
                    // one records 1.4 s; the printed time is the measured one, as the sleep comes
                    // after the stopwatch stopped.
                    if (sw.ElapsedMilliseconds < 1000)
                    {
                        Thread.Sleep(1000 - (int)sw.ElapsedMilliseconds);

                        if (asc != null) asc.EvaluationTime = TimeSpan.FromMilliseconds(1000);
                    }
                    else
                    {
                        if (asc != null) asc.EvaluationTime = sw.Elapsed;
                    }

                    Console.WriteLine("{0}: Strategy updates took {1} ms", DateTime.Now, sw.ElapsedMilliseconds);
                    // asc may be null and is stored as it stands, replacing the previous summary.
                    strategyResultsCache[Strategy.SUMMARY_OBJ_NAME] = asc;
                }
                catch (MethodInvocationException methodEx)
                {
                    Console.WriteLine("Distributed invocation failed. Exception(s) follow:");

                    // The per-server failures are read from the exception's Data entry; this error
                    // ends Main, while timeouts and other exceptions below only log and retry on
                    // the next pass.
                    foreach (Exception ex in methodEx.Data["MethodInvocationExceptions"] as IList<Exception>)
                    {
                        Console.WriteLine(ex.ToString());
                        Console.WriteLine("-----------");
                    }
                    return;
                }
                catch(Soss.Client.TimeoutException ex)
                {
                    Console.WriteLine(DateTime.Now.ToString() + ": Invocation timeout: " + ex.Message);
                    continue;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Unexpected exception: " + ex.ToString());
                    continue;
                }
            }
        }

        /// <summary>
        /// Closes the main window of any running alerts desk process, matched by name ignoring
        /// case, then starts a fresh one from the current directory.
        /// </summary>
        public static void LaunchStrategyAlertDesk()
        {
            try
            {
                Process[] processes = Process.GetProcesses();

                foreach (Process p in processes)
                {
                    if (string.Compare(p.ProcessName, Settings.STRATEGY_ALERTS_DESK_PROCESS, true) == 0)
                        p.CloseMainWindow();
                }

                Process.Start(new ProcessStartInfo(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), Settings.STRATEGY_ALERTS_DESK_PROCESS + ".exe"))
                {
                    WindowStyle = ProcessWindowStyle.Normal
                });
            }
            catch (Exception ex)
            {
                // A missing program is recognised only by comparing the exception message text,
                // ignoring case; any other failure is printed in full, and neither stops the
                // simulation.
                if (string.Compare(ex.Message, "The system cannot find the file specified", true) == 0)
                {
                    Console.WriteLine(string.Format("The {0}.exe program was not found in the current directory, please start it manually", Settings.STRATEGY_ALERTS_DESK_PROCESS));
                }
                else
                {
                    Console.WriteLine(string.Format("Unexpected exception occurred while launching the {0}.exe program: {1}", Settings.STRATEGY_ALERTS_DESK_PROCESS, ex.ToString()));
                }
            }
        }

        /// <summary>
        /// Reads one ticker per line from the embedded resource and gives each a whole-number
        /// starting price from 1 to 99 and the current time.
        /// </summary>
        public static SecurityDictionary GenerateSecurityList(int count)
        {
            SecurityDictionary securityCollection = new SecurityDictionary();
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.StreamReader symbols = new System.IO.StreamReader(asm.GetManifestResourceStream("MarketSimulator.Symbols.txt"));
            Random r = new Random();

            for (int i = 0; i < count; i++)
            {
                string s = symbols.ReadLine();
                if (s != null)
                {
                    Security security = new Security(s, r.Next(1, 100), DateTime.Now);
                    securityCollection.Add(security);
                }
                else
                {
                    symbols.Close();
                    return null;
                }
            }

            symbols.Close();

            return securityCollection;
        }

        private static List<string> CreateStrategies(int count, int positionsPerStrategy, SecurityDictionary stockSymbols)
        {
            List<string> strategyKeys = new List<string>(count * positionsPerStrategy);
            // Every position gets an equal share of its side, rounded to one decimal: 10 positions
            // give 10.0 percent, 3 give 33.3.
            decimal percentPerPosition = Math.Round(100.0M / positionsPerStrategy, 1);

            NamedCache strategyCache = CacheFactory.GetCache(Strategy.STRATEGY_CACHE_NAME);
            strategyCache.LockRetryInterval = 5;
            CreatePolicy stratPolicy = new CreatePolicy(0);
                        
            // Strategies are built and inserted concurrently, one per id; the id is zero-padded to
            // at least three digits, e.g. 7 becomes "Strategy 007".
            Parallel.For(0, count, (int strategyId) =>
            {
                Strategy s = new Strategy("Strategy " + strategyId.ToString("000"));
                // Seeding with the id makes each strategy's budgets and ticker picks the same on
                // every run for a given id, with ticker picks reaching the same symbols only when
                // the symbol list order matches.
                Random r = new Random(strategyId);
                decimal longSideDollars = r.Next(10000, 1000000);
                decimal shortSideDollars = r.Next(10000, 1000000);

                for (int pos = 0; pos < positionsPerStrategy; pos++)
                {
                    // Calc buy position
                    Security buySecurity = stockSymbols[r.Next(stockSymbols.Count)];
                    
                    // Each pass adds one Core and one Hedge position picked at random, so a
                    // strategy holds twice positionsPerStrategy positions and may repeat a ticker;
                    // shares are the side's dollars times the percent, over 100, over the price,
                    // to whole shares: 500000 at 10.0 percent and a price of 50 gives 1000.
                    Position p1 = new Position()
                    {
                        PositionType = PositionType.Core,
                        Ticker = buySecurity.Ticker,
                        TargetAllocationPercent = percentPerPosition,
                        Price = buySecurity.Price,
                        Shares = Math.Round(longSideDollars * percentPerPosition / 100 / buySecurity.Price, 0)
                    };

                    s.Positions.Add(p1);

                    // Calc sell position
                    Security sellSecurity = stockSymbols[r.Next(stockSymbols.Count)];

                    Position p2 = new Position()
                    {
                        PositionType = PositionType.Hedge,
                        Ticker = sellSecurity.Ticker,
                        TargetAllocationPercent = percentPerPosition,
                        Price = sellSecurity.Price,
                        Shares = Math.Round(shortSideDollars * percentPerPosition / 100 / sellSecurity.Price, 0)
                    };

                    s.Positions.Add(p2);
                }

                strategyCache.Insert(s.ID, s, stratPolicy, true, false);
                // The lock is needed because Parallel.For adds keys from several threads at once;
                // the list gets one key per strategy.
                lock (strategyKeys)
                    strategyKeys.Add(s.ID);
            });

            return strategyKeys;
        }
    }
}
