/*
 * Lets the user page through daily .dat log files, decode each into a time and event grid, and
 * export the shown log to a text file on the desktop. SwitchUser picks a logs folder, lists and
 * sorts its files and loads the last one; the buttons then move LogIndex by one or five, but only
 * after ReadLog succeeds. UpdateBtns enables each button with the same bounds its handler checks.
 * With per-user data, folders named "Data (…)" that hold logs become menu entries next to
 * "Default", and closing the form cleans every listed logs folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IDS;
using IDS.IO;
using static IDS.Sett;
using IDS.Interface;
using IDS.Translate;

namespace ScreenBlur
{

//──────────────────────────────────────────────────────────────────

public partial class FormLog : Form
{

//──────────────────────────────────────────────────────────────────

private int LogIndex = -1,
        LogsCount;

/// <summary>
/// IDs cut from folder names of users that have at least one log file.
/// </summary>
readonly List<string> UserIDs =  new List<string>();
readonly MenuX menu;
/// <summary>
/// Log file names without extension, sorted ascending; ReadLog reads a date from their first six
/// characters.
/// </summary>
List<string> Logs =  new List<string>();
/// <summary>
/// Empty means the default folder; otherwise the ID also goes into the export file name.
/// </summary>
string SelectedUserID = Str.Empty,
       LogsPath;

//──────────────────────────────────────────────────────────────────

public FormLog()
{
Forms.Set(this, InitializeComponent, null, SaveBounds.Bounds, false);

Btn.Enable(btnJumpPrev,
           btnPrev,
           btnNext,
           btnJumpNext,
           btnExport);

Grid.Add(gridLogs,
    move:true,
    canSort:true,
    modifyPadding:0);

Program.Log.Init();

// The assignment shows btnUser only when data is per user, and the block then runs only in that
// case.
if (btnUser.Visible = PerUserData)
   {
   btnUser.Text = Trans.Get("User") + Str.ArrowDown;

   if (Folders.GetDirs(AppPath, out List<string> dirs,
       out int c, false,
       "Data (*") && c > 0)
      {
      for (int i = 0;i < c;i++)

        if (Folders.GetFiles(dirs[i] + Str.DS + "Logs", ".dat",
            out _, out int cfiles, false))

           if (cfiles > 0)
             {
             string s = Paths.GetName(dirs[i]);

             // Strips the six-character prefix "Data (" and the closing bracket: "Data (u1)" has
             // length 9, so Substring(6, 2) gives "u1".
             UserIDs.Add(s.Substring(6, s.Length-7));
             }

      if (UserIDs.Count > 1)

          UserIDs.Sort(new Compare.StringAscendingComparer());

      // Clicking the last item, the "Default" entry added below, switches to the empty ID; any
      // other item switches to its own text.
      MenuX.Init(ref menu, this,
         null,
         (sender,e)=>
         {
         SwitchUser(menu.Item(e) == menu.LastItem
            ? Str.Empty
            : e.ClickedItem.Text);
         },
         UserIDs.ToArray());

      // The separator is added only when there are user entries to set apart from "Default".
      if (UserIDs.Count > 0)

          menu.Items.Add(MenuX.Separator);

      menu.Items.Add(MenuX.NewItem("Default"));
      Btn.Enable(btnUser);
      }
   else
      Btn.Disable(btnUser);
   }

// Without per-user data UserIDs stays empty, so the default folder is used; otherwise the current
// user is preferred, falling back to the first listed ID.
if (UserIDs.Count > 0)

   SwitchUser(UserIDs.Contains(UserID)
      ? UserID : UserIDs[0]);
else
   SwitchUser(Str.Empty);

Text             = Trans.Get("Logs");
Trans.Set(btnExport);
colTime.HeaderText  = Trans.Get("Time");
colEvent.HeaderText = Trans.Get("Event");
}

//──────────────────────────────────────────────────────────────────

void FormLog_Shown(object sender, EventArgs e)
{
UI.SetMoveForm(this, tableLogs);
tableLogs.Focus();
}

//──────────────────────────────────────────────────────────────────

void FormLog_FormClosing(object sender, FormClosingEventArgs e)
{
// Only the logs folders of the users found at startup are passed to Clean here.
if (PerUserData)
   {
   int c = UserIDs.Count;
   string[] paths = new string[c];

   for (int i = 0;i < c;i++)

       paths[i] = AppPath
                + "Data ("
                + UserIDs[i]
                + ")"
                + Str.DS + "Logs";

   Program.Log.Clean(paths);
   }
else
   Program.Log.Clean(Program.LogsPath);
}

//──────────────────────────────────────────────────────────────────

void btnPrev_Click(object sender, EventArgs e)
{
tableLogs.Focus();
   
// The index moves only when the read works, so it always names the log the grid shows.
if (LogIndex > 0)

    if (ReadLog(LogIndex - 1))

        LogIndex--;

UpdateBtns();
}

//──────────────────────────────────────────────────────────────────

void btnNext_Click(object sender, EventArgs e)
{
tableLogs.Focus();
    
if (LogIndex < LogsCount - 1)

    if (ReadLog(LogIndex + 1))

        LogIndex++;
    
UpdateBtns();
}

//──────────────────────────────────────────────────────────────────

void btnJumpPrev_Click(object sender, EventArgs e)
{
tableLogs.Focus();
   
// More than 4 keeps the target at 0 or above: from 7 the jump goes to 2, and from 4 the button is
// disabled.
if (LogIndex > 4)

    if (ReadLog(LogIndex - 5))

        LogIndex -= 5;

UpdateBtns();
}

//──────────────────────────────────────────────────────────────────

void btnJumpNext_Click(object sender, EventArgs e)
{
tableLogs.Focus();
   
// With 10 logs, index 4 may jump to 9 but index 5 may not.
if (LogIndex < LogsCount - 5)

    if (ReadLog(LogIndex + 5))

        LogIndex += 5;

UpdateBtns();
}

//──────────────────────────────────────────────────────────────────

void btnUser_Click(object sender, EventArgs e)
{
tableLogs.Focus();
// menu stays null when data is not per user or no data folders were found.
menu?.ShowOnBottomRight(btnUser);
}

//──────────────────────────────────────────────────────────────────

void btnExport_Click(object sender, EventArgs e)
{
tableLogs.Focus();
    
// Export reads Logs[LogIndex], so it needs a loaded log.
if (LogIndex > -1)

    Export();
}

//──────────────────────────────────────────────────────────────────

bool ReadLog(int index)
{
   int GetInt(char digit) => digit - '0';

   bool read = false;
   
   gridLogs.SuspendLayout();
   gridLogs.Rows.Clear();

   try {
   string s = Logs[index];
   DataGridViewRow row;

   // The first two digits plus 2000 give the year; the next two give the month, where any nonzero
   // first digit adds 10, so "12" gives 12; the last two give the day.
   int  y = 2000 + GetInt( s[0])*10
                 + GetInt( s[1]),
        m = GetInt(s[2]) == 0
                 ? GetInt( s[3])
                 : GetInt( s[3]) + 10,
        d = (   GetInt(s[4])*10)
            +   GetInt(s[5]);
   
   using (var r = Try.BinaryReader(
                 LogsPath + Logs[index] + ".dat", false))
   {
   if (r.BaseStream.Length > 0)
      {
      DateTime date;
      // Each entry stores minutes after UTC midnight of the file's date and is shown in local
      // time.
      var fileDate = new DateTime(y, m, d, 0, 0, 0, DateTimeKind.Utc);
      long len = r.BaseStream.Length;

      while (r.BaseStream.Position < len)
          {
          // Each record starts with an Int16 minute count whose sign flags extra text, followed by
          // an event code byte handed to Program.Log.Get: -90 means 01:30 UTC with text.
          int minutes = r.ReadInt16();
          bool hasText = minutes < 0;

          if (minutes < 0)

              minutes *= -1;

          row = gridLogs.Rows[gridLogs.Rows.Add()];
          date = fileDate.AddMinutes(minutes).ToLocalTime();
          row.Cells[0].Value = date.ToLongDateString()
                              + " - "
                              + date.ToShortTimeString();
     
          if (hasText)
             {
             s = Program.Log.Get(r.ReadByte(), row)
               + " - ";
             // A length byte of 0 means the real length follows as a UInt16, so texts over 255
             // bytes can be stored.
             byte lengthByte = r.ReadByte();
             int textLen = lengthByte;
             if (lengthByte == 0)
                textLen = r.ReadUInt16();
        
             row.Cells[1].Value = s + Str.Decrypt(
                   r.ReadBytes(textLen));
             }
          else
             row.Cells[1].Value = Program.Log.Get(r.ReadByte(), row);
          }

      read = true;
      }
   }

   // An empty log has no rows to scroll to.
   if (read)
      {
      // Scrolls to the newest entry and clears the grid's default selection of the first row.
      gridLogs.FirstDisplayedScrollingRowIndex = 
         gridLogs.Rows.GetLastRow(DataGridViewElementStates.None);

      gridLogs.Rows[0].Selected = false;
      }
   }
   catch(Exception ex)
        {UI.Say(ex.Message);}

   // Runs after the catch too, so a failed read still resumes layout.
   gridLogs.ResumeLayout();

   // A failed read shows the current log again, so the grid matches the index.
   if (!read && LogIndex > -1 && index != LogIndex)

      ReadLog(LogIndex);

   // The retry passes index equal to LogIndex, so it cannot recurse further.
   return read;
}

//──────────────────────────────────────────────────────────────────

void Export()
{
// The trailing space separates the ID from the log name in the file name.
string getID () =>
   SelectedUserID == Str.Empty ? "" : SelectedUserID + " ";

string path = Str.Join(Paths.Desktop, Product, " ",
   getID(),
   Logs[LogIndex], ".txt"); 
    
using (var sw = Data.SW)
      {
      int n = gridLogs.Rows.Count;
      DataGridViewRow row;
    
      for (int i = 0;i < n;i++)
          {
          row = gridLogs.Rows[i];
          // Each line is written as time, " - ", event, in the order the rows are shown.
          sw.WriteLine(
            row.Cells[0].Value + " - "
            + row.Cells[1].Value);
          }
     
      UI.Say(Try.WriteSW(sw, path, say:false) == false,
       Str.Join(
         Trans.Get("Exported:"), Str.NL, Paths.GetName(path)),
       colorInfo : true);
     }
}

//──────────────────────────────────────────────────────────────────

void UpdateBtns()
{
// With no logs LogIndex is -1 and LogsCount 0, so every test fails and all five buttons are
// disabled.
Btn.Set(btnJumpPrev, LogIndex > 4);
Btn.Set(    btnPrev, LogIndex > 0);
Btn.Set(    btnNext, LogIndex < LogsCount - 1);
Btn.Set(btnJumpNext, LogIndex < LogsCount - 5);
Btn.Set(  btnExport, LogIndex > -1);
}

//──────────────────────────────────────────────────────────────────

void SwitchUser(string userID)
{
// Defaults to the global folder; a user folder replaces it only if the menu has an entry for that
// ID.
LogsPath = DataPathGlobal + "Logs" + Str.DS;
SelectedUserID = Str.Empty;
Logs = new List<string>();
LogIndex = -1;
   
if (PerUserData && menu != null)
   {
   menu.UncheckItems();
   
   if (Str.NotEmpty(userID) && menu.CheckItem(userID))
       {
       LogsPath = AppPath + "Data ("
                + userID
                + ")" + Str.DS + "Logs" + Str.DS;
       SelectedUserID = userID;
       }
   else
       menu.LastItem.Checked = true;
   }

if (Folders.GetFiles(LogsPath, ".dat",
    out List<string> files, out LogsCount, false)
    && LogsCount > 0)
   {
   for (int i = 0;i < LogsCount;i++)

       Logs.Add(Paths.GetNameWithoutExt(files[i]));
        
   // Ascending order puts the most recent name last, and that log is loaded first.
   Logs.Sort(new Compare.StringAscendingComparer());
   // If this read fails LogIndex stays -1, leaving no log selected.
   if (ReadLog(LogsCount - 1))

       LogIndex = LogsCount - 1;
   }

UpdateBtns();
}
                
//──────────────────────────────────────────────────────────────────

} // End class

//──────────────────────────────────────────────────────────────────

}
