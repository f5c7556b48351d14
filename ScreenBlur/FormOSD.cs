/*
 * Shows a borderless, topmost strip across the middle of the primary screen where repeated calls
 * to SwitchLockOnIdle step the lock-on-idle setting through enabled and 10, 20 and 30 minute
 * delays, coloring the current choice. The form fades in when shown. When timerOSD elapses after
 * the last switch, it commits any delay to Program.LockOnIdleEnableWhen, then fades out and
 * closes.
 */
using IDS;
using IDS.Translate;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenBlur {

 public partial class FormOSD:Form {
  /// <summary>
  /// Delay in minutes before lock-on-idle turns back on; it cycles 0, 10, 20, 30, where 0 pairs
  /// with enabled.
  /// </summary>
  int EnableAfter;

  protected override bool ShowWithoutActivation {
   get { return true; }
  }

  protected override CreateParams CreateParams {
   [System.Security.Permissions.SecurityPermissionAttribute( System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode )]
   get {
    CreateParams cp = base.CreateParams;
    cp.ExStyle |= Win32.WS_EX_COMPOSITED | 0x08000000;
    return cp;
   }
  }

  public FormOSD( int timerInterval ) {
   InitializeComponent();

   Font = Sett.Font;
   tableOSD.Font = Interface.UI.TryGetFont( Font.FontFamily.Name,Font.SizeInPoints + 10,FontStyle.Bold );

   timerOSD.Interval = timerInterval;

   // Full screen width, 100 pixels tall, centered vertically: a 1080-high screen at Y 0 gives Y
   // 490.
   var r = Screen.PrimaryScreen.Bounds;
   r.Y = ( r.Y + r.Height / 2 ) - ( 100 / 2 );
   r.Height = 100;
   Bounds = r;

   // A press while already enabled counts as the first switch, going to disabled for 10 minutes.
   if( Program.LockOnIdleEnabled )
    SwitchLockOnIdle();
   else {
    Program.Log.LockOnIdle( Program.LockOnIdleEnabled = true );
    SetColors();
   }

   labOSD.ForeColor = Color.WhiteSmoke;

   Trans.Set( labOSD,labEnabled,labDisabled );
  }

  void FormOSD_Shown( object sender,EventArgs e ) {
   timerFadeIn.Enabled = true;
   timerOSD.Enabled = true;
  }

  public void SwitchLockOnIdle() {
   // Ignored once fading out; otherwise restarts the timerOSD countdown so the choice is committed
   // only after the last press.
   if( !timerFadeOut.Enabled ) {
    timerOSD.Enabled = false;
    timerOSD.Enabled = true;

    if( EnableAfter < 30 ) {
     Program.LockOnIdleEnabled = false;
     EnableAfter += 10;
    } else {
     Program.LockOnIdleEnabled = true;
     EnableAfter = 0;
    }

    SetColors();
   }
  }


  void SetColors() {
   var colorDisabled = Color.OrangeRed;
   var colorEnabled = Color.WhiteSmoke;

   labEnabled.ForeColor = Program.LockOnIdleEnabled ? Color.Lime : colorEnabled;

   labDisabled.ForeColor = Program.LockOnIdleEnabled ? colorEnabled : colorDisabled;

   lab10.ForeColor = EnableAfter == 10 ? colorDisabled : colorEnabled;
   lab20.ForeColor = EnableAfter == 20 ? colorDisabled : colorEnabled;
   lab30.ForeColor = EnableAfter == 30 ? colorDisabled : colorEnabled;
  }

  void timerOSD_Tick( object sender,EventArgs e ) {
   if( !Program.LockOnIdleEnabled ) {
    Program.LockOnIdleEnableWhen = Time.Now.AddMinutes( EnableAfter );
    Program.Log.LockOnIdle( false );
   }

   timerFadeOut.Enabled = true;
  }

  void timerFadeIn_Tick( object sender,EventArgs e ) {
   if( ( Opacity += .15 ) >= .9 )
    timerFadeIn.Enabled = false;
  }

  void timerFadeOut_Tick( object sender,EventArgs e ) {
   if( ( Opacity -= .25 ) <= .1 ) {
    timerFadeOut.Enabled = false;
    Close();
   }
  }
 }
}
