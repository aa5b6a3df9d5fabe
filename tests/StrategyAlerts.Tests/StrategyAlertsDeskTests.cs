/*
 * Drives the real desk form from tests. DeskFixture points GRID_STORE at a fresh folder, seeds the
 * strategy, summary and settings caches there, then runs the desk's own entry point on a separate
 * STA thread and waits for its form. Tests read the form's private controls by reflection and
 * touch them only through OnDesk, which moves each read or write onto the desk's thread and gives
 * up after ten seconds. Until polls such a read to wait for the worker's refreshes, and
 * CloseMessageBox clears a dialog the desk raises. All tests in the class share one fixture, so
 * the desk, its caches and their contents carry over from test to test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Common;
using Soss.Client;
using StrategyAlertsDesk;
using Xunit;

namespace StrategyAlerts.Tests
{
    /// <summary>
    /// One desk, started by its own Main, over three strategies of which "Strategy 001" is alerted.
    /// </summary>
    public class DeskFixture : IDisposable
    {
        /// <summary>
        /// The form the desk's Main opened, found through Application.OpenForms once its handle
        /// exists.
        /// </summary>
        public readonly Dashboard Desk;
        /// <summary>
        /// Opened on the same store folder as the desk's caches, so tests can read what the desk
        /// wrote and change what it will read next.
        /// </summary>
        public readonly NamedCache SettingsCache;
        public readonly NamedCache SummaryCache;
        /// <summary>
        /// Runs the desk's message loop; Dispose joins it after closing the form.
        /// </summary>
        private readonly Thread _ui;

        public DeskFixture()
        {
            // Set before any cache is opened, because CacheFactory reads GRID_STORE on each call,
            // so the fixture's caches and those the desk opens in this process all land in this
            // fresh folder.
            Environment.SetEnvironmentVariable("GRID_STORE", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            SecurityDictionary prices = new SecurityDictionary();
            foreach (string ticker in new[] { "AAA", "BBB", "CCC", "DDD" })
                prices.Add(new Security(ticker, 10, DateTime.Now));
            // EEE is priced 12 against 10 for the others; only Strategy 001 holds it, in place of
            // BBB.
            prices.Add(new Security("EEE", 12, DateTime.Now));
            prices.AlertThresholdPercent = 1;

            NamedCache strategies = CacheFactory.GetCache(Strategy.STRATEGY_CACHE_NAME);
            AlertSummaryCollection summary = new AlertSummaryCollection();
            for (int i = 0; i < 3; i++)
            {
                Strategy strategy = new Strategy("Strategy 00" + i);
                // The Count test makes the first two positions Core and the last two Hedge. For
                // Strategy 001 the core side is 100 in AAA and 120 in EEE, 220 in all: about
                // 45.45% and 54.55% against targets of 50%, which is the deviation the fixture
                // counts on for its alert. Each hedge side, CCC and DDD at 100 each, sits at
                // exactly 50%.
                foreach (string ticker in new[] { "AAA", i == 1 ? "EEE" : "BBB", "CCC", "DDD" })
                    strategy.Positions.Add(new Position { PositionType = strategy.Positions.Count < 2 ? PositionType.Core : PositionType.Hedge, Ticker = ticker, Shares = 10, TargetAllocationPercent = 50 });
                // Prices each strategy and folds its alerts into one summary; three strategies of
                // four positions give the 12 positions evaluated that the desk later shows.
                summary = Strategy.MergeAlerts(summary, Strategy.UpdatePrices(strategy, prices, new EvalArgs()));
                strategies.Insert(strategy.ID, strategy, strategies.DefaultCreatePolicy, true, false);
            }
            // One second of evaluation time makes the throughput the desk shows equal to the 12
            // positions.
            summary.EvaluationTime = TimeSpan.FromSeconds(1);
            SummaryCache = CacheFactory.GetCache(Strategy.SUMMARY_CACHE_NAME);
            SummaryCache[Strategy.SUMMARY_OBJ_NAME] = summary;
            SettingsCache = CacheFactory.GetCache(Settings.SETTINGS_CACHE_NAME);
            SettingsCache[Settings.SETTINGS_OBJ_NAME] = new Settings { MaxAllowedDeviationPercent = 3 };

            // Runs the desk's own Main through the assembly entry point; Main takes no parameters,
            // hence the null argument array.
            _ui = new Thread(() => typeof(Dashboard).Assembly.EntryPoint.Invoke(null, null));
            // Windows Forms needs a single-threaded apartment, matching STAThread on Main; the
            // background flag keeps this thread from holding the test process open if the form
            // never closes.
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.IsBackground = true;
            _ui.Start();
            // BeginInvoke needs a window handle, so the fixture waits until the form is both open
            // and created.
            while (Application.OpenForms.Count == 0 || !Application.OpenForms[0].IsHandleCreated)
                Thread.Sleep(100);
            Desk = (Dashboard)Application.OpenForms[0];
            // Writes also go through OnDesk. The assignment is an expression, so the lambda fits
            // Func<T> and returns the new value.
            OnDesk(() => Get<NumericUpDown>("spinSec").Value = 1);
        }

        public T Get<T>(string field)
        {
            // Reads a private instance field by name; a misspelled name makes GetField return null
            // and the call fail with a NullReferenceException.
            return (T)typeof(Dashboard).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Desk);
        }

        /// <summary>
        /// Fails, rather than hangs, when the desk's thread does not answer, as behind a message box.
        /// </summary>
        public T OnDesk<T>(Func<T> read)
        {
            // Runs read on the desk's thread. EndInvoke hands back its result as an object, or
            // rethrows what read threw.
            IAsyncResult call = Desk.BeginInvoke(read);
            if (!call.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10)))
                throw new System.TimeoutException("The desk does not answer: is a message box open?");
            return (T)Desk.EndInvoke(call);
        }

        public bool Until(Func<bool> condition, int seconds = 15)
        {
            // Checks seconds × 10 times, sleeping 100 ms after each miss, so the default gives
            // about 150 checks over 15 seconds. A check that throws ends the wait with that
            // exception.
            for (int i = 0; i < seconds * 10; i++, Thread.Sleep(100))
                if (OnDesk(condition))
                    return true;
            return false;
        }

        /// <summary>
        /// Closes the message box that the desk shows, and tells whether one came up.
        /// </summary>
        public bool CloseMessageBox()
        {
            // Runs on the desk's thread through Until, so it can close a form that thread owns;
            // any open form other than the desk counts as the box.
            return Until(() =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Desk);
                if (box != null)
                    box.Close();
                return box != null;
            });
        }

        public void Dispose()
        {
            // Dispose runs on a test thread, so the close is posted to the desk's thread. Closing
            // the main form ends Application.Run, which lets Main and the thread finish.
            Desk.BeginInvoke((Action)Desk.Close);
            _ui.Join(TimeSpan.FromSeconds(10));
        }
    }

    /// <summary>
    /// xUnit builds one DeskFixture for all tests in this class and disposes it after the last one,
    /// so every test here works on the same desk and caches, in whatever order the tests run.
    /// </summary>
    public class StrategyAlertsDeskTests : IClassFixture<DeskFixture>
    {
        private readonly DeskFixture _desk;

        public StrategyAlertsDeskTests(DeskFixture desk)
        {
            _desk = desk;
        }

        /// <summary>
        /// The ListView's string indexer looks an item up by its key and returns null when none
        /// matches, which is why the waits below test for null before reading an item.
        /// </summary>
        private ListViewItem Item(string id)
        {
            return _desk.Get<ListView>("strategyListCtl").Items[id];
        }

        [Fact]
        public void ListsTheStrategiesAndHighlightsTheAlertedOnes()
        {
            // Waits for a worker pass to fill the list and mark Strategy 001; the checks after it
            // read what that pass shows.
            Assert.True(_desk.Until(() => Item("Strategy 001") != null && Item("Strategy 001").BackColor == Color.LemonChiffon));

            // Alerted items use image 1; the others use image 0 on a white background.
            Assert.Equal(1, _desk.OnDesk(() => Item("Strategy 001").ImageIndex));
            Assert.Equal(Color.White, _desk.OnDesk(() => Item("Strategy 002").BackColor));
            Assert.Equal(0, _desk.OnDesk(() => Item("Strategy 002").ImageIndex));
            Assert.Equal("Strategy List:", _desk.OnDesk(() => _desk.Get<Label>("lblStrategyList").Text));
            // 12 positions were evaluated (3 strategies × 4) over the fixture's 1 second, so both
            // labels read 12.
            Assert.Equal("12", _desk.OnDesk(() => _desk.Get<Label>("lblPosEval").Text));
            Assert.Equal("12", _desk.OnDesk(() => _desk.Get<Label>("lblThroughput").Text));
        }

        [Fact]
        public void ShowsTheChosenStrategysPositions()
        {
            Assert.True(_desk.Until(() => Item("Strategy 001") != null));
            DataGridView details = _desk.Get<DataGridView>("StrategyDetails");

            // Selecting the item is what brings its positions into the details grid.
            _desk.OnDesk(() => Item("Strategy 001").Selected = true);

            // One row per position of Strategy 001, in the order the fixture added them.
            Assert.True(_desk.Until(() => details.Rows.Count == 4));
            Assert.Equal("Strategy 001 details:", _desk.OnDesk(() => _desk.Get<Label>("lblStrategyDetails").Text));
            Assert.Equal(PositionType.Core, _desk.OnDesk(() => details.Rows[0].Cells["PositionType"].Value));
            // The backslash makes % a literal, so 50 formats as 50.00% instead of being multiplied
            // by 100.
            Assert.Equal(50M.ToString(@"#.00\%"), _desk.OnDesk(() => details.Rows[0].Cells["TargetAllocationPercent"].FormattedValue));
            Assert.Equal(12M.ToString("C2"), _desk.OnDesk(() => details.Rows[1].Cells["Price"].FormattedValue));
            // Row 1 is EEE at 12, the core position whose allocation is off target, so it is
            // highlighted; row 2 is CCC on the hedge side at exactly 50%, so it is not.
            Assert.Equal(Color.LemonChiffon, _desk.OnDesk(() => details.Rows[1].DefaultCellStyle.BackColor));
            Assert.NotEqual(Color.LemonChiffon, _desk.OnDesk(() => details.Rows[2].DefaultCellStyle.BackColor));
        }

        [Fact]
        public void WritesTheAlertThresholdToTheSettings()
        {
            TextBox threshold = _desk.Get<TextBox>("txtBoxDevThreshold");

            // Both changes are made on the desk's thread. The assertion below expects 5 to be
            // stored and the empty text after it to leave 5 in place.
            _desk.OnDesk(() => threshold.Text = "5");
            _desk.OnDesk(() => threshold.Text = "");

            // Read straight from the shared cache rather than from the form, so this checks what
            // the desk wrote.
            Assert.Equal(5, ((Settings)_desk.SettingsCache.Get(Settings.SETTINGS_OBJ_NAME)).MaxAllowedDeviationPercent);

            // A number past the int range is refused with a message, as any other that is no percent.
            _desk.Desk.BeginInvoke((Action)(() => threshold.Text = "99999999999"));

            // The change above was only posted, not awaited, because the message box it raises
            // would keep OnDesk from getting an answer; CloseMessageBox finds that box and closes
            // it.
            Assert.True(_desk.CloseMessageBox());
            // The refused value leaves the stored 5 unchanged.
            Assert.Equal(5, ((Settings)_desk.SettingsCache.Get(Settings.SETTINGS_OBJ_NAME)).MaxAllowedDeviationPercent);
        }

        [Fact]
        public void StopAndStartMonitoring()
        {
            Assert.True(_desk.Until(() => Item("Strategy 000") != null));

            // PerformClick returns nothing, so the lambda returns 0 to fit OnDesk's Func<T>.
            _desk.OnDesk(() => { _desk.Get<Button>("btnStopMon").PerformClick(); return 0; });
            // The summary is changed while monitoring is stopped, so nothing should pick the
            // change up.
            AlertSummaryCollection summary = (AlertSummaryCollection)_desk.SummaryCache.Get(Strategy.SUMMARY_OBJ_NAME);
            summary.Add("Strategy 000");
            _desk.SummaryCache[Strategy.SUMMARY_OBJ_NAME] = summary;

            // Until is expected to fail here: for 3 seconds the stopped desk leaves Strategy 000
            // white.
            Assert.False(_desk.Until(() => Item("Strategy 000").BackColor == Color.LemonChiffon, 3));
            Assert.True(_desk.OnDesk(() => _desk.Get<Button>("btnStartMon").Enabled));

            _desk.OnDesk(() => { _desk.Get<Button>("btnStartMon").PerformClick(); return 0; });

            // Once restarted, the worker reads the changed summary and highlights Strategy 000.
            Assert.True(_desk.Until(() => Item("Strategy 000").BackColor == Color.LemonChiffon));

            // Stop and Start at once, before the worker has left its wait: monitoring goes on.
            _desk.OnDesk(() => { _desk.Get<Button>("btnStopMon").PerformClick(); _desk.Get<Button>("btnStartMon").PerformClick(); return 0; });
            // The local summary still holds Strategy 000 from above. Removing it and storing the
            // summary again turns the item white only if monitoring survived the quick Stop and
            // Start.
            summary.Remove("Strategy 000");
            _desk.SummaryCache[Strategy.SUMMARY_OBJ_NAME] = summary;

            Assert.True(_desk.Until(() => Item("Strategy 000").BackColor == Color.White));

            // A cache error ends monitoring: the desk says so and shows it stopped, and Start takes
            // it up again.
            _desk.OnDesk(() => Item("Strategy 001").Selected = true);
            // The stored strategy is kept here so it can be restored afterwards.
            NamedCache strategies = CacheFactory.GetCache(Strategy.STRATEGY_CACHE_NAME);
            object chosen = strategies.Get("Strategy 001");
            // Overwrites the selected strategy's file with plain text that BinaryFormatter cannot
            // read. NamedCache.Get catches only FileNotFoundException, so the next read of this
            // key throws.
            File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("GRID_STORE"), Strategy.STRATEGY_CACHE_NAME, "Strategy 001"), "no strategy");

            // The failure must come up as a message box, which this closes.
            Assert.True(_desk.CloseMessageBox());
            // After the error Start is enabled and Stop disabled, which is the stopped state.
            Assert.True(_desk.OnDesk(() => _desk.Get<Button>("btnStartMon").Enabled && !_desk.Get<Button>("btnStopMon").Enabled));

            // The file exists, so Insert replaces it with the saved object before monitoring
            // starts again.
            strategies.Insert("Strategy 001", chosen, strategies.DefaultCreatePolicy, true, false);
            _desk.OnDesk(() => { _desk.Get<Button>("btnStartMon").PerformClick(); return 0; });
            summary.Add("Strategy 000");
            _desk.SummaryCache[Strategy.SUMMARY_OBJ_NAME] = summary;

            Assert.True(_desk.Until(() => Item("Strategy 000").BackColor == Color.LemonChiffon));
        }
    }
}
