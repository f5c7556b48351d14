using System.Windows.Forms;

namespace ScreenBlur
{
public partial class FormDim
{
/// <summary>
/// Designer variable.
/// </summary>
private System.ComponentModel.IContainer components = null;

/// <summary>
/// Clean up any resources being used.
/// </summary>
/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
protected override void Dispose(bool disposing)
{
if (disposing && (components != null))

   components.Dispose();

base.Dispose(disposing);
}

#region Windows Form Designer generated code

/// <summary>
/// Required method for Designer support - do not modify
/// the contents of this method with the code editor.
/// </summary>
private void InitializeComponent()
{
components = new System.ComponentModel.Container();
timerFadeIn = new Timer(components);
timerFadeOut = new Timer(components);
timerMouse = new System.Windows.Forms.Timer(components);
SuspendLayout();
// 
// timerFadeIn
// 
timerFadeIn.Interval = 75;
timerFadeIn.Tick += timerFadeIn_Tick;
// 
// timerFadeOut
// 
timerFadeOut.Interval = 75;
timerFadeOut.Tick += timerFadeOut_Tick;
// 
// timerMouse
//      
timerMouse.Tick += timerMouse_Tick;
// 
// FormDim
// 
AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
AutoScaleMode = AutoScaleMode.Font;
BackColor = System.Drawing.Color.Black;
ClientSize = new System.Drawing.Size(338, 375);
ForeColor = System.Drawing.Color.White;
FormBorderStyle = FormBorderStyle.None;
Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
Name = "FormDim";
Opacity = 0.1D;
ShowIcon = false;
ShowInTaskbar = false;
SizeGripStyle = SizeGripStyle.Hide;
StartPosition = FormStartPosition.Manual;
Activated += FormDim_Activated;
Shown += FormDim_Shown;
Click += FormDim_Click;
MouseMove += FormDim_MouseMove;
ResumeLayout(false);
}

#endregion

private Timer timerFadeIn;
private Timer timerFadeOut;
private Timer timerMouse;
} // End class
}
