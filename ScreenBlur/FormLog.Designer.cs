using IDS.Interface;

namespace ScreenBlur
{
    partial class FormLog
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
            this.tableLogs = new System.Windows.Forms.TableLayoutPanel();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.gridLogs = new System.Windows.Forms.DataGridView();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEvent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnJumpPrev = new System.Windows.Forms.Button();
            this.btnJumpNext = new System.Windows.Forms.Button();
            this.btnUser = new System.Windows.Forms.Button();
            this.tableLogs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLogs)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLogs
            // 
            this.tableLogs.ColumnCount = 7;
            this.tableLogs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLogs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLogs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLogs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLogs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLogs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLogs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLogs.Controls.Add(this.btnExport, 6, 0);
            this.tableLogs.Controls.Add(this.btnPrev, 1, 0);
            this.tableLogs.Controls.Add(this.btnNext, 2, 0);
            this.tableLogs.Controls.Add(this.gridLogs, 0, 1);
            this.tableLogs.Controls.Add(this.btnJumpPrev, 0, 0);
            this.tableLogs.Controls.Add(this.btnJumpNext, 3, 0);
            this.tableLogs.Controls.Add(this.btnUser, 4, 0);
            this.tableLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLogs.Location = new System.Drawing.Point(0, 0);
            this.tableLogs.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tableLogs.Name = "tableLogs";
            this.tableLogs.Padding = new System.Windows.Forms.Padding(9, 8, 9, 8);
            this.tableLogs.RowCount = 2;
            this.tableLogs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLogs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLogs.Size = new System.Drawing.Size(606, 442);
            this.tableLogs.TabIndex = 0;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.AutoSize = true;
            this.btnExport.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExport.Location = new System.Drawing.Point(463, 10);
            this.btnExport.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnExport.Name = "btnExport";
            this.btnExport.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnExport.Size = new System.Drawing.Size(131, 36);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export to desktop";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.AutoSize = true;
            this.btnPrev.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrev.Location = new System.Drawing.Point(60, 10);
            this.btnPrev.Margin = new System.Windows.Forms.Padding(4, 2, 3, 2);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Padding = new System.Windows.Forms.Padding(9, 4, 9, 4);
            this.btnPrev.Size = new System.Drawing.Size(44, 36);
            this.btnPrev.TabIndex = 0;
            this.btnPrev.Text = "<";
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.AutoSize = true;
            this.btnNext.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNext.Location = new System.Drawing.Point(111, 10);
            this.btnNext.Margin = new System.Windows.Forms.Padding(4, 2, 3, 2);
            this.btnNext.Name = "btnNext";
            this.btnNext.Padding = new System.Windows.Forms.Padding(9, 4, 9, 4);
            this.btnNext.Size = new System.Drawing.Size(44, 36);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = ">";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // gridLogs
            // 
            this.gridLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLogs.ColumnHeadersHeight = 34;
            this.gridLogs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTime,
            this.colEvent});
            this.tableLogs.SetColumnSpan(this.gridLogs, 7);
            this.gridLogs.Location = new System.Drawing.Point(12, 56);
            this.gridLogs.Margin = new System.Windows.Forms.Padding(3, 8, 3, 2);
            this.gridLogs.Name = "gridLogs";
            this.gridLogs.RowHeadersWidth = 62;
            this.gridLogs.Size = new System.Drawing.Size(582, 376);
            this.gridLogs.TabIndex = 3;
            // 
            // colTime
            // 
            this.colTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colTime.HeaderText = "Time";
            this.colTime.MinimumWidth = 8;
            this.colTime.Name = "colTime";
            this.colTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTime.Width = 44;
            // 
            // colEvent
            // 
            this.colEvent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colEvent.HeaderText = "Event";
            this.colEvent.MinimumWidth = 8;
            this.colEvent.Name = "colEvent";
            this.colEvent.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // btnJumpPrev
            // 
            this.btnJumpPrev.AutoSize = true;
            this.btnJumpPrev.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnJumpPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnJumpPrev.Location = new System.Drawing.Point(12, 10);
            this.btnJumpPrev.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnJumpPrev.Name = "btnJumpPrev";
            this.btnJumpPrev.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnJumpPrev.Size = new System.Drawing.Size(41, 36);
            this.btnJumpPrev.TabIndex = 0;
            this.btnJumpPrev.Text = "<<";
            this.btnJumpPrev.Click += new System.EventHandler(this.btnJumpPrev_Click);
            // 
            // btnJumpNext
            // 
            this.btnJumpNext.AutoSize = true;
            this.btnJumpNext.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnJumpNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnJumpNext.Location = new System.Drawing.Point(162, 10);
            this.btnJumpNext.Margin = new System.Windows.Forms.Padding(4, 2, 3, 2);
            this.btnJumpNext.Name = "btnJumpNext";
            this.btnJumpNext.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnJumpNext.Size = new System.Drawing.Size(41, 36);
            this.btnJumpNext.TabIndex = 1;
            this.btnJumpNext.Text = ">>";
            this.btnJumpNext.Click += new System.EventHandler(this.btnJumpNext_Click);
            // 
            // btnUser
            // 
            this.btnUser.AutoSize = true;
            this.btnUser.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnUser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUser.Location = new System.Drawing.Point(210, 10);
            this.btnUser.Margin = new System.Windows.Forms.Padding(4, 2, 3, 2);
            this.btnUser.Name = "btnUser";
            this.btnUser.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnUser.Size = new System.Drawing.Size(16, 16);
            this.btnUser.TabIndex = 1;
            this.btnUser.Click += new System.EventHandler(this.btnUser_Click);
            // 
            // FormLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.ClientSize = new System.Drawing.Size(606, 442);
            this.Controls.Add(this.tableLogs);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(624, 489);
            this.Name = "FormLog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logs";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormLog_FormClosing);
            this.Shown += new System.EventHandler(this.FormLog_Shown);
            this.tableLogs.ResumeLayout(false);
            this.tableLogs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLogs)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLogs;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.DataGridView gridLogs;
        private System.Windows.Forms.Button btnJumpPrev;
        private System.Windows.Forms.Button btnJumpNext;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEvent;
        private System.Windows.Forms.Button btnUser;
    }
}
