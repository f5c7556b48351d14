/*
 * A black overlay over all monitors that fades in to a configured opacity behind other windows
 * without taking focus, then fades out and closes when clicked, when FadeClose is called, or,
 * unless dimming was requested on demand, once the pointer has left where it was at creation.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using IDS;

namespace ScreenBlur
{
public partial class FormDim: Form
{
protected override bool ShowWithoutActivation => true;

protected override CreateParams CreateParams
{
[SecurityPermission( SecurityAction.LinkDemand,
                     Flags = SecurityPermissionFlag.UnmanagedCode)]
get
{
CreateParams cp = base.CreateParams;

    cp.ExStyle |= 0x08000000   // WS_EX_NOACTIVATE
               |  Win32.WS_EX_COMPOSITED;

return cp;
}
}

/// <summary>
/// Target opacity as a fraction: a setting of 40 gives 0.4.
/// </summary>
readonly double dimPercent = Program.Set.DimOnIdlePercent / 100d;
/// <summary>
/// Taken when the form is created; timerMouse compares against it, so a move event with no real
/// change of position does not close the form.
/// </summary>
Point mp = Control.MousePosition;
    
public FormDim()
{
InitializeComponent();

Bounds = SystemInformation.VirtualScreen;
}
    
void FormDim_Shown(object sender, EventArgs e)
{
SendToBack();
    
timerFadeIn.Enabled = true;
}

void FormDim_Activated(object sender, EventArgs e) => SendToBack();

void FormDim_MouseMove(object sender, MouseEventArgs e)
{

if (!Program.DimmedOnDemand)

    timerMouse.Enabled = true;
}

void FormDim_Click(object sender, EventArgs e) => FadeClose();

public void FadeClose() => timerFadeOut.Enabled = true;

void timerMouse_Tick(object sender, EventArgs e)
{
timerMouse.Enabled = false;

Point p = Control.MousePosition;

// The timer is one-shot: it is switched off before the check, and the next MouseMove starts it
// again.
if (p.X != mp.X || p.Y != mp.Y)

    FadeClose();
}

void timerFadeIn_Tick(object sender, EventArgs e)
{
// Starts from the designer's 0.1 and adds 0.05 every 75 ms until the target is reached, then drops
// behind other windows again.
if ( (Opacity = Opacity + 0.05) >= dimPercent)
   {
   timerFadeIn.Enabled = false;
   SendToBack();
   }
}

void timerFadeOut_Tick(object sender, EventArgs e)
{
// Subtracts 0.1 per tick, so from 0.4 the form closes after three ticks.
if ( (Opacity = Opacity - 0.1) <= 0.1)
   {
   timerFadeOut.Enabled = false;

   Close();
   }
}

} // End class

}
