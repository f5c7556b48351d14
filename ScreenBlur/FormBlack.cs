/*
 * A borderless black form stretched over every monitor that stays behind other windows without
 * taking focus, sending itself to the back when shown or activated and hiding when clicked.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using IDS;

namespace ScreenBlur
{
//─────────────────────────────────────────────────────────────────────────────

public partial class FormBlack : Form
{
protected override bool ShowWithoutActivation =>
                       true;

protected override CreateParams CreateParams
{
[SecurityPermission( SecurityAction.LinkDemand,
                     Flags = SecurityPermissionFlag.UnmanagedCode)]
get
{
CreateParams cp = base.CreateParams;

    // WS_EX_NOACTIVATE works with ShowWithoutActivation so that showing the form does not take
    // focus from the active window.
    cp.ExStyle |= 0x08000000   // WS_EX_NOACTIVATE
               |  Win32.WS_EX_COMPOSITED;

return cp;
}
}
//─────────────────────────────────────────────────────────────────────────

public FormBlack()
{
InitializeComponent();

// VirtualScreen spans all monitors, so one form covers them all; it is then made one pixel
// shorter.
Bounds  = SystemInformation.VirtualScreen;
Height -= 1;
}
//─────────────────────────────────────────────────────────────────────────

void FormBlack_Activated(object sender, EventArgs e) => SendToBack();
void FormBlack_Shown(object sender, EventArgs e)     => SendToBack();
void FormBlack_Click(object sender, EventArgs e)     => Hide();

//─────────────────────────────────────────────────────────────────────────

} // End class

//─────────────────────────────────────────────────────────────────────────

}
