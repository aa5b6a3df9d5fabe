namespace StrategyAlertsDesk
{
   partial class Dashboard
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dashboard));
         this.btnStartMon = new System.Windows.Forms.Button();
         this.btnStopMon = new System.Windows.Forms.Button();
         this.strategyListCtl = new System.Windows.Forms.ListView();
         this.colStrategyName = new System.Windows.Forms.ColumnHeader();
         this.lblStrategyList = new System.Windows.Forms.Label();
         this.lblStrategyDetails = new System.Windows.Forms.Label();
         this.StrategyDetails = new System.Windows.Forms.DataGridView();
         this.grpBoxPanel = new System.Windows.Forms.GroupBox();
         this.txtBoxDevThreshold = new System.Windows.Forms.TextBox();
         this.lblDevThrh = new System.Windows.Forms.Label();
         this.label3 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.spinSec = new System.Windows.Forms.NumericUpDown();
         this.label4 = new System.Windows.Forms.Label();
         this.lblPosEval = new System.Windows.Forms.Label();
         this.label6 = new System.Windows.Forms.Label();
         this.lblThroughput = new System.Windows.Forms.Label();
         this.imageList1 = new System.Windows.Forms.ImageList(this.components);
         this.label1 = new System.Windows.Forms.Label();
         this.lblNumAlertedStrategies = new System.Windows.Forms.Label();
         this.LoadProgressBar = new System.Windows.Forms.ProgressBar();
         this.lblWait = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this.StrategyDetails)).BeginInit();
         this.grpBoxPanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.spinSec)).BeginInit();
         this.SuspendLayout();
         // 
         // btnStartMon
         // 
         this.btnStartMon.Location = new System.Drawing.Point(17, 20);
         this.btnStartMon.Name = "btnStartMon";
         this.btnStartMon.Size = new System.Drawing.Size(104, 28);
         this.btnStartMon.TabIndex = 2;
         this.btnStartMon.Text = "Start monitoring";
         this.btnStartMon.UseVisualStyleBackColor = true;
         this.btnStartMon.Click += new System.EventHandler(this.btnStartMon_Click);
         // 
         // btnStopMon
         // 
         this.btnStopMon.AutoSize = true;
         this.btnStopMon.Location = new System.Drawing.Point(127, 20);
         this.btnStopMon.Name = "btnStopMon";
         this.btnStopMon.Size = new System.Drawing.Size(104, 28);
         this.btnStopMon.TabIndex = 3;
         this.btnStopMon.Text = "Stop monitoring";
         this.btnStopMon.UseVisualStyleBackColor = true;
         this.btnStopMon.Click += new System.EventHandler(this.btnStopMon_Click);
         // 
         // strategyListCtl
         // 
         this.strategyListCtl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
         this.strategyListCtl.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colStrategyName});
         this.strategyListCtl.Location = new System.Drawing.Point(17, 25);
         this.strategyListCtl.Name = "strategyListCtl";
         this.strategyListCtl.Size = new System.Drawing.Size(217, 655);
         this.strategyListCtl.TabIndex = 4;
         this.strategyListCtl.UseCompatibleStateImageBehavior = false;
         this.strategyListCtl.View = System.Windows.Forms.View.Details;
         this.strategyListCtl.SelectedIndexChanged += new System.EventHandler(this.strategyListCtl_SelectedIndexChanged);
         // 
         // colStrategyName
         // 
         this.colStrategyName.Text = "Strategy Name";
         this.colStrategyName.Width = 180;
         // 
         // lblStrategyList
         // 
         this.lblStrategyList.AutoSize = true;
         this.lblStrategyList.Location = new System.Drawing.Point(14, 9);
         this.lblStrategyList.Name = "lblStrategyList";
         this.lblStrategyList.Size = new System.Drawing.Size(64, 13);
         this.lblStrategyList.TabIndex = 5;
         this.lblStrategyList.Text = "Strategy list:";
         // 
         // lblStrategyDetails
         // 
         this.lblStrategyDetails.AutoSize = true;
         this.lblStrategyDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblStrategyDetails.Location = new System.Drawing.Point(256, 108);
         this.lblStrategyDetails.Name = "lblStrategyDetails";
         this.lblStrategyDetails.Size = new System.Drawing.Size(121, 16);
         this.lblStrategyDetails.TabIndex = 7;
         this.lblStrategyDetails.Text = "Strategy details:";
         // 
         // StrategyDetails
         // 
         this.StrategyDetails.AllowUserToAddRows = false;
         this.StrategyDetails.AllowUserToDeleteRows = false;
         this.StrategyDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.StrategyDetails.BackgroundColor = System.Drawing.SystemColors.Control;
         this.StrategyDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.StrategyDetails.GridColor = System.Drawing.SystemColors.Control;
         this.StrategyDetails.Location = new System.Drawing.Point(259, 127);
         this.StrategyDetails.Name = "StrategyDetails";
         this.StrategyDetails.ReadOnly = true;
         this.StrategyDetails.Size = new System.Drawing.Size(966, 553);
         this.StrategyDetails.TabIndex = 8;
         // 
         // grpBoxPanel
         // 
         this.grpBoxPanel.Controls.Add(this.txtBoxDevThreshold);
         this.grpBoxPanel.Controls.Add(this.lblDevThrh);
         this.grpBoxPanel.Controls.Add(this.label3);
         this.grpBoxPanel.Controls.Add(this.label2);
         this.grpBoxPanel.Controls.Add(this.spinSec);
         this.grpBoxPanel.Controls.Add(this.btnStartMon);
         this.grpBoxPanel.Controls.Add(this.btnStopMon);
         this.grpBoxPanel.Location = new System.Drawing.Point(259, 20);
         this.grpBoxPanel.Name = "grpBoxPanel";
         this.grpBoxPanel.Size = new System.Drawing.Size(606, 62);
         this.grpBoxPanel.TabIndex = 9;
         this.grpBoxPanel.TabStop = false;
         this.grpBoxPanel.Text = "Control Panel";
         // 
         // txtBoxDevThreshold
         // 
         this.txtBoxDevThreshold.Location = new System.Drawing.Point(550, 26);
         this.txtBoxDevThreshold.Name = "txtBoxDevThreshold";
         this.txtBoxDevThreshold.Size = new System.Drawing.Size(31, 20);
         this.txtBoxDevThreshold.TabIndex = 8;
         this.txtBoxDevThreshold.Text = "10";
         this.txtBoxDevThreshold.TextChanged += new System.EventHandler(this.txtBoxDevThreshold_TextChanged);
         // 
         // lblDevThrh
         // 
         this.lblDevThrh.AutoSize = true;
         this.lblDevThrh.Location = new System.Drawing.Point(451, 28);
         this.lblDevThrh.Name = "lblDevThrh";
         this.lblDevThrh.Size = new System.Drawing.Size(98, 13);
         this.lblDevThrh.TabIndex = 7;
         this.lblDevThrh.Text = "Alert Threshold (%):";
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Location = new System.Drawing.Point(373, 28);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(53, 13);
         this.label3.TabIndex = 6;
         this.label3.Text = "second(s)";
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Location = new System.Drawing.Point(237, 28);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(97, 13);
         this.label2.TabIndex = 5;
         this.label2.Text = "Refresh data every";
         // 
         // spinSec
         // 
         this.spinSec.Location = new System.Drawing.Point(335, 26);
         this.spinSec.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
         this.spinSec.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this.spinSec.Name = "spinSec";
         this.spinSec.Size = new System.Drawing.Size(36, 20);
         this.spinSec.TabIndex = 4;
         this.spinSec.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this.spinSec.ValueChanged += new System.EventHandler(this.spinSec_ValueChanged);
         // 
         // label4
         // 
         this.label4.AutoSize = true;
         this.label4.Location = new System.Drawing.Point(256, 85);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(103, 13);
         this.label4.TabIndex = 10;
         this.label4.Text = "Positions Evaluated:";
         // 
         // lblPosEval
         // 
         this.lblPosEval.AutoSize = true;
         this.lblPosEval.Location = new System.Drawing.Point(357, 85);
         this.lblPosEval.Name = "lblPosEval";
         this.lblPosEval.Size = new System.Drawing.Size(10, 13);
         this.lblPosEval.TabIndex = 11;
         this.lblPosEval.Text = "-";
         this.lblPosEval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // label6
         // 
         this.label6.AutoSize = true;
         this.label6.Location = new System.Drawing.Point(414, 85);
         this.label6.Name = "label6";
         this.label6.Size = new System.Drawing.Size(113, 13);
         this.label6.TabIndex = 12;
         this.label6.Text = "Throughput (pos/sec):";
         // 
         // lblThroughput
         // 
         this.lblThroughput.AutoSize = true;
         this.lblThroughput.Location = new System.Drawing.Point(524, 85);
         this.lblThroughput.Name = "lblThroughput";
         this.lblThroughput.Size = new System.Drawing.Size(10, 13);
         this.lblThroughput.TabIndex = 13;
         this.lblThroughput.Text = "-";
         // 
         // imageList1
         // 
         this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
         this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
         this.imageList1.Images.SetKeyName(0, "Normal");
         this.imageList1.Images.SetKeyName(1, "Warning");
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(591, 85);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(145, 13);
         this.label1.TabIndex = 14;
         this.label1.Text = "Number of Alerted Strategies:";
         // 
         // lblNumAlertedStrategies
         // 
         this.lblNumAlertedStrategies.AutoSize = true;
         this.lblNumAlertedStrategies.Location = new System.Drawing.Point(736, 85);
         this.lblNumAlertedStrategies.Name = "lblNumAlertedStrategies";
         this.lblNumAlertedStrategies.Size = new System.Drawing.Size(10, 13);
         this.lblNumAlertedStrategies.TabIndex = 15;
         this.lblNumAlertedStrategies.Text = "-";
         // 
         // LoadProgressBar
         // 
         this.LoadProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.LoadProgressBar.Location = new System.Drawing.Point(17, 683);
         this.LoadProgressBar.Name = "LoadProgressBar";
         this.LoadProgressBar.Size = new System.Drawing.Size(1208, 15);
         this.LoadProgressBar.TabIndex = 16;
         // 
         // lblWait
         // 
         this.lblWait.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.lblWait.AutoSize = true;
         this.lblWait.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblWait.ForeColor = System.Drawing.Color.ForestGreen;
         this.lblWait.Location = new System.Drawing.Point(482, 354);
         this.lblWait.Name = "lblWait";
         this.lblWait.Size = new System.Drawing.Size(292, 16);
         this.lblWait.TabIndex = 17;
         this.lblWait.Text = "Retrieving list of strategies, please wait...";
         // 
         // Dashboard
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(1244, 702);
         this.Controls.Add(this.lblWait);
         this.Controls.Add(this.LoadProgressBar);
         this.Controls.Add(this.lblNumAlertedStrategies);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.lblThroughput);
         this.Controls.Add(this.grpBoxPanel);
         this.Controls.Add(this.StrategyDetails);
         this.Controls.Add(this.label6);
         this.Controls.Add(this.lblStrategyDetails);
         this.Controls.Add(this.lblStrategyList);
         this.Controls.Add(this.lblPosEval);
         this.Controls.Add(this.strategyListCtl);
         this.Controls.Add(this.label4);
         this.Name = "Dashboard";
         this.Text = "Strategy Alerts Dashboard";
         this.Load += new System.EventHandler(this.Dashboard_Load);
         ((System.ComponentModel.ISupportInitialize)(this.StrategyDetails)).EndInit();
         this.grpBoxPanel.ResumeLayout(false);
         this.grpBoxPanel.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.spinSec)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.Button btnStartMon;
      private System.Windows.Forms.Button btnStopMon;
      private System.Windows.Forms.ListView strategyListCtl;
      private System.Windows.Forms.Label lblStrategyList;
      private System.Windows.Forms.Label lblStrategyDetails;
      private System.Windows.Forms.DataGridView StrategyDetails;
      private System.Windows.Forms.ColumnHeader colStrategyName;
      private System.Windows.Forms.GroupBox grpBoxPanel;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.NumericUpDown spinSec;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Label lblPosEval;
      private System.Windows.Forms.Label label6;
      private System.Windows.Forms.Label lblThroughput;
      private System.Windows.Forms.Label lblDevThrh;
      private System.Windows.Forms.TextBox txtBoxDevThreshold;
      private System.Windows.Forms.ImageList imageList1;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label lblNumAlertedStrategies;
      private System.Windows.Forms.ProgressBar LoadProgressBar;
      private System.Windows.Forms.Label lblWait;
   }
}
