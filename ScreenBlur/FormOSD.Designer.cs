namespace ScreenBlur {
 partial class FormOSD {
  /// <summary>
  ///  Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components = null;

  /// <summary>
  ///  Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose( bool disposing ) {
   if( disposing && ( components != null ) ) {
    components.Dispose();
   }
   base.Dispose( disposing );
  }

  #region Windows Form Designer generated code

  /// <summary>
  ///  Required method for Designer support - do not modify
  ///  the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent() {
   this.components = new System.ComponentModel.Container();
   this.timerOSD = new System.Windows.Forms.Timer( this.components );
   this.tableOSD = new System.Windows.Forms.TableLayoutPanel();
   this.lab10 = new System.Windows.Forms.Label();
   this.lab20 = new System.Windows.Forms.Label();
   this.labEnabled = new System.Windows.Forms.Label();
   this.lab30 = new System.Windows.Forms.Label();
   this.labDisabled = new System.Windows.Forms.Label();
   this.labOSD = new System.Windows.Forms.Label();
   this.timerFadeIn = new System.Windows.Forms.Timer( this.components );
   this.timerFadeOut = new System.Windows.Forms.Timer( this.components );
   this.tableOSD.SuspendLayout();
   this.SuspendLayout();
   // 
   // timerOSD
   // 
   this.timerOSD.Tick += new System.EventHandler( this.timerOSD_Tick );
   // 
   // tableOSD
   // 
   this.tableOSD.ColumnCount = 7;
   this.tableOSD.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent,50F ) );
   this.tableOSD.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
   this.tableOSD.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
   this.tableOSD.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
   this.tableOSD.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
   this.tableOSD.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
   this.tableOSD.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent,50F ) );
   this.tableOSD.Controls.Add( this.lab10,2,1 );
   this.tableOSD.Controls.Add( this.lab20,3,1 );
   this.tableOSD.Controls.Add( this.labEnabled,1,1 );
   this.tableOSD.Controls.Add( this.lab30,4,1 );
   this.tableOSD.Controls.Add( this.labDisabled,5,1 );
   this.tableOSD.Controls.Add( this.labOSD,0,1 );
   this.tableOSD.Dock = System.Windows.Forms.DockStyle.Fill;
   this.tableOSD.ForeColor = System.Drawing.Color.White;
   this.tableOSD.Location = new System.Drawing.Point( 0,0 );
   this.tableOSD.Margin = new System.Windows.Forms.Padding( 3,4,3,4 );
   this.tableOSD.Name = "tableOSD";
   this.tableOSD.RowCount = 3;
   this.tableOSD.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent,49.99999F ) );
   this.tableOSD.RowStyles.Add( new System.Windows.Forms.RowStyle() );
   this.tableOSD.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent,50.00001F ) );
   this.tableOSD.Size = new System.Drawing.Size( 700,300 );
   this.tableOSD.TabIndex = 0;
   // 
   // lab10
   // 
   this.lab10.AutoSize = true;
   this.lab10.Dock = System.Windows.Forms.DockStyle.Fill;
   this.lab10.Location = new System.Drawing.Point( 278,139 );
   this.lab10.Margin = new System.Windows.Forms.Padding( 15 );
   this.lab10.Name = "lab10";
   this.lab10.Size = new System.Drawing.Size( 27,20 );
   this.lab10.TabIndex = 0;
   this.lab10.Text = "10";
   // 
   // lab20
   // 
   this.lab20.AutoSize = true;
   this.lab20.Dock = System.Windows.Forms.DockStyle.Fill;
   this.lab20.Location = new System.Drawing.Point( 335,139 );
   this.lab20.Margin = new System.Windows.Forms.Padding( 15 );
   this.lab20.Name = "lab20";
   this.lab20.Size = new System.Drawing.Size( 27,20 );
   this.lab20.TabIndex = 2;
   this.lab20.Text = "20";
   // 
   // labEnabled
   // 
   this.labEnabled.AutoSize = true;
   this.labEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
   this.labEnabled.Location = new System.Drawing.Point( 180,139 );
   this.labEnabled.Margin = new System.Windows.Forms.Padding( 15 );
   this.labEnabled.Name = "labEnabled";
   this.labEnabled.Size = new System.Drawing.Size( 68,20 );
   this.labEnabled.TabIndex = 3;
   this.labEnabled.Text = "Enabled";
   // 
   // lab30
   // 
   this.lab30.AutoSize = true;
   this.lab30.Dock = System.Windows.Forms.DockStyle.Fill;
   this.lab30.Location = new System.Drawing.Point( 392,139 );
   this.lab30.Margin = new System.Windows.Forms.Padding( 15 );
   this.lab30.Name = "lab30";
   this.lab30.Size = new System.Drawing.Size( 27,20 );
   this.lab30.TabIndex = 4;
   this.lab30.Text = "30";
   // 
   // labDisabled
   // 
   this.labDisabled.AutoSize = true;
   this.labDisabled.Dock = System.Windows.Forms.DockStyle.Fill;
   this.labDisabled.Location = new System.Drawing.Point( 449,139 );
   this.labDisabled.Margin = new System.Windows.Forms.Padding( 15 );
   this.labDisabled.Name = "labDisabled";
   this.labDisabled.Size = new System.Drawing.Size( 71,20 );
   this.labDisabled.TabIndex = 5;
   this.labDisabled.Text = "Disabled";
   // 
   // labOSD
   // 
   this.labOSD.Anchor = System.Windows.Forms.AnchorStyles.Left;
   this.labOSD.AutoSize = true;
   this.labOSD.Location = new System.Drawing.Point( 3,139 );
   this.labOSD.Name = "labOSD";
   this.labOSD.Size = new System.Drawing.Size( 113,20 );
   this.labOSD.TabIndex = 6;
   this.labOSD.Text = "Lock when idle";
   // 
   // timerFadeIn
   // 
   this.timerFadeIn.Interval = 50;
   this.timerFadeIn.Tick += new System.EventHandler( this.timerFadeIn_Tick );
   // 
   // timerFadeOut
   // 
   this.timerFadeOut.Interval = 50;
   this.timerFadeOut.Tick += new System.EventHandler( this.timerFadeOut_Tick );
   // 
   // FormOSD
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF( 9F,20F );
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.BackColor = System.Drawing.Color.Black;
   this.ClientSize = new System.Drawing.Size( 700,300 );
   this.Controls.Add( this.tableOSD );
   this.ForeColor = System.Drawing.Color.White;
   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
   this.Margin = new System.Windows.Forms.Padding( 4,5,4,5 );
   this.Name = "FormOSD";
   this.Opacity = 0.3D;
   this.ShowIcon = false;
   this.ShowInTaskbar = false;
   this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
   this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
   this.TopMost = true;
   this.Shown += new System.EventHandler( this.FormOSD_Shown );
   this.tableOSD.ResumeLayout( false );
   this.tableOSD.PerformLayout();
   this.ResumeLayout( false );

  }

  #endregion

  private System.Windows.Forms.TableLayoutPanel tableOSD;
  private System.Windows.Forms.Label lab10;
  private System.Windows.Forms.Label lab20;
  private System.Windows.Forms.Label labEnabled;
  private System.Windows.Forms.Label lab30;
  private System.Windows.Forms.Label labDisabled;
  private System.Windows.Forms.Label labOSD;
  private System.Windows.Forms.Timer timerOSD;
  private System.Windows.Forms.Timer timerFadeIn;
  private System.Windows.Forms.Timer timerFadeOut;
 }
}
