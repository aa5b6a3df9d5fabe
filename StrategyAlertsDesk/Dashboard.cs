/*
 * Runs a dashboard window that shows strategies held in named caches and highlights those listed
 * in an alert summary. On load, a separate thread reads every key of the strategy cache into a
 * shared sorted name list while a progress bar advances, and a BackgroundWorker waits for that
 * load before it starts polling. The worker polls the alert summary and the selected strategy
 * every few seconds and hands each result to the UI thread, which recolors the list, rebinds the
 * position grid and refreshes the totals. Start and Stop drive the worker through a shared wait
 * handle, and the threshold box writes its value to the settings cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Soss.Client;
using System.Drawing;
using Common;

namespace StrategyAlertsDesk
{
   public partial class Dashboard : System.Windows.Forms.Form
   {
      /// <summary>
      /// Seconds between polls. The worker rereads it before each wait, so a spinner change applies
      /// to the next interval; Initialize assigns it to the spinner, whose handler writes it back
      /// here.
      /// </summary>
      private static decimal nRefreshRate = 2;
      /// <summary>
      /// Name of the strategy picked in the list, written on the UI thread and read by the worker
      /// on every poll; it stays empty until the first selection.
      /// </summary>
      private static string strSelectedStrategyName = string.Empty;
      /// <summary>
      /// Alert threshold percent, loaded from the settings cache in Initialize and replaced on each
      /// valid edit of the threshold box.
      /// </summary>
      private static int nDeviationThreshold = 10;
      /// <summary>
      /// Count from the last summary read by GetAlertedStrategies; it keeps its old value when the
      /// summary is missing.
      /// </summary>
      private static int nNumAlertedStrategies = 0;
      //the flag is used to detect if the strategies are being read from the cache
      private static bool bRetrievingFullListOfStrategies = false;
      /// <summary>
      /// True while the user wants monitoring; RunWorkerCompleted checks it to restart a worker
      /// that ended after Start was pressed again.
      /// </summary>
      private static bool bMonitoring = false;

      /// <summary>
      /// Holds the Strategy objects keyed by strategy name, read when showing the details of one
      /// strategy.
      /// </summary>
      private Soss.Client.NamedCache strategyCache;
      /// <summary>
      /// Holds the alert summary under Strategy.SUMMARY_OBJ_NAME, read by the worker and again by
      /// UpdateAggregateParameters.
      /// </summary>
      private Soss.Client.NamedCache strategyAlertSummaryCache;
      /// <summary>
      /// Holds the shared Settings object whose threshold the text box edits.
      /// </summary>
      private Soss.Client.NamedCache settingsCache;

      /// <summary>
      /// Stop signal for the worker: DoMonitoring waits on it with the refresh interval as timeout,
      /// so a timeout means poll again and a signal ends the loop. Being auto-reset, one signal
      /// releases one wait and clears itself.
      /// </summary>
      private AutoResetEvent statusMonitorWaitHandle = new AutoResetEvent(false);
      /// <summary>
      /// Signaled when the strategy name list has finished loading, so a worker started during the
      /// load can begin polling; it stays signaled until a wait consumes it.
      /// </summary>
      private static AutoResetEvent startMonitorEvent = new AutoResetEvent(false);
      /// <summary>
      /// Runs DoMonitoring off the UI thread and raises its progress and completion events back on
      /// the UI thread, where the controls are updated.
      /// </summary>
      private BackgroundWorker bwAlertedStrategy = new BackgroundWorker();

      /// <summary>
      /// Sorted strategy names for the list control; the same object is the lock that keeps the
      /// loader thread and UpdateStrategyList from using it at the same time.
      /// </summary>
      private static List<string> _strategyFullList = new List<string>();       
      public Dashboard()
      {
         // Creates the controls that Initialize configures; Load, which starts monitoring, runs
         // only after the constructor has finished.
         InitializeComponent();
         InitializeBackgroundWorker();
         Initialize();
      }

      /// <summary>
      /// Configures the list control and connects to the three caches, then loads the alert
      /// threshold from the settings cache, creating and storing a default Settings object when
      /// none exists yet.
      /// </summary>
      private void Initialize()
      {
         try
         {
            lblWait.Visible = false;
            // Assigning the spinner raises its ValueChanged handler, which stores the value back
            // into nRefreshRate, so the interval starts at 2 seconds rather than the designer's 1.
            this.spinSec.Value = nRefreshRate;
            this.strategyListCtl.CheckBoxes = false;
            this.strategyListCtl.FullRowSelect = true;
            this.strategyListCtl.GridLines = true;
            this.strategyListCtl.Sorting = SortOrder.Ascending;
            // Index 0 and 1 in this image list are the Normal and Warning icons that
            // UpdateLineItem chooses between.
            strategyListCtl.SmallImageList = this.imageList1;

            btnStartMon.Enabled = true;
            btnStopMon.Enabled = false;
            //get the _settings cache
            this.settingsCache = Soss.Client.CacheFactory.GetCache(Settings.SETTINGS_CACHE_NAME);
            //strategy cache is used for retreiving individual strategy items from The Grid
            this.strategyCache = Soss.Client.CacheFactory.GetCache(Strategy.STRATEGY_CACHE_NAME);
            this.strategyAlertSummaryCache = Soss.Client.CacheFactory.GetCache(Strategy.SUMMARY_CACHE_NAME);
            Settings _settings = settingsCache.Retrieve(Settings.SETTINGS_OBJ_NAME, false) as Settings;
            if (_settings == null)
            {
               _settings = new Settings();
               // The chained assignment puts the default both into the field and into the new
               // object before it is stored.
               _settings.MaxAllowedDeviationPercent = nDeviationThreshold = Settings.DEFAULT_MAX_DEVIATION_PCT; 
               settingsCache.Insert(Settings.SETTINGS_OBJ_NAME, _settings, settingsCache.DefaultCreatePolicy, true, false);
            }
            else
            {
               nDeviationThreshold = _settings.MaxAllowedDeviationPercent;
            }
            
            // Setting the text can raise TextChanged, which writes the threshold back to the
            // settings cache.
            txtBoxDevThreshold.Text = Convert.ToString(nDeviationThreshold);
         }
         catch (Exception ex)
         {
            // The form still opens after a failure here, with any cache not yet reached left null.
            MessageBox.Show(string.Format("Error occurred while initializing the Strategy Alerts Dashboard: {0}", ex.Message));
         }
      }

      /// <summary>
      /// Starts a thread that fills _strategyFullList with every key of the strategy cache and
      /// sorts it. It does nothing when the list already has as many names as the cache has items
      /// or a load is running, and it returns at once without waiting for the load.
      /// </summary>
      private void GetListOfStrategies()
      {
         Soss.Client.NamedCache strategyNC = CacheFactory.GetCache(Strategy.STRATEGY_CACHE_NAME);
         int nCount = strategyNC.Count;
         //retrieve only of the full list is not already there
         //another check for being in the process of retreiving
         if (strategyNC.Count != _strategyFullList.Count && !bRetrievingFullListOfStrategies)
         {
            // Set before the thread starts, so a second call and a worker started right after both
            // see a load in progress.
            bRetrievingFullListOfStrategies = true;
            lblWait.Visible = true;   
            _strategyFullList.Clear();

            ThreadStart thStart = delegate()
            {
               // Progress advances about 50 times across the keys: with 5,000 keys nInc is 100,
               // and every 100th key moves the bar by 2 from 1, giving 1, 3, ..., 99 before the
               // value is capped at 100. Below 50 keys nInc is 1 and every key moves it.
               int nInc = Math.Max(1, nCount / 50), nIdx = 0, nProgress = 1, nStep = 2;
               // Serializes the Add calls made by the parallel loop, since List<string> is not
               // safe for concurrent writes.
               object addLock = new object();
               // ensure no other threads use the list while filling and sorting the items
               lock (_strategyFullList)
               {
                  Parallel.ForEach(strategyNC.Keys.Cast<Soss.Client.CachedObjectId>(), 
                  delegate(Soss.Client.CachedObjectId keyElem)
                  {
                     if ((nIdx++ % nInc) == 0)
                     {
                        // BeginInvoke posts the update to the UI thread without waiting; with
                        // Invoke this thread would block on the UI thread while holding the list
                        // lock, and the UI thread can itself be waiting for that lock in
                        // UpdateStrategyList.
                        LoadProgressBar.BeginInvoke((Action)(() => LoadProgressBar.Value = nProgress));
                        if ((nProgress += nStep) > 100)
                           nProgress = 100;
                      }
                     
                     lock (addLock)
                     {
                        _strategyFullList.Add(keyElem.GetStringKey());
                     }
                  });

                  // The names are copied before sorting because the query reads its source lazily,
                  // and the shared list is cleared before AddRange enumerates the query.
                  List<string> strategyFullList = new List<string>(_strategyFullList);
                  var orderedStrategyFullList = from s in strategyFullList
                                                orderby s
                                                select s;
                  
                  // The sorted names go back into the same list object, so the outer lock keeps
                  // guarding _strategyFullList.
                  _strategyFullList.Clear();
                  _strategyFullList.AddRange(orderedStrategyFullList);
               }
               // The flag is cleared and the event set only after the sorted list is in place, so
               // a waiting worker starts with the complete set of names.
               bRetrievingFullListOfStrategies = false;
               // Set flag to allow monitoring to start.
               startMonitorEvent.Set();

               // Posted to the UI thread because this code runs on the loader thread.
               lblWait.BeginInvoke((Action)(() => lblWait.Visible = false));
               LoadProgressBar.BeginInvoke((Action)(() => LoadProgressBar.Value = 0));
            };
            new System.Threading.Thread(thStart).Start();            
         }
      }

      /// <summary>
      /// This sensor returns the summary list of alerted strategies.
      /// </summary>
      /// <returns></returns>
      private Common.AlertSummaryCollection GetAlertedStrategies()
      {
         //get the number of alerted strategies         
         Common.AlertSummaryCollection strategyAlertedCollection = strategyAlertSummaryCache.Get(Strategy.SUMMARY_OBJ_NAME) as Common.AlertSummaryCollection;
         // A missing summary returns null and leaves the previous alert count in place.
         if (strategyAlertedCollection != null)
         {
            nNumAlertedStrategies = strategyAlertedCollection.Count;
         }
         return strategyAlertedCollection;
      }

      /// <summary>
      /// This sensor returns the details of a selected strategy.
      /// </summary>
      /// <param name="strStrategyName"></param>
      /// <returns></returns>
      private Common.Strategy GetStrategyDetails(string strStrategyName)
      {
         Common.Strategy strategy = null;
         if (!string.IsNullOrEmpty(strStrategyName))
         {
            // An empty name skips the lookup, and any cached value that is not a Strategy also
            // gives null, which makes the grid clear.
            strategy = strategyCache.Get(strStrategyName) as Common.Strategy;
         }
         return strategy;
      }

      /// <summary>
      /// Applies one polled snapshot on the UI thread: list colors first, then the details grid,
      /// then the totals.
      /// </summary>
      private void UpdateUIState(StrategyState objStrategyState)
      {
         if (objStrategyState != null)
         {
            UpdateStrategyList(objStrategyState.strategyList);
            UpdateStrategyDetailsGrid(objStrategyState.SelectedStrategy);
            UpdateAggregateParameters();
         }
      }
      /// <summary>
      /// Updates the strategy list control.
      /// If a strategy has alerted positions inside, it will display it with a yellow background.      
      /// </summary>
      /// <param name="strategyList"></param>
      private void UpdateStrategyList(Common.AlertSummaryCollection strategyList)
      {
         try
         {
            bool alerted = false;
            bool bListTruncated = false;
            int nItemsToDisplay = 0;
            int nItemsSoFar = 0;
            int nTotalItemsCount = 0;

            //number of strategies to display
            //we display the first 100 strategies
            nItemsToDisplay = nTotalItemsCount = _strategyFullList.Count;
            // With a cap of, say, 100 and 250 names, only the first 100 sorted names are visited
            // and the label reads "first 100 items out of 250".
            if (nItemsToDisplay > Settings.NUMBER_OF_DISPLAYED_STRATEGIES)
            {
               nItemsToDisplay = Settings.NUMBER_OF_DISPLAYED_STRATEGIES;
               bListTruncated = true;
            }
            
            //ensure that nothing else writes into the list while we are iterating through it
            lock (_strategyFullList)
            {
               // Names already in the control are recolored; missing ones are added by
               // UpdateLineItem up to the cap, so the control fills in sorted order.
               foreach (string strStrategyName in _strategyFullList)
               {
                  if (nItemsSoFar++ >= nItemsToDisplay)
                     break;

                  //if there are alerted strategies, color coordinate the line item
                  if (strategyList != null && strategyList.Contains(strStrategyName))
                  {
                     alerted = true;
                  }
                  else
                  {
                     alerted = false;
                  }
                  UpdateLineItem(strStrategyName, alerted);
               }
            }

            if (bListTruncated)
            {
               lblStrategyList.Text = string.Format("Strategy List (first {0} items out of {1}):", nItemsToDisplay, nTotalItemsCount);
            }
            else
            {
               lblStrategyList.Text = "Strategy List:";
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(string.Format("Error occurred while updating the strategy list in the form: {0}", ex.Message));
         }
      }

      /// <summary>
      /// Finds the row by key, which matches the Name given to new rows, and sets a yellow
      /// background with image 1 for alerted names or white with image 0 otherwise. Rows are never
      /// removed here, and a new row is added only while the control holds fewer than the display
      /// cap.
      /// </summary>
      private void UpdateLineItem(string strStrategyName, bool bAlerted)
      {
         //if there are alerted strategies, color coordinate the line item
         if (!string.IsNullOrEmpty(strStrategyName))
         {
            //update list items that already exist
            if (strategyListCtl.Items[strStrategyName] != null)
            {
               //Color coordinating the corresponding line item
               if (bAlerted)
               {
                  strategyListCtl.Items[strStrategyName].BackColor = Color.LemonChiffon;
                  strategyListCtl.Items[strStrategyName].ImageIndex = 1;
               }
               else
               {
                  strategyListCtl.Items[strStrategyName].BackColor = Color.White;
                  strategyListCtl.Items[strStrategyName].ImageIndex = 0;
               }
            }
            //add new items
            else 
            {
               if (strategyListCtl.Items.Count < Settings.NUMBER_OF_DISPLAYED_STRATEGIES)
               {
                  ListViewItem lvi = new ListViewItem(strStrategyName);
                  // The key lets later updates find this row through Items[name].
                  lvi.Name = strStrategyName;
                  if (bAlerted)
                  {
                     lvi.BackColor = Color.LemonChiffon;
                     lvi.ImageIndex = 1;
                  }
                  else
                  {
                     lvi.BackColor = Color.White;
                     lvi.ImageIndex = 0;
                  } 
                     
                  strategyListCtl.Items.Add(lvi);
               }              
            }         
         }
      }

      /// <summary>
      /// Binds the strategy's positions to the grid, renames the generated columns to their
      /// property names, then formats them; a null strategy clears the grid and resets the heading.
      /// </summary>
      private void UpdateStrategyDetailsGrid(Common.Strategy objStrategy)
      {
         try
         {
            if (objStrategy != null)
            {
               // sort the positions
               // Positions are ordered by PositionType before binding, so the grid groups
               // positions of the same type together.
               var orderedPositions = from pos in objStrategy.Positions
                                     orderby pos.PositionType
                                     select pos;

               // ToList gives the grid an IList it can bind to; the query itself only implements
               // IEnumerable.
               this.StrategyDetails.DataSource = orderedPositions.ToList();
               // Mono names the generated columns by their display names; FormatDataGrid finds
               // them by property name, so that is their name, and the headers stay.
               foreach (DataGridViewColumn column in this.StrategyDetails.Columns)
               {
                  string header = column.HeaderText;
                  column.Name = column.DataPropertyName;
                  column.HeaderText = header;
               }
               this.FormatDataGrid();
            }
            else
            {
               this.lblStrategyDetails.Text = "Strategy details:";
               this.StrategyDetails.DataSource = null;
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(string.Format("Error occurred while updating the strategy details on the form: {0}", ex.Message));
         }            
      }

      /// <summary>
      /// Reads the summary again rather than reusing the worker's copy, and leaves all three labels
      /// unchanged when it is missing.
      /// </summary>
      private void UpdateAggregateParameters()
      {
         AlertSummaryCollection collection = strategyAlertSummaryCache.Get(Strategy.SUMMARY_OBJ_NAME) as AlertSummaryCollection;
         
         if (collection != null)
         {
            lblPosEval.Text = (collection.PositionsEvaluated > 0)?(String.Format("{0:N0}", collection.PositionsEvaluated)) : "-";

            if (collection.EvaluationTime > TimeSpan.Zero)
            {
               // For example, 120,000 positions over 4 seconds shows 30,000; the guard above keeps
               // a zero duration from producing an infinite rate.
               Double throughput = collection.PositionsEvaluated / collection.EvaluationTime.TotalSeconds;
               lblThroughput.Text = String.Format("{0:N0}", throughput);
            }
            else
            {
               lblThroughput.Text = "-";
            }
            
            // nNumAlertedStrategies is updated only by GetAlertedStrategies. If the summary is
            // missing, the previous count stays on screen.
            lblNumAlertedStrategies.Text = (nNumAlertedStrategies > 0)?(String.Format("{0:N0}", nNumAlertedStrategies)):"0";
         }
      }
   
      /// <summary>
      /// Also called from Load and from RunWorkerCompleted with null arguments, which this handler
      /// does not use.
      /// </summary>
      private void btnStartMon_Click(object sender, EventArgs e)
      {
         btnStartMon.Enabled = false;
         btnStopMon.Enabled = true;
         //initialize back ground worker thread parameters
         BackgroundWorkerParameters parameters = new BackgroundWorkerParameters();
         parameters.statusMonitorWaitHandle = statusMonitorWaitHandle;

         // RunWorkerAsync throws if the worker is still busy. After Stop then Start before the
         // worker has left its wait, it is still busy, and bwAS_RunWorkerCompleted starts it again.
         if (!bwAlertedStrategy.IsBusy)
         {
            //start monitoring alerted positions
            bwAlertedStrategy.RunWorkerAsync(parameters);
         }
         bMonitoring = true;
      }

      /// <summary>
      /// Signals the worker's wait handle so DoMonitoring leaves its loop at its next wait; a
      /// signal sent while it is polling stays set and ends the following wait at once.
      /// </summary>
      private void btnStopMon_Click(object sender, EventArgs e)
      {
         btnStartMon.Enabled = true;
         btnStopMon.Enabled = false;
         statusMonitorWaitHandle.Set();
         // Cleared so that RunWorkerCompleted does not restart the worker.
         bMonitoring = false;
      }

      /// <summary>
      /// Takes the first selected item's text as the strategy to show and loads it straight away,
      /// so the grid updates before the next poll.
      /// </summary>
      private void strategyListCtl_SelectedIndexChanged(object sender, EventArgs e)
      {
         try
         {
            // When the selection is cleared the loop does not run and the previous name is kept,
            // so the details stay on that strategy; the else branch runs only before any name has
            // been chosen.
            ListView.SelectedListViewItemCollection Items = strategyListCtl.SelectedItems;
            foreach (ListViewItem lvItem in Items)
            {
               strSelectedStrategyName = lvItem.Text;
               break;
            }

            if (!string.IsNullOrEmpty(strSelectedStrategyName))
            {               
               lblStrategyDetails.Text = string.Format("{0} details:", strSelectedStrategyName);
               Common.Strategy strategyDetails = GetStrategyDetails(strSelectedStrategyName);
               UpdateStrategyDetailsGrid(strategyDetails);                              
            }
            else
            {
               lblStrategyDetails.Text = "Strategy details:";
               StrategyDetails.DataSource = null;
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(string.Format("Error occurred by selecting the strategy item: {0}", ex.Message));
         }
      }

      /// <summary>
      /// Looks up columns by property name, so it relies on the renaming done in
      /// UpdateStrategyDetailsGrid; a missing column gives a null reference that the general
      /// handler below catches.
      /// </summary>
      private void FormatDataGrid()
      {
         try
         {
            this.StrategyDetails.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.StrategyDetails.Columns["Exposure"].Visible = true;

            // The backslash makes % a literal sign rather than the multiply-by-100 specifier, so
            // 12.5 shows as 12.50% and 0.5 as .50%.
            this.StrategyDetails.Columns["TargetAllocationPercent"].DefaultCellStyle.Format = @"#.00\%";
            this.StrategyDetails.Columns["TargetAllocationPercent"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            // C2 is currency with two decimals and N0 a grouped whole number, both in the current
            // culture.
            this.StrategyDetails.Columns["Price"].DefaultCellStyle.Format = "C2";
            this.StrategyDetails.Columns["Price"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            this.StrategyDetails.Columns["Shares"].DefaultCellStyle.Format = "N0";
            this.StrategyDetails.Columns["Shares"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            this.StrategyDetails.Columns["ActualAllocationPercent"].DefaultCellStyle.Format = @"#.00\%";
            this.StrategyDetails.Columns["ActualAllocationPercent"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            this.StrategyDetails.Columns["Deviation"].DefaultCellStyle.Format = @"#.00\%";
            this.StrategyDetails.Columns["Deviation"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            this.StrategyDetails.Columns["Exposure"].DefaultCellStyle.Format = "C2";
            this.StrategyDetails.Columns["Exposure"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            foreach (DataGridViewRow row in this.StrategyDetails.Rows)
            {
               // Rows whose Alerted cell is true get the same yellow as alerted names in the list.
               if (Convert.ToBoolean(row.Cells["Alerted"].Value))
               {
                  row.DefaultCellStyle.BackColor = Color.LemonChiffon;
               }
            }
         }
         catch (FormatException formatEx)
         {
            // Appends each entry of the exception's Data dictionary to the message.
            string strAddInfo = string.Empty;
            if (formatEx.Data != null)
            {
               strAddInfo = " Additional information:";
               foreach (DictionaryEntry de in formatEx.Data)
               {
                  strAddInfo += string.Format(" key:'{0}'; value is: {1}\n", de.Key, de.Value);
               }               
            }
            MessageBox.Show(string.Format("Error occurred applying formating to the data grid control: {0}{1}", formatEx.Message, strAddInfo));
         }
         catch (Exception ex)
         {
            MessageBox.Show(string.Format("Error occurred applying formatting to the data grid control: {0}", ex.Message));
         }
      }

      /// <summary>
      /// BackgroundWorker Work.
      /// </summary>
      private void InitializeBackgroundWorker()
      {
         // Specify the events handlers.
         this.bwAlertedStrategy.WorkerReportsProgress = true;
         this.bwAlertedStrategy.WorkerSupportsCancellation = true;
         // DoWork runs on a pool thread, while ProgressChanged and RunWorkerCompleted come back on
         // the UI thread because the worker is started from it, which lets those handlers touch
         // controls.
         this.bwAlertedStrategy.DoWork += new DoWorkEventHandler(bwAS_DoWork);
         this.bwAlertedStrategy.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwAS_RunWorkerCompleted);
         this.bwAlertedStrategy.ProgressChanged += new ProgressChangedEventHandler(bwAS_ProgressChanged);
      }

      private void bwAS_DoWork(object sender, DoWorkEventArgs e)
      {
         // Do the monitoring work
         BackgroundWorker worker = sender as BackgroundWorker;
         // An exception from DoMonitoring is not rethrown here; it reaches bwAS_RunWorkerCompleted
         // as e.Error.
         e.Result = DoMonitoring(e.Argument, worker, e);
      }

      /// <summary>
      /// Shows the final snapshot or the error on the UI thread, then restarts monitoring if Start
      /// was pressed while the run was ending.
      /// </summary>
      private void bwAS_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         string strErrorMessage = string.Empty;
         StrategyState objStrategyState = null;

         if (e.Error != null)
         {
            // Monitoring has stopped, and no run is left to take a later Stop's signal.
            statusMonitorWaitHandle.Reset();
            bMonitoring = false;
            btnStartMon.Enabled = true;
            btnStopMon.Enabled = false;
            strErrorMessage = string.Format("{0}. {1}", e.Error.Message, e.Error.InnerException != null ? e.Error.InnerException.Message : string.Empty);
            MessageBox.Show(strErrorMessage);
         }
         else
         {
            try
            {
               objStrategyState = e.Result as StrategyState;

               // After a normal stop this is the last snapshot; if Stop came before the first poll
               // the snapshot is empty, so every name turns white and the grid clears.
               UpdateUIState(objStrategyState);
            }
            catch (Exception ex)
            {
               strErrorMessage = string.Format("Error occurred while updating the strategy list: {0} {1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : string.Empty);
               MessageBox.Show(strErrorMessage);
            }
         }

         // Start was pressed while this run was ending on Stop's signal, so monitoring goes on.
         if (bMonitoring)
         {
            btnStartMon_Click(null, null);
         }
      }

      /// <summary>
      /// Applies each snapshot reported by DoMonitoring; exceptions are shown here rather than
      /// passed back to the worker.
      /// </summary>
      private void bwAS_ProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         StrategyState objStrategyState = null;
         string strErrorMessage = string.Empty;
         try
         {
            objStrategyState = e.UserState as StrategyState;
            if (objStrategyState != null)
            {
               UpdateUIState(objStrategyState);
            }
         }
         catch (Exception ex)
         {
            strErrorMessage = string.Format("Error occurred while updating the strategy list: {0} {1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : string.Empty);
            MessageBox.Show(strErrorMessage);
         }
      }

      /// <summary>
      /// This function is executed by the BackgroundWorker thread.
      /// </summary>
      /// <param name="objParams">Parameters required for the thread for waiting.</param>
      /// <param name="worker">Given backgroud worker object.</param>
      /// <param name="e">Event args.</param>
      /// <returns></returns>
      private StrategyState DoMonitoring(object objParams, BackgroundWorker worker, DoWorkEventArgs e)
      {
         Common.Strategy objStrategy = null;
         Common.AlertSummaryCollection strategyAlertCollection = null;
         StrategyState objStrategyState = new StrategyState();

         // A worker started while the names are loading waits here until the loader signals that
         // the sorted list is in place.
         if (bRetrievingFullListOfStrategies)
         {
            startMonitorEvent.WaitOne();
         }

         // Each pass waits the refresh interval first, so the first poll comes one interval after
         // start: with nRefreshRate 2 the wait is 2000 ms, a timeout returns false and polls, and
         // a Stop signal returns true and ends the loop.
         while (!(objParams as BackgroundWorkerParameters).statusMonitorWaitHandle.WaitOne((int)(nRefreshRate) * 1000))
         {
            try
            {
               //get the list of alerted strategies
               strategyAlertCollection = GetAlertedStrategies();
               //get the strategy details to be displayed in the grid
               objStrategy = GetStrategyDetails(strSelectedStrategyName);
               //collect strategy details request and the subcache request into a compound object
               objStrategyState.SelectedStrategy = objStrategy;
               objStrategyState.strategyList = strategyAlertCollection;
            }
            catch (Exception ex)
            {
               // Wrapping the failure ends the loop; BackgroundWorker passes it to
               // RunWorkerCompleted, which stops monitoring and shows both messages.
               throw new ApplicationException("Error occurred while getting the summary list of strategies", ex);
            }
            //report progress
            worker.ReportProgress(100, objStrategyState);
         }
         // The same StrategyState instance is reported on every pass and finally returned, so its
         // fields hold the latest poll.
         return objStrategyState;
      }

      private void spinSec_ValueChanged(object sender, EventArgs e)
      {
         // Read by the worker at its next wait; the spinner limits it to 1 to 60 seconds.
         nRefreshRate = spinSec.Value;
      }

      /// <summary>
      /// Each edit stores the new threshold in the settings cache, creating a Settings object if
      /// none is there; empty text is ignored, and invalid text shows a message without storing
      /// anything.
      /// </summary>
      private void txtBoxDevThreshold_TextChanged(object sender, EventArgs e)
      {
         try
         {
            //the text is expected to represent an integer from 0 to 100
            if (!string.IsNullOrEmpty(txtBoxDevThreshold.Text))
            {
               // Non-numeric text throws FormatException and an out-of-range integer throws
               // OverflowException, which are both caught below. Values outside 0 to 100 are
               // accepted and stored unchanged.
               nDeviationThreshold = Convert.ToInt32(txtBoxDevThreshold.Text);
               //get the Settings cache
               Settings _settings = settingsCache.Retrieve(Settings.SETTINGS_OBJ_NAME, false) as Settings;
               if (_settings == null)
               {
                  _settings = new Settings();
               }

               _settings.MaxAllowedDeviationPercent = nDeviationThreshold;
               settingsCache.Insert(Settings.SETTINGS_OBJ_NAME, _settings, settingsCache.DefaultCreatePolicy, true, false);
            }
         }
         catch (Exception formatEx) when (formatEx is FormatException || formatEx is OverflowException)
         {
            MessageBox.Show(string.Format("The deviation threshold must be a percent value from 0 to 100. {0}", formatEx.Message));
         }
      }

      /// <summary>
      /// Starts the name load, fills the list from whatever names are present, then starts
      /// monitoring, which waits for the load to finish.
      /// </summary>
      private void Dashboard_Load(object sender, EventArgs e)
      {
         try
         {
            GetListOfStrategies();
            // With no summary passed in, every shown name is drawn as not alerted.
            UpdateStrategyList(null);
            //start monitoring alerted positions
            btnStartMon_Click(null, null);
         }
         catch (Exception ex)
         {
            throw new ApplicationException("Error occurred while getting the summary list of strategies", ex);
         }    
      }
   }
}
