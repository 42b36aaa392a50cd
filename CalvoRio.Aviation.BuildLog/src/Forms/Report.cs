/*
 * Modal form that lists each component's working time and date span from the active log, shows
 * overall totals, and exports the log to a file. The constructor calls Program.ActiveLog.GetReport
 * once. It adds one list row per component report, with cells in the same order as the four
 * columns, and then fills the two total labels. ExportLog passes the file name the user picked to
 * the active log's Export. Both paths need Program.ActiveLog in run mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvoRio.Aviation.BuildLog.Domain;
using CalvoRio.Aviation.BuildLog.Properties;
using CalvoRio.Core;
using CalvoRio.Drawing;
using CalvoRio.WinForms.Controls;
using CalvoRio.WinForms.Forms;
using CalvoRio.WinForms.ShapeControls;

namespace CalvoRio.Aviation.BuildLog.Forms
{
    /// <summary>
    /// Read-only view of the active log's report, built once when the form opens. Data added later
    /// is not shown until the form is reopened.
    /// </summary>
    internal class Report : ModalForm
    {
        // ReSharper disable once NotAccessedField.Local
        private IContainer components;

        /// <summary>
        /// Supplies a default name and the tab-separated filters. Only the chosen FileName is
        /// passed on.
        /// </summary>
        private SaveFileDialog _saveFileDialog;
        /// <summary>
        /// Its four columns are component, total time, start date and stop date, matching the order
        /// in which cells are added.
        /// </summary>
        private ListViewEx _data;
        /// <summary>
        /// Starts as "N/A" and is replaced only in run mode.
        /// </summary>
        private LabelEx _totalTime;
        private LabelEx _totalDateRange;

        public Report()
        {
            InitializeComponent();

            if (Constants.IsRunMode)
            {
                MinimumSize = Size;
                var items = _data.Items;
                // Rows are already sorted by name. A component with no entries still gets a row.
                var report = Program.ActiveLog.GetReport();
                foreach (var componentReport in report.ComponentReports)
                {
                    // Add(string) returns an item whose first cell is the name, so the three added
                    // cells fill columns two to four.
                    var subs = items.Add(componentReport.Name).SubItems;
                    subs.Add(Program.FormatTimeSpan(componentReport.TotalTime));
                    // A component with no entries keeps its initial dates, so MaxValue and
                    // MinValue are shown.
                    subs.Add(componentReport.StartDate.ToShortDateString());
                    subs.Add(componentReport.StopDate.ToShortDateString());
                }

                // Sized after all rows are in, so the widths fit the longest text.
                _data.AutoSizeColumns();
                // Uses the same formatter as the rows, so the total and the row times read alike.
                _totalTime.Text = Program.FormatTimeSpan(report.TotalTime);
                // With an empty log this reads from the largest date to the smallest date.
                _totalDateRange.Text = report.StartDate.ToLongDateString() + " to " +
                                     report.StopDate.ToLongDateString();
                // Matches the E&xport hotkey on the button.
                AddKeyboardShortcut(Keys.X | Keys.Alt, () => ExportLog(this, EventArgs.Empty));
            }
        }

        /// <summary>
        /// Shared by the button and Alt+X. Cancelling the dialog writes nothing.
        /// </summary>
        private void ExportLog(object sender, EventArgs e)
        {
            if (_saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // SaveFileDialog prompts before overwriting by default, so an existing file is
                // replaced only after the user confirms.
                Program.ActiveLog.Export(_saveFileDialog.FileName);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes components only when disposing and when it is non-null.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Report));
            this._data = new CalvoRio.WinForms.Controls.ListViewEx();
            this.columnHeader19 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader20 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader21 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.reportPanel = new CalvoRio.WinForms.ShapeControls.GroupPanel();
            this.totalTimeLabel = new CalvoRio.WinForms.ShapeControls.LargeLabel();
            this.dateRangeLabel = new CalvoRio.WinForms.ShapeControls.LargeLabel();
            this.exportButton = new CalvoRio.WinForms.ShapeControls.StandardButton();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._totalTime = new CalvoRio.WinForms.Controls.LabelEx();
            this._totalDateRange = new CalvoRio.WinForms.Controls.LabelEx();
            this.columnHeader22 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader23 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader24 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader25 = new System.Windows.Forms.ColumnHeader();
            this.reportPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _data
            // 
            this._data.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this._data.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._data.BackColor = System.Drawing.Color.White;
            this._data.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._data.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader19,
            this.columnHeader20,
            this.columnHeader21,
            this.columnHeader9});
            this._data.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._data.HideSelection = false;
            this._data.Location = new System.Drawing.Point(1, 24);
            this._data.MultiSelect = false;
            this._data.Name = "_data";
            this._data.OwnerDraw = true;
            this._data.ShowGroups = false;
            this._data.Size = new System.Drawing.Size(933, 485);
            this._data.TabIndex = 0;
            this._data.UseCompatibleStateImageBehavior = false;
            // 
            // columnHeader19
            // 
            this.columnHeader19.Text = "Component";
            this.columnHeader19.Width = 141;
            // 
            // columnHeader20
            // 
            this.columnHeader20.Text = "Total Working Time";
            this.columnHeader20.Width = 164;
            // 
            // columnHeader21
            // 
            this.columnHeader21.Text = "Start Date";
            this.columnHeader21.Width = 158;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Stop Date";
            this.columnHeader9.Width = 158;
            // 
            // reportPanel
            // 
            this.reportPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.reportPanel.Controls.Add(this._data);
            this.reportPanel.Location = new System.Drawing.Point(12, 12);
            this.reportPanel.Name = "reportPanel";
            this.reportPanel.Shape.FillOptions.PrimaryColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(245)))), ((int)(((byte)(204)))));
            this.reportPanel.Shape.FillOptions.SecondaryColor = System.Drawing.Color.White;
            this.reportPanel.Shape.TextOptions.Text = "Build Report";
            this.reportPanel.Size = new System.Drawing.Size(935, 511);
            this.reportPanel.TabIndex = 0;
            this.reportPanel.Text = "Build Report";
            // 
            // totalTimeLabel
            // 
            this.totalTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.totalTimeLabel.Location = new System.Drawing.Point(13, 551);
            this.totalTimeLabel.Name = "totalTimeLabel";
            this.totalTimeLabel.Shape.TextOptions.Text = "Total Working Time";
            this.totalTimeLabel.Size = new System.Drawing.Size(164, 20);
            // 
            // dateRangeLabel
            // 
            this.dateRangeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dateRangeLabel.Location = new System.Drawing.Point(13, 577);
            this.dateRangeLabel.Name = "dateRangeLabel";
            this.dateRangeLabel.Shape.TextOptions.Text = "Project Date Range";
            this.dateRangeLabel.Size = new System.Drawing.Size(164, 20);
            // 
            // exportButton
            // 
            this.exportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.exportButton.Location = new System.Drawing.Point(843, 535);
            this.exportButton.Name = "exportButton";
            this.exportButton.Shape.ImageOptions.OffsetX = 6;
            this.exportButton.Shape.ImageOptions.StandardImage = CalvoRio.Drawing.StandardBitmaps.ExportPNG16;
            this.exportButton.Shape.TextOptions.AllowHotKeys = true;
            this.exportButton.Shape.TextOptions.OffsetX = 10;
            this.exportButton.Shape.TextOptions.Text = "E&xport...";
            this.exportButton.Size = new System.Drawing.Size(104, 28);
            this.exportButton.Click += new System.EventHandler(this.ExportLog);
            // 
            // _saveFileDialog
            // 
            this._saveFileDialog.FileName = "MyAircraft.tsv";
            this._saveFileDialog.Filter = "Tab-Separated Files|*.tsv|Tab-Separated Files|*.tab|Tab-Separated Files|*.txt|A" +
    "ll Files|*.*";
            this._saveFileDialog.Title = "Select Export File";
            // 
            // _totalTime
            // 
            this._totalTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._totalTime.Location = new System.Drawing.Point(184, 551);
            this._totalTime.Name = "_totalTime";
            this._totalTime.Size = new System.Drawing.Size(653, 20);
            this._totalTime.Text = "N/A";
            this._totalTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _totalDateRange
            // 
            this._totalDateRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._totalDateRange.Location = new System.Drawing.Point(184, 577);
            this._totalDateRange.Name = "_totalDateRange";
            this._totalDateRange.Size = new System.Drawing.Size(653, 20);
            this._totalDateRange.Text = "N/A";
            this._totalDateRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Report
            // 
            this.ClientSize = new System.Drawing.Size(959, 609);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this._totalDateRange);
            this.Controls.Add(this._totalTime);
            this.Controls.Add(this.dateRangeLabel);
            this.Controls.Add(this.totalTimeLabel);
            this.Controls.Add(this.reportPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Report";
            this.ShowCancelButton = false;
            this.Text = "Report / Export";
            this.reportPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region ignored

#pragma warning disable 169
        private ColumnHeader columnHeader19;
        private ColumnHeader columnHeader20;
        private ColumnHeader columnHeader21;
        /// <summary>
        /// The fourth column, "Stop Date", despite its number.
        /// </summary>
        private ColumnHeader columnHeader9;
        private GroupPanel reportPanel;
        private LargeLabel totalTimeLabel;
        private LargeLabel dateRangeLabel;
        private StandardButton exportButton;
        private ColumnHeader columnHeader22;
        private ColumnHeader columnHeader23;
        private ColumnHeader columnHeader24;
        private ColumnHeader columnHeader25;
#pragma warning restore 169

        #endregion
    }
}
