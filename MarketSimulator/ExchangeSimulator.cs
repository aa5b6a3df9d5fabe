/*
 * Simulates a live market feed over its own copy of a set of securities. The constructor fills
 * _latestPrices with DeepCopy results of the given securities, and StartSimulatedFeed runs a
 * background loop that keeps changing random tickers' prices in one-second batches. GetSnapshot
 * copies the dictionary under the same lock the loop writes under, so a reader never sees an entry
 * with its ticker, price and timestamp only partly written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soss.Client;
using System.Threading;
using System.Threading.Tasks;
using Common;
using System.Diagnostics;

namespace MarketSimulator
{
    class ExchangeSimulator
    {
        int _priceUpdatesPerSec;
        SecurityDictionary _latestPrices;
        PerformanceCounter _updatesPerSecCounter;
        PerformanceCounter _totalUpdatesCounter;

        const decimal MAX_PRICE_CHANGE_PERCENT = 1.5M;

        /// <summary>
        /// Counters are optional: if creating one throws (for example when the counter category is
        /// not installed), the exception is swallowed and that counter stays null, which the feed
        /// checks before each Increment.
        /// </summary>
        public ExchangeSimulator(SecurityDictionary securities, int priceUpdatesPerSec)
        {
            _priceUpdatesPerSec = priceUpdatesPerSec;
            _latestPrices = new SecurityDictionary();

            foreach (Security s in securities)
                _latestPrices.Add(s.DeepCopy());
            try
            {
                _updatesPerSecCounter = new PerformanceCounter(PerfCounters.CounterCategoryName, PerfCounters.PriceUpdatesPerSec, false);
                _totalUpdatesCounter = new PerformanceCounter(PerfCounters.CounterCategoryName, PerfCounters.PriceUpdatesTotal, false);
            }
            catch { }
        }

        public void StartSimulatedFeed()
        {
            Task.Factory.StartNew(PriceFeedWorker);
        }

        /// <summary>
        /// Runs forever: each pass makes _priceUpdatesPerSec random price changes, then sleeps out
        /// the rest of the second, or logs a warning and starts the next pass at once when the
        /// batch took over 1000 ms.
        /// </summary>
        void PriceFeedWorker()
        {
            Stopwatch sw = new Stopwatch();
            List<string> tickerList = _latestPrices.Keys.ToList();

            while (true)
            {
                Random rand = new Random();
                sw.Start();

                for (int i = 0; i < _priceUpdatesPerSec; i++)
                {
                    int tickerIndex = rand.Next(0, tickerList.Count);
                    string ticker = tickerList[tickerIndex];

                    decimal currPrice = _latestPrices[ticker].Price;

                    // Next(0, 150) yields 0 to 149, so the move is 0.00 to 1.49 percent; e.g. 120
                    // gives 1.20, a fraction of 0.012, which a coin flip makes up or down, turning
                    // 50 into 50.6 or 49.4.
                    decimal priceDelta = rand.Next(0, 150) / 100.0M;

                    decimal changePercentage = priceDelta / 100;
                    changePercentage =
                        (rand.Next(0, 2) == 0)
                        ? changePercentage
                        : changePercentage * -1;

                    // Calculate new price
                    decimal latestPrice = decimal.Round(currPrice + (currPrice * changePercentage), 5);

                    // Update the price of the symbol
                    lock (_latestPrices)
                    {
                        _latestPrices[ticker].Ticker = ticker;
                        _latestPrices[ticker].Price = latestPrice;
                        _latestPrices[ticker].Timestamp = DateTime.Now;
                    }

                    // Update performance counters
                    if (_totalUpdatesCounter != null) _totalUpdatesCounter.Increment();
                    if (_updatesPerSecCounter != null) _updatesPerSecCounter.Increment();
                }

                sw.Stop();
                
                if (sw.ElapsedMilliseconds <= 1000)
                {
                    int msToSleep = 1000 - (int)sw.ElapsedMilliseconds;
                    Thread.Sleep(msToSleep);
                }
                else
                {
                    Console.WriteLine("Warning: Simulated market feed was unable to generate {0} prices in one second. Last interval took {1} milliseconds.", _priceUpdatesPerSec, sw.ElapsedMilliseconds);
                }

                sw.Reset();
            }
        }

        /// <summary>
        /// The lock matches the feed's write lock, so no entry is copied while one of its fields is
        /// being changed.
        /// </summary>
        public SecurityDictionary GetSnapshot()
        {
            SecurityDictionary copy;

            // Create a deep copy of the security prices
            lock (_latestPrices)
            {
                copy = _latestPrices.DeepCopy();
            }

            return copy;
        }
    }
}
