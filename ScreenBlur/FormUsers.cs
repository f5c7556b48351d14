/*
 * Edits the app's user and guest lists in two rich text boxes that share one panel, with the Users
 * and Guests buttons choosing which box is in front. Apply passes both boxes to
 * Program.Set.Users.Update. Without a license, the form shows a notice on first show, closes and
 * opens the about window.
 */
using IDS;
using IDS.Interface;
using IDS.Translate;
using ScreenBlur.Properties;
using System;
using System.Windows.Forms;

namespace ScreenBlur {
 public partial class FormUsers:Form {
  public FormUsers() {
   Interface.Forms.Set( this,InitializeComponent,Trans.Get( "App users and passwords" ),SaveBounds.Small,false );

   Interface.Btn.SetMouseDownBackColor( Interface.GridColors.BackColor,btnUsers,btnGuests );

   // The boxes are read-only and Apply is disabled while Update reads them, so neither can change
   // mid-save.
   Interface.Btn.Add( new Button[] { btnApply },
    new MethodInvoker[] { new MethodInvoker( () => {
     Interface.Btn.Disable( btnApply );
     rtboxUsers.ReadOnly = rtboxGuests.ReadOnly = true;
     Program.Set.Users.Update( rtboxUsers,rtboxGuests );
     rtboxUsers.ReadOnly = rtboxGuests.ReadOnly = false;
     Interface.Btn.Enable( btnApply );
     tableUsers.Focus();
    } ) } );

   Interface.CBtn.Set( btnHelp,false,true );

   Interface.RTBox.Set( rtboxUsers,rtboxGuests );
   Interface.MenuX.SetCPP( this,rtboxUsers,rtboxGuests );

   Trans.Set( btnUsers,btnGuests,btnApply );

   rtboxUsers.Text = Program.Set.Users.GetUsersText();
   rtboxGuests.Text = Program.Set.Users.GetGuestsText();
  }

  void FormUsers_Shown( object sender,EventArgs e ) {
   if( Sett.Licensed ) {
    btnUsers.PerformClick();
    Interface.UI.SetMoveForm( this,tableUsers,panUsers );
   } else {
    tableUsers.Focus();
    Interface.UI.Say( Trans.Get( "Additional users and passwords, are only available with a commercial license." ),false,true,false );
    Close();
    Interface.UI.ShowAboutDelayed( 100,false );
   }
  }

  void FormUsers_Resize( object sender,EventArgs e ) => Refresh();

  /// <summary>
  /// Both boxes fill the same panel, so bringing one to the front is what shows it; the chosen
  /// button gets the grid back color and the other resets to the form's.
  /// </summary>
  void SwitchBtn( Button b,RichTextBox rb ) {
   btnUsers.BackColor = btnGuests.BackColor = this.BackColor;
   b.BackColor = Interface.GridColors.BackColor;
   rb.BringToFront();
   rb.Focus();
  }

  void btnUsers_Click( object sender,EventArgs e ) => SwitchBtn( btnUsers,rtboxUsers );
  void btnGuests_Click( object sender,EventArgs e ) => SwitchBtn( btnGuests,rtboxGuests );

  void btnHelp_Click( object sender,EventArgs e ) {
   tableUsers.Focus();
   Interface.UI.Say( Trans.Get( Resources.Users ),false,true,true );
  }
 }
}
