/*
 * Manages the administrator password, a list of users and a list of guests. They are stored in two
 * binary files plus one text file per person that holds the time after which that person can no
 * longer unlock. Update takes the edited text from two rich text boxes and validates it. It then
 * matches users by their #ID-nnn prefix or by name, asks for new passwords, writes the files and
 * renames or deletes the per-person text files to match. Read and ReadGuests load the binary
 * files, while Unlock, IsUserPass and the Ask methods check typed text against the admin hash, the
 * user hashes and the plain-text guest passwords. Program.PassDialogsShowing stays true while
 * password dialogs are open, so the disable-time checks return early during that time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using IDS;
using IDS.Interface;
using IDS.IO;
using IDS.Translate;

namespace ScreenBlur
{
	internal sealed class UsersManager
	{
		/// <summary>
		/// Trims each line and keeps only the non-empty ones. Lines still carry any #ID-nnn prefix,
		/// which UserName strips later; count returns the list length.
		/// </summary>
		private List<string> GetUsers(string[] ln, out int count)
		{
			var list = new List<string>();

			foreach (string user in ln)
			{
				string name = user.Trim();

				if (Str.NotEmpty(name))
					list.Add(name);
			}

			count = list.Count;
			return list;
		}

		/// <summary>
		/// Turns each non-empty trimmed line into a Guest. One token is a name with no password and
		/// two tokens are a name and a password. With more tokens, the password is everything after
		/// the first Str.SP, so separators inside a password survive.
		/// </summary>
		private List<Guest> GetGuests(string[] ln, out int count)
		{
			var list = new List<Guest>();

			for (int i = 0; i < ln.Length; i++)
			{
				string guest = ln[i].Trim();

				if (Str.NotEmpty(guest))
				{
					string[] nameAndPass = Str.Split(guest);
					int cnt = nameAndPass.Length;

					if (cnt == 1)
					{ // Only name.
						list.Add(new Guest { Name = nameAndPass[0] });
					}
					else if (cnt == 2)
					{ // Name and pass.
						list.Add(new Guest { Name = nameAndPass[0], Pass = nameAndPass[1] });
					}
					else
					{ // Name and pass (with space).
						list.Add(new Guest { Name = nameAndPass[0], Pass = guest.Substring(guest.IndexOf(Str.SP) + 1) });
					}
				}
			}

			count = list.Count;
			return list;
		}

		/// <summary>
		/// Returns false as soon as a validation check fails, after showing why; otherwise it
		/// returns true, even when nothing changed or a write failed. Every check runs before any
		/// dialog opens or any file is written, so a rejected edit leaves the lists and files
		/// untouched.
		/// </summary>
		public bool Update(RichTextBox rtboxUsers, RichTextBox rtboxGuests)
		{
			var newUsers = GetUsers(RTBox.GetTextLines(rtboxUsers, true), out int newUsersLen);
			var newGuests = GetGuests(RTBox.GetTextLines(rtboxGuests, true), out int newGuestsLen);

			string oc = Trans.Get("Operation cancelled.");

			// Shows the reason and clears PassDialogsShowing, so every early return leaves the
			// disable-time checks enabled.
			bool Cancel(string message)
			{ // Local.
				UI.Say(message, false, true, false);
				Program.PassDialogsShowing = false;
				return false;
			}

			// Builds a three-part message: the cancel notice, the reason with the length limit,
			// and the offending name.
			string Msg(string message, string name)
			{ // Local.
				return oc + Str.NL + Trans.Get(message) + Str.SP + Trans.Get("Maximum length is:") + Str.SP + Program.MaxPassLen + Str.NL
				  + Trans.Get("Name:") + Str.SP + name;
			}

			// Write stores the user count in one byte, so at most 255 users can be saved; for
			// example, 260 lines asks the user to remove 5.
			if (newUsersLen > byte.MaxValue)
				return Cancel(oc + Str.NL + Trans.Get("Too many users. Maximum number of users is:") + " 255" + Str.NL
				  + Trans.Get("Number of users to remove:") + Str.SP + (newUsersLen - byte.MaxValue));

			for (int i = 0; i < newUsersLen; i++)
			{
				// The length is measured on the name without its #ID-nnn prefix, and names share
				// the limit Program.MaxPassLen with passwords.
				string nm = UserName(newUsers[i]);

				if (nm.Length > Program.MaxPassLen)
					return Cancel(Msg("User name is too long.", nm));
			}

			for (int i = 0; i < newGuestsLen; i++)
			{
				string nm = newGuests[i].Name;

				if (nm.Length > Program.MaxPassLen)
					return Cancel(Msg("Guest name is too long.", nm));

				if (newGuests[i].Pass.Length > Program.MaxPassLen)
					return Cancel(Msg("Guest password is too long.", nm));
			}

			// IsUserPass and Unlock report the administrator under AdminName, so a user or guest
			// with that name, compared case-insensitively, could not be told apart in the
			// matched-name string.
			if (FindUserN(AdminName, newUsers, newUsersLen, out string fn))
				return Cancel(oc + Str.NL + "User name \"" + fn + "\" is reserved. Use a different name.");


			for (int i = 0; i < newGuestsLen; i++)
				if (Str.Equal(newGuests[i].Name, AdminName, false))
					return Cancel(oc + Str.NL + "Guest name \"" + newGuests[i].Name + "\" is reserved. Use a different name.");

			// Both a repeated name and a repeated #ID-nnn prefix are refused, because the removal
			// pass below must map each existing user to exactly one line.
			for (int i = 0; i < newUsersLen; i++)
			{
				if (FindDuplicate(newUsers[i], newUsers, newUsersLen))
					return Cancel(oc + Str.NL + "User \"" + UserName(newUsers[i]) + "\" has duplicates.");

				if (FindDuplicateID(newUsers[i], newUsers, newUsersLen, out int id))
					return Cancel(oc + Str.NL + "User with #ID-" + id.ToString("000") + " has duplicates.");
			}

			// Names are compared case-insensitively, so "Bob" as a guest clashes with "bob" as a
			// user.
			for (int i = 0; i < newGuestsLen; i++)
				if (FindUserN(newGuests[i].Name, newUsers, newUsersLen, out string found))
					return Cancel(oc + Str.NL + "Name \"" + found + "\" is used by both a user and a guest.");

			// The work is done on new User objects, so Users stays unchanged if dialogs are
			// cancelled or Write fails; Users is replaced only after a successful write.
			List<User> users = new List<User>();

			// Deep copy.
			for (int i = 0, cnt = Users.Count; i < cnt; i++)
			{
				User u = Users[i];
				users.Add(new User { Name = u.Name, PassLen = u.PassLen, FirstChar = u.FirstChar, Hash = u.Hash, DisableAt = u.DisableAt });
			}

			int usersAdded = 0;
			int usersPassChanged = 0;
			int usersRenamed = 0;
			int usersRemoved = 0;


			// From here on, password dialogs may open; ReadUserDisableAt, ReadGuestDisableAt and
			// CheckDisableAt return early while this flag is true.
			Program.PassDialogsShowing = true;

			// Remove users.
			for (int i = 0, id = 1, len = users.Count; i < len; i++, id++)
			{
				// id is the 1-based position the user had in GetUsersText. It keeps advancing when
				// an entry is removed while i steps back, so it still names the original position.
				// A line carrying that ID renames the user, a line with the same name but no
				// matching ID asks for a new password, and no match removes the user. Example:
				// "#ID-002 Bob" keeps user 2 under the name Bob, while a bare "Bob" for an
				// existing Bob prompts for a new password.
				User user = users[i];

				if (FindUserID(id, newUsers, newUsersLen, out string userName))
				{
					if (user.Name != userName)
					{
						user.Name = userName;
						usersRenamed++;
					}
				}
				else if (!FindUserN(user.Name, newUsers, newUsersLen, out string foundName))
				{
					// Decrementing both i and len keeps the loop on the element that slid into
					// this slot.
					users.RemoveAt(i--);
					len--;
					usersRemoved++;
				}
				else
				{
					if (SetUserPass(user))
						usersPassChanged++;
				}
			}

			// Only users created in this call get a fresh disable-time file later.
			var usersNeedDisable = new List<User>();
			// Each new name is inserted right after the last existing user seen so far in the
			// text, so the saved order follows the text. Example: with users [A, B] and lines "A",
			// "X", A sets this to 0; then 0 > 0 is false, so X is inserted at 1, giving [A, X, B].
			int lastFoundIndex = -1;

			// Get user pass.
			for (int i = 0; i < newUsersLen; i++)
			{
				string userName = UserName(newUsers[i]);

				if (FindUserN(userName, users, out string _, out int index))
				{
					lastFoundIndex = index;
				}
				else
				{
					// If the password dialog is cancelled, the new name is dropped and not
					// counted.
					User user = new User { Name = userName };

					if (SetUserPass(user))
					{
						// With -1 and an empty list, -1 > -2 holds, so the user is appended; with
						// a non-empty list and -1, the user is inserted at 0.
						if (lastFoundIndex > users.Count - 2)
							users.Add(user);
						else
							users.Insert(lastFoundIndex + 1, user);

						usersNeedDisable.Add(user);

						usersAdded++;
					}
				}
			}

			// Admin.
			bool usersWritten = UsersChanged(usersAdded, usersPassChanged, usersRenamed, usersRemoved) && Write(Admin, users);

			// usersWritten is true only when some counter is non-zero and Write succeeded, so an
			// unchanged user list never rewrites the file.
			if (usersWritten)
			{
				Users = users; // Users are written into the file.

				// Rename or remove .txt files of users.
				if (Folders.GetFiles(Program.UsersPath, ".txt", out List<string> txts, out int txtsCount, false, false))
				{
					// Each .txt file is named after a user. A case-insensitive match renames the
					// file to the stored casing, and a file with no matching user is deleted.
					for (int i = 0; i < txtsCount; i++)
					{
						string file = txts[i];
						string name = Paths.GetNameWithoutExt(file);

						if (FindUserN(name, users, out string found, out int _))
						{
							if (name != found)
								Files.Rename(file, found + ".txt", false, false);
						}
						else
						{
							Files.Delete(file, false);
						}
					}
				}

				// Only users added in this call get a disable-time file, and WriteUsersDisableAt
				// does nothing unless TemporaryPasswords is on.
				WriteUsersDisableAt(usersNeedDisable);
				// The box is rewritten with fresh #ID-nnn prefixes, so the next edit matches the
				// new positions.
				rtboxUsers.Text = GetUsersText();
			}

			// Guests.
			bool guestsWritten = GuestsChanged(newGuestsLen, newGuests) && WriteGuests(newGuests);

			// guestsWritten needs a difference from Guests, order included, and a successful
			// WriteGuests.
			if (guestsWritten)
			{
				var guestsNeedDisable = new List<Guest>();

				// Guests with no .txt file.
				for (int i = 0; i < newGuestsLen; i++)
				{
					string name = newGuests[i].Name;

					// FindGuestN searches Guests, which still holds the previous list at this
					// point, so this picks the guests that are new in this edit.
					if (!FindGuestN(name, newGuests))
						guestsNeedDisable.Add(newGuests[i]);
				}

				Guests = newGuests; // Guests are written into the file.

				// Rename or remove .txt files of guests.
				if (Folders.GetFiles(Program.GuestsPath, ".txt", out List<string> txts, out int txtsCount, false, false))
				{
					// Guests now holds the new list, so FindGuestName returns the new casing, and
					// the files of guests who were dropped are deleted.
					for (int i = 0; i < txtsCount; i++)
					{
						string file = txts[i];
						string name = Paths.GetNameWithoutExt(file);

						if (FindGuestName(name, out string found))
						{
							if (name != found)
								Files.Rename(file, found + ".txt", false, false);
						}
						else
						{
							Files.Delete(file, false);
						}
					}
				}

				WriteGuestsDisableAt(guestsNeedDisable);
				rtboxGuests.Text = GetGuestsText();
			}

			// The dialogs are finished, so the disable-time checks may run again.
			Program.PassDialogsShowing = false;


			// The summary appears only when no password was set, because SetUserPass already
			// announced each of those outcomes on its own.
			if (usersAdded == 0 && usersPassChanged == 0 && (guestsWritten || usersWritten))
			{
				var message = new StringBuilder();

				if (usersWritten)
				{
					if (usersRenamed > 0)
					{
						message.Append(Trans.Get("Users renamed:"));
						message.Append(Str.SP);
						message.Append(usersRenamed);
					}

					if (usersRemoved > 0)
					{
						if (usersRenamed > 0)
							message.AppendLine();

						message.Append(Trans.Get("Users removed:"));
						message.Append(Str.SP);
						message.Append(usersRemoved);
					}
				}

				if (guestsWritten)
				{
					if (usersWritten)
						message.AppendLine();

					message.Append(Trans.Get("Guests updated."));
				}

				UI.Say(message.ToString(), false, true, false);
			}

			return true;
		}


		/// <summary>
		/// Admin and user hashes use different multipliers, so each IsPass call must pass the
		/// multiplier that GetHash used for that hash.
		/// </summary>
		private readonly int AdminSpinsMultiplier = 3276;
		private readonly int UserSpinsMultiplier = 255;
		/// <summary>
		/// Read takes exactly this many bytes per hash, and BinaryWriter writes a byte array with
		/// no length prefix, so every stored Hash must be this long for the file to stay readable.
		/// </summary>
		private const int HashSize = 36;

		/// <summary>
		/// Starts from the current date and time and overwrites fields from the Key=Value lines
		/// that GetTimeStr writes. An empty file, or any line that fails to parse, yields now,
		/// which Unlock rejects because it needs DisableAt later than Time.Now. A read error other
		/// than not-found yields DateTime.MaxValue, and a missing file keeps the current fields
		/// with seconds set to zero.
		/// </summary>
		public DateTime ReadDisableAt(string textFilePath, string name = null)
		{
			DateTime now = Time.Now;

			int year = now.Year;
			int month = now.Month;
			int day = now.Day;
			int hour = now.Hour;
			int min = now.Minute;

			bool ParseLine(string line)
			{
				// Only the keys Year, Month, Day, Hour and Min with in-range integers are
				// accepted, with Year from 2001 to 2999; any other key or value makes the line
				// fail.
				if (Str.SplitTrim(line, out List<string> sp, "=") && int.TryParse(sp[1], out int num))
				{
					if (Str.Equal(sp[0], "Year") && num > 2000 && num < 3000)
					{
						year = num;
						return true;
					}

					if (Str.Equal(sp[0], "Month") && num > 0 && num < 13)
					{
						month = num;
						return true;
					}

					if (Str.Equal(sp[0], "Day") && num > 0 && num < 32)
					{
						day = num;
						return true;
					}

					if (Str.Equal(sp[0], "Hour") && num > -1 && num < 24)
					{
						hour = num;
						return true;
					}

					if (Str.Equal(sp[0], "Min") && num > -1 && num < 60)
					{
						min = num;
						return true;
					}
				}

				return false;
			}


			if (Files.ReadLines(textFilePath, out bool notFound, out string[] lines, out int linesCount))
			{
				if (linesCount == 0)
					return now;

				for (int i = 0; i < linesCount; i++) // Parse lines.
					if (!ParseLine(lines[i]))
						return now;
			}
			else if (!notFound) // Read with errors.
			{
				return DateTime.MaxValue; // Something is wrong with the file, do not remove password.
			}

			try
			{
				// The checks above allow Day 31 in any month, so an impossible date such as
				// Month=4 with Day=31 makes the constructor throw, and the catch returns now.
				var dt = new DateTime(year, month, day, hour, min, 0);

				// When the time read belongs to the person who last unlocked and has already
				// passed, the lock is shown.
				if (Str.NonEmptyEqual(LastUserThatUnlocked, name, false) && dt < now)
					Program.Lock.ShowDelayed();

				return dt;
			}
			catch
			{
				return now;
			}
		}

		/// <summary>
		/// Refreshes one user's DisableAt from that user's text file, stopping at the first name
		/// match, and does nothing while dialogs are open.
		/// </summary>
		public void ReadUserDisableAt(string name)
		{
			if (Program.PassDialogsShowing)
				return;

			try
			{
				for (int i = 0, cnt = Users.Count; i < cnt; i++)
				{
					var u = Users[i];

					if (Str.Equal(u.Name, name))
					{
						u.DisableAt = ReadDisableAt(Program.UsersPath + u.Name + ".txt", u.Name);
						break;
					}
				}
			}
			catch (ArgumentOutOfRangeException) { }
		}

		/// <summary>
		/// Refreshes one guest's DisableAt from that guest's text file, in the same way as
		/// ReadUserDisableAt.
		/// </summary>
		public void ReadGuestDisableAt(string name)
		{
			if (Program.PassDialogsShowing)
				return;

			try
			{
				for (int i = 0, cnt = Guests.Count; i < cnt; i++)
				{
					var g = Guests[i];

					if (Str.Equal(g.Name, name))
					{
						g.DisableAt = ReadDisableAt(Program.GuestsPath + g.Name + ".txt", g.Name);
						break;
					}
				}
			}
			catch (ArgumentOutOfRangeException) { }
		}

		/// <summary>
		/// Produces the five Key=Value lines that ReadDisableAt parses, without seconds; for
		/// example, DateTime.MaxValue gives Year=9999, which ReadDisableAt treats as a failing
		/// line.
		/// </summary>
		private string GetTimeStr(DateTime dt)
		{
			var sb = new StringBuilder("Year=");

			sb.Append(dt.Year);
			sb.Append(Str.NL);

			sb.Append("Month=");
			sb.Append(dt.Month);
			sb.Append(Str.NL);

			sb.Append("Day=");
			sb.Append(dt.Day);
			sb.Append(Str.NL);

			sb.Append("Hour=");
			sb.Append(dt.Hour);
			sb.Append(Str.NL);

			sb.Append("Min=");
			sb.Append(dt.Minute);

			return sb.ToString();
		}

		/// <summary>
		/// When TemporaryPasswords is on, writes a disable-time file for each given user, or for
		/// all of Users when none are given. The time is now if the settings file
		/// DisableNewUsers.txt exists, and DateTime.MaxValue otherwise. The in-memory DisableAt is
		/// set here only when the file write fails.
		/// </summary>
		public void WriteUsersDisableAt(List<User> users = null)
		{
			if (Program.Set.TemporaryPasswords)
			{
				if (users == null)
					users = Users;

				int len = users.Count;

				if (len > 0)
				{
					var defaultVal = Files.Is(Sett.File("DisableNewUsers.txt", false, true)) ? Time.Now : DateTime.MaxValue;

					IPC.Pause();
					for (int i = 0; i < len; i++)
					{
						Files.WriteText(Program.UsersPath + users[i].Name + ".txt", GetTimeStr(defaultVal), out bool ok);

						if (!ok)
							users[i].DisableAt = defaultVal;
					}
					IPC.Resume();
				}
			}
		}

		/// <summary>
		/// Does the same as WriteUsersDisableAt for guests, with DisableNewGuests.txt choosing the
		/// time.
		/// </summary>
		public void WriteGuestsDisableAt(List<Guest> guests = null)
		{
			if (Program.Set.TemporaryPasswords)
			{
				if (guests == null)
					guests = Guests;

				int len = guests.Count;

				if (len > 0)
				{
					var defaultVal = Files.Is(Sett.File("DisableNewGuests.txt", false, true)) ? Time.Now : DateTime.MaxValue;

					IPC.Pause();
					for (int i = 0; i < len; i++)
					{
						Files.WriteText(Program.GuestsPath + guests[i].Name + ".txt", GetTimeStr(defaultVal), out bool ok);

						if (!ok)
							guests[i].DisableAt = defaultVal;
					}
					IPC.Resume();
				}
			}
		}

		/// <summary>
		/// Checks all users and guests.
		/// </summary>
		public void CheckDisableAt()
		{
			// Only the person who last unlocked is checked; once that person's DisableAt has
			// passed, the lock is shown and the scan stops.
			if (Program.PassDialogsShowing || Str.IsEmpty(LastUserThatUnlocked))
				return;

			try
			{
				for (int i = 0, cnt = Users.Count; i < cnt; i++)
				{
					var u = Users[i];

					if (Str.Equal(LastUserThatUnlocked, u.Name) && u.DisableAt < Time.Now)
					{
						Program.Lock.ShowDelayed();
						break;
					}
				}

				if (Program.PassDialogsShowing)
					return;

				for (int i = 0, cnt = Guests.Count; i < cnt; i++)
				{
					var g = Guests[i];

					if (Str.Equal(LastUserThatUnlocked, g.Name) && g.DisableAt < Time.Now)
					{
						Program.Lock.ShowDelayed();
						break;
					}
				}
			}
			catch (ArgumentOutOfRangeException) { } // This occurs if all items are removed from lists.
		}

		/// <summary>
		/// Reads the binary users file in the field order Write uses. That order is: admin PassLen
		/// as Int16, FirstChar, HashSize hash bytes, a one-byte user count, then Name, PassLen,
		/// FirstChar and hash for each user. Users is cleared only when the file opened without
		/// error, so a failed open keeps the current list and Admin.
		/// </summary>
		public void Read()
		{
			using (var br = Try.BR(Program.UsersFile, out int error))
			{
				if (error == 0)
				{
					Users.Clear();

					Admin = new User
					{
						PassLen = br.ReadInt16(),
						FirstChar = br.ReadString(),
						Hash = br.ReadBytes(HashSize)
					};

					for (int i = 0, cnt = br.ReadByte(); i < cnt; i++)
					{
						var u = new User
						{
							Name = br.ReadString(),
							PassLen = br.ReadInt16(),
							FirstChar = br.ReadString(),
							Hash = br.ReadBytes(HashSize)
						};

						// DisableAt is read from the text file only when TemporaryPasswords is on;
						// otherwise it keeps the value the User starts with.
						if (Program.Set.TemporaryPasswords)
							u.DisableAt = ReadDisableAt(Program.UsersPath + u.Name + ".txt");

						Users.Add(u);
					}
				}

				// This check runs even when the file could not be opened.
				if (!Sett.Licensed && Sett.LicenseExpires && Users.Count > 0)
				{
					Users.Clear(); // Additional users and passwords are disabled if trial license expires.
					UI.Say("The additional users and passwords have been disabled." + Str.NL + Sett.Product
					  + " trial license has expired", false, false, false);
				}
			}
		}

		/// <summary>
		/// Loads guests only when licensed. The binary file holds a UInt16 count, then the Name and
		/// Pass strings of each guest. If reading throws, a settings text file Guests.txt is parsed
		/// instead with GetGuests and saved in the binary format, and the text file is deleted once
		/// that save succeeds. If that text file does not exist, the exception is shown.
		/// </summary>
		public void ReadGuests()
		{
			if (!Sett.Licensed)
				return;

			using (var br = Try.BR(Program.GuestsFile, out int error))
			{
				try
				{
					if (error == 0)
					{
						Guests.Clear();

						for (int i = 0, cnt = br.ReadUInt16(); i < cnt; i++)
						{
							var g = new Guest
							{
								Name = br.ReadString(),
								Pass = br.ReadString()
							};

							if (Program.Set.TemporaryPasswords)
								g.DisableAt = ReadDisableAt(Program.GuestsPath + g.Name + ".txt");

							Guests.Add(g);
						}
					}
				}
				catch (Exception ex)
				{
					string outdated = Sett.File("Guests.txt", false, true);

					Guests.Clear();

					if (Files.Is(outdated))
					{
						using (var reader = Try.StreamReader(outdated, out bool ok, Program.Silent))
						{
							if (ok)
							{
								var guestsList = new List<string>();
								int read = 0;

								while (!reader.EndOfStream)
								{
									string line = reader.ReadLine().Trim();

									if (line.Length > 0)
									{
										guestsList.Add(line);

										// Reading stops after the 2500th non-empty line.
										if (++read == 2500)
											break;
									}
								}

								if (read > 0)
								{
									Guests.AddRange(GetGuests(guestsList.ToArray(), out int _));

									if (WriteGuests(Guests)) // Remove outdated guests file.
										Files.Delete(outdated, Program.Silent);
								}
							}
						}
					}
					else
					{
						UI.Say(Program.Silent, ex);
					}
				}
			}
		}

		/// <summary>
		/// Each line is #ID- plus the 1-based position padded to three digits, then the name; for
		/// example, the third user gives "#ID-003 name". Update's removal pass maps these IDs back
		/// to positions.
		/// </summary>
		internal string GetUsersText()
		{
			var usersText = new StringBuilder();

			for (int i = 0, cnt = Users.Count; i < cnt; i++)
			{
				usersText.Append("#ID-");
				usersText.Append((i + 1).ToString("000"));
				usersText.Append(" ");
				usersText.Append(Users[i].Name);

				if (i < cnt - 1)
					usersText.Append(Str.NL);
			}

			return usersText.ToString();
		}

		/// <summary>
		/// A guest appears as the name alone, or as the name and password when the password is
		/// non-empty and differs from the name.
		/// </summary>
		internal string GetGuestsText()
		{
			var guestsText = new StringBuilder();

			for (int i = 0, cnt = Guests.Count; i < cnt; i++)
			{
				var guest = Guests[i];

				guestsText.Append(guest.Name);

				if (Str.NotEmpty(guest.Pass) && guest.Pass != guest.Name)
				{
					guestsText.Append(Str.SP);
					guestsText.Append(guest.Pass);
				}

				if (i < cnt - 1)
					guestsText.Append(Str.NL);
			}

			return guestsText.ToString();
		}

		/// <summary>
		/// Refuses when a FormPass is already open. Asks for the password, confirms it through
		/// Validate, hashes it with the admin multiplier and saves it together with the current
		/// Users. Admin changes only after Write succeeds, and the method returns true only when
		/// the password was saved.
		/// </summary>
		public bool SetAdminPass()
		{
			if (IDS.Interface.Forms.Activate(typeof(FormPass), out Form other, true) || other != null)
				return false;

			Program.PassDialogsShowing = true;

			using (var fp = new FormPass(Trans.Get("Set password for: App administrator")))
			{
				if (fp.ShowDialog() == DialogResult.OK)
				{
					string pass = fp.tboxPass.Text;

					if (Validate(ref pass, AdminName, fp.tboxPass.PasswordChar == Str.SPC, fp.Location))
					{
						User a = new User
						{
							Hash = IDS.Hash.PassHasher.GetHash(pass, AdminSpinsMultiplier),
							PassLen = pass.Length,
							FirstChar = pass[0].ToString()
						};

						if (Write(a, Users))
						{
							Admin = a;
							UI.Say(Trans.Get("The password is set"), false, true, false);
							Program.PassDialogsShowing = false;
							return true;
						}
					}
					else
					{
						UI.Say(Trans.Get("The password wasn't set"), false, true, false);
					}
				}
			}

			Program.PassDialogsShowing = false;
			return false;
		}

		/// <summary>
		/// Changes u only when the password is confirmed; cancelling the first dialog returns false
		/// with no message.
		/// </summary>
		private bool SetUserPass(User u)
		{
			using (var fp = new FormPass(Trans.Get("Set password for user:") + " " + u.Name))
			{
				if (fp.ShowDialog() == DialogResult.OK)
				{
					string pass = fp.tboxPass.Text;

					if (Validate(ref pass, u.Name, fp.tboxPass.PasswordChar == Str.SPC, fp.Location))
					{
						u.Hash = IDS.Hash.PassHasher.GetHash(pass, UserSpinsMultiplier);
						u.PassLen = pass.Length;
						u.FirstChar = pass[0].ToString();

						UI.Say(Trans.Get("Password is set for user:") + " " + u.Name, false, true, false);
						return true;
					}
					else
					{
						UI.Say(Trans.Get("Password wasn't set for user:") + " " + u.Name, false, true, false);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Repeats a confirm dialog at the same position, in the same hide state, until its text
		/// equals pass or the dialog is cancelled. A mismatch replaces pass with the confirm text,
		/// so the next round must repeat that instead; for example, "abc", then "abd", then "abd"
		/// succeeds with pass "abd".
		/// </summary>
		private bool Validate(ref string pass, string userName, bool hideText, System.Drawing.Point location)
		{
			while (true)
			{
				using (var fp = new FormPass(Trans.Get("Enter password again for user:") + " " + userName))
				{
					if (hideText)
						fp.btnHide.PerformClick();

					fp.StartPosition = FormStartPosition.Manual;
					fp.Location = location;
					fp.ShowInTaskbar = fp.MinimizeBox = false;

					if (fp.ShowDialog() == DialogResult.OK)
					{
						if (pass == fp.tboxPass.Text)
							return true;
						else
							pass = fp.tboxPass.Text; // Let the user correct the pass.
					}
					else
					{
						break;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The field order must mirror Read. Convert.ToByte throws for counts above 255, which
		/// Update avoids by capping the user count.
		/// </summary>
		private bool Write(User admin, List<User> users)
		{
			using (var bw = Data.BW)
			{
				return Try.Write(bw,
					() =>
					{
						bw.Write(Convert.ToInt16(admin.PassLen));
						bw.Write(admin.FirstChar);
						bw.Write(admin.Hash);

						int cnt = users.Count;
						bw.Write(Convert.ToByte(cnt));

						for (int i = 0; i < cnt; i++)
						{
							var u = users[i];

							bw.Write(u.Name);
							bw.Write(Convert.ToInt16(u.PassLen));
							bw.Write(u.FirstChar);
							bw.Write(u.Hash);
						}
					},
					Program.UsersFile);
			}
		}

		/// <summary>
		/// Writes a UInt16 count, then Name and Pass for each guest, mirroring ReadGuests.
		/// </summary>
		private bool WriteGuests(List<Guest> guests)
		{
			using (var bw = Data.BW)
			{
				return Try.Write(bw,
					() =>
					{
						int cnt = guests.Count;
						bw.Write(Convert.ToUInt16(cnt));

						for (int i = 0; i < cnt; i++)
						{
							var g = guests[i];

							bw.Write(g.Name);
							bw.Write(g.Pass);
						}
					},
					Program.GuestsFile);
			}
		}

		/// <summary>
		/// Returns true without asking when no admin password is set. Each wrong entry reopens the
		/// dialog with a new title, while a cancelled dialog, an active lock or another open
		/// FormPass returns false.
		/// </summary>
		public bool AskAdminPass(string reason)
		{
			if (!GotAdminPass)
				return true;

			while (true)
			{
				// Note that radial menu passes here also.
				if (Program.Lock.Locked || IDS.Interface.Forms.Activate(typeof(FormPass), out Form other, true) || other != null)
					break;

				using (var fp = new FormPass(reason))
				{
					if (fp.ShowDialog() == DialogResult.OK)
					{
						if (IsAdminPass(fp.tboxPass.Text))
						{
							return true;
						}
						else
						{
							reason = Trans.Get("Wrong password. Try again");
							continue;
						}
					}
				}

				break;
			}

			return false;
		}

		/// <summary>
		/// Skips the prompt when there is no admin password or no users and guests. Accepts admin,
		/// user or guest passwords, and func gets the matched names joined by '/', or an empty
		/// string when only the admin matched.
		/// </summary>
		public bool AskUserPass(string reason, Action<string> func)
		{
			if (!GotAdminPass || !GotUsersOrGuests)
				return true;

			while (true)
			{
				// Note that radial menu passes here also.
				if (Program.Lock.Locked || IDS.Interface.Forms.Activate(typeof(FormPass), out Form other, true) || other != null)
					break;

				using (var fp = new FormPass(reason))
				{
					if (fp.ShowDialog() == DialogResult.OK)
					{
						if (IsUserPass(fp.tboxPass.Text, out string user))
						{
							func?.Invoke(user);

							return true;
						}
						else
						{
							reason = Trans.Get("Wrong password. Try again");
							continue;
						}
					}
				}

				break;
			}

			return false;
		}

		/// <summary>
		/// A non-zero PassLen means an admin password has been set.
		/// </summary>
		public bool GotAdminPass { get { return Admin.PassLen > 0; } }
		public bool GotUsersOrGuests { get { return (Users.Count + Guests.Count) > 0; } }

		// Fields.
		public List<Guest> Guests = new List<Guest>();
		/// <summary>
		/// These lists are replaced in Update only after their file was written.
		/// </summary>
		public List<User> Users = new List<User>();
		/// <summary>
		/// Stays a blank User until Read or SetAdminPass fills it.
		/// </summary>
		private User Admin = new User();



		/// <summary>
		/// Set by Unlock to the first matched name; CheckDisableAt and ReadDisableAt use it to lock
		/// again once that person's time has passed.
		/// </summary>
		public string LastUserThatUnlocked = Str.Empty;
		/// <summary>
		/// This reserved name is refused for users and guests and is put first in matched-name
		/// lists.
		/// </summary>
		public string AdminName = Trans.Get("Administrator");

		/// <summary>
		/// Length and first character are compared before IsPass, so a text of the wrong length or
		/// with the wrong first character is rejected without hashing.
		/// </summary>
		private bool IsAdminPass(string text)
		{
			return text.Length == Admin.PassLen && text[0] == Admin.FirstChar[0] && IDS.Hash.PassHasher.IsPass(text, Admin.Hash, AdminSpinsMultiplier);
		}

		/// <summary>
		/// Joins the names with '/', so [A, B] gives "A/B", and an empty list gives Str.Empty.
		/// </summary>
		private string GetMatchedUser(List<string> matches)
		{
			int matchFound = matches.Count;

			if (matchFound > 0)
			{
				var usersFound = new StringBuilder();

				for (int i = 0; i < matchFound; i++)
				{
					usersFound.Append('/');
					usersFound.Append(matches[i]);
				}

				usersFound.Remove(0, 1); // Remove first '/'.

				return usersFound.ToString();
			}

			return Str.Empty;
		}

		/// <summary>
		/// Compares the whole text against every entry. Guests are compared in plain text, with the
		/// name standing in for an empty password, and users by length, first character and hash;
		/// the admin is checked last. Disable times are not checked here. When only the admin
		/// matches, user is empty; when others match too, AdminName is listed first.
		/// </summary>
		public bool IsUserPass(string text, out string user)
		{
			// Find all matches.
			var matches = new List<string>();

			for (int i = 0, cnt = Guests.Count; i < cnt; i++) // First look through guests.
			{
				var g = Guests[i];

				if (text == (Str.IsEmpty(g.Pass) ? g.Name : g.Pass))
					matches.Add(g.Name);
			}

			for (int i = 0, cnt = Users.Count; i < cnt; i++)
			{
				var u = Users[i];

				if (text.Length == u.PassLen && text[0] == u.FirstChar[0] && IDS.Hash.PassHasher.IsPass(text, u.Hash, UserSpinsMultiplier))
					matches.Add(u.Name);
			}

			if (IsAdminPass(text))
			{
				if (matches.Count > 0)
					matches.Insert(0, AdminName);
				else
				{ // Only the admin matched.
					user = Str.Empty; // Not from user or guest list.
					return true;
				}
			}

			user = GetMatchedUser(matches);
			return matches.Count > 0;
		}

		/// <summary>
		/// Matches each password against the end of text, so characters typed before the password
		/// do not prevent unlocking. Only guests and users whose DisableAt is later than now are
		/// tried, and the admin is always tried. Example: textLen 10 and PassLen 4 give startIndex
		/// 6, so the last four characters are hashed.
		/// </summary>
		public bool Unlock(string text, int textLen, LockReason reason)
		{
			// Find all matches.
			var matches = new List<string>();

			for (int i = 0, cnt = Guests.Count; i < cnt; i++)
			{
				var g = Guests[i];

				if (g.DisableAt > Time.Now)
				{
					if (text.EndsWith(Str.IsEmpty(g.Pass) ? g.Name : g.Pass))
						matches.Add(g.Name);
				}
			}

			for (int i = 0, cnt = Users.Count; i < cnt; i++)
			{
				var u = Users[i];

				if (u.DisableAt > Time.Now)
				{
					int startIndex = textLen - u.PassLen;

					// textLen >= PassLen is evaluated first, so a negative startIndex is never
					// used for indexing.
					if (textLen >= u.PassLen && text[startIndex] == u.FirstChar[0] &&
					  IDS.Hash.PassHasher.IsPass(text.Substring(startIndex), u.Hash, UserSpinsMultiplier))
						matches.Add(u.Name);
				}
			}

			int aStartIndex = textLen - Admin.PassLen; // Admin.

			if (textLen >= Admin.PassLen && text[aStartIndex] == Admin.FirstChar[0] &&
			  IDS.Hash.PassHasher.IsPass(text.Substring(aStartIndex), Admin.Hash, AdminSpinsMultiplier))
			{
				if (matches.Count > 0)
				{
					matches.Insert(0, AdminName);
				}
				else
				{ // Only the admin matched.
					// When only the admin matched, the method returns without changing
					// LastUserThatUnlocked and logs the unlock unless it is a preview.
					if (reason != LockReason.preview)
						Program.Log.ScreenUnlocked();

					return true;
				}
			}

			// When the admin matched along with others, AdminName is first, so
			// LastUserThatUnlocked becomes AdminName.
			bool unlocked = matches.Count > 0;

			if (unlocked)
			{
				LastUserThatUnlocked = matches[0]; // We need this only when unlocked.

				if (reason != LockReason.preview)
					Program.Log.ScreenUnlocked(GetMatchedUser(matches));
			}

			return unlocked;
		}


		/// <summary>
		/// Recognizes a leading #ID- followed by three characters that N.Parse accepts, and takes
		/// the name as everything after those seven characters, trimmed. For example, "#ID-007 Bob"
		/// gives name Bob and the id parsed from 007. Anything else returns false, with the whole
		/// text as the name and id -1.
		/// </summary>
		internal static bool GetSplits(string user, out string name, out int id)
		{
			if (user.Length >= 7 && user.StartsWith("#ID-") && N.Parse(user.Substring(4, 3), out id))
			{
				name = user.Substring(7).Trim();
				return true;
			}

			name = user;
			id = -1;
			return false;
		}

		internal static string UserName(string user)
		{
			GetSplits(user, out string name, out int _);

			return name;
		}

		/// <param name="find">Name witout ID.</param>
		private bool FindUserN(string find, List<string> names, int length, out string found)
		{
			// Only the first length entries are searched; names are compared case-insensitively
			// with their ID stripped, and the stripped name is returned.
			for (int i = 0; i < length; i++)
			{
				var name = UserName(names[i]);

				// User name must be unique imho so compare case insetively.
				if (Str.Equal(name, find, false))
				{
					found = name;
					return true;
				}
			}

			found = Str.Empty;
			return false;
		}

		/// <summary>
		/// find is itself among names, so one hit is expected, and a second hit means a duplicate.
		/// </summary>
		private bool FindDuplicate(string find, List<string> names, int length)
		{
			find = UserName(find);

			int last = 0;

			for (int i = 0; i < length; i++)
			{
				if (Str.Equal(UserName(names[i]), find, false))
				{
					if (++last > 1)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Entries without an ID never count, and as with FindDuplicate, two hits are needed
		/// because find is in the list.
		/// </summary>
		private bool FindDuplicateID(string find, List<string> names, int length, out int dupID)
		{
			if (GetSplits(find, out string _, out int id))
			{
				int last = 0;

				for (int i = 0; i < length; i++)
				{
					if (GetSplits(names[i], out string _, out int otherID) && otherID == id)
					{
						if (++last > 1)
						{
							dupID = otherID;
							return true;
						}
					}
				}
			}

			dupID = -1;
			return false;
		}

		private bool UsersChanged(int usersAdded, int usersPassChanged, int usersRenamed, int usersRemoved)
		{
			return (usersAdded > 0 || usersPassChanged > 0 || usersRenamed > 0 || usersRemoved > 0);
		}

		/// <summary>
		/// Returns the name without its ID from the first line carrying findID.
		/// </summary>
		private bool FindUserID(int findID, List<string> names, int length, out string name)
		{
			for (int i = 0; i < length; i++)
			{
				if (GetSplits(names[i], out name, out int id) && id == findID)
					return true;
			}

			name = Str.Empty;
			return false;
		}

		/// <summary>
		/// Returns the stored casing and position, which Update uses to place new users and to
		/// rename text files.
		/// </summary>
		private bool FindUserN(string name, List<User> users, out string found, out int index)
		{
			for (int i = 0, cnt = users.Count; i < cnt; i++)
			{
				if (Str.Equal(users[i].Name, name, false))
				{
					found = users[i].Name; // Case matters.
					index = i;

					return true;
				}
			}

			index = -1;
			found = Str.Empty;

			return false;
		}

		/// <summary>
		/// Compares position by position with case-sensitive !=, so reordering the guests or
		/// changing a name's case counts as a change.
		/// </summary>
		private bool GuestsChanged(int newGuestsLen, List<Guest> newGuests)
		{
			if (Guests.Count != newGuestsLen)
				return true;

			Guest g;
			Guest newG;

			for (int i = 0; i < newGuestsLen; i++)
			{
				newG = newGuests[i];
				g = Guests[i];

				if (g.Name != newG.Name || g.Pass != newG.Pass)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Searches Guests, not its second argument, case-insensitively; Update calls it before
		/// replacing Guests, so it tells whether the name was in the previous list.
		/// </summary>
		private bool FindGuestN(string name, List<Guest> newGuests)
		{
			for (int i = 0, cnt = Guests.Count; i < cnt; i++)
				if (Str.Equal(Guests[i].Name, name, false))
					return true;

			return false;
		}

		/// <summary>
		/// Returns the stored casing of the first case-insensitive match in Guests.
		/// </summary>
		private bool FindGuestName(string name, out string found)
		{
			for (int i = 0, cnt = Guests.Count; i < cnt; i++)
			{
				if (Str.Equal(Guests[i].Name, name, false))
				{
					found = Guests[i].Name;
					return true;
				}
			}

			found = Str.Empty;
			return false;
		}
	}
}
