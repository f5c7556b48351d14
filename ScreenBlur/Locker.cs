/*
 * Runs a modal lock screen and undoes its side effects once it closes. Show checks that no lock is
 * active and that an admin password exists, then sets Locked. It starts the lock sound or mutes
 * output, writes the lock file and registers hotkeys for launch, navigation and optionally media
 * keys. It then blocks in FormBlur.ShowDialog while windows are minimized or hidden, or File
 * Explorer is closed, as the settings say. Afterwards it restores windows, restarts File Explorer,
 * unmutes, plays the unlock sound, clears Locked and unregisters the keys. Locked is shared state
 * that MuteSound and Unlock read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using IDS;
using IDS.API;
using IDS.Audio;
using IDS.Interface;
using IDS.IO;
using IDS.Translate;

namespace ScreenBlur {
    internal sealed class Locker {

        /// <summary>
        /// True from just after the settings checks until cleanup after the dialog has run; any
        /// Show call made during that time returns at once.
        /// </summary>
        internal bool Locked;

        /// <summary>
        /// Pre-Vista volume saved before it is forced to 0, so UnmuteSound can restore it;
        /// SoundVolumeMuted records that this class changed the output, so only its own change is
        /// undone.
        /// </summary>
        private uint SoundVolume = 0;
        private bool SoundVolumeMuted;

        /// <summary>
        /// Kept so a new sound thread starts only when the previous one of the same kind has
        /// finished.
        /// </summary>
        private Thread ThreadLockSound;
        private Thread ThreadUnlockSound;

        /// <summary>
        /// Lock with no timed unlock; TimeSpan.Zero stands for "no span" in the overload below.
        /// </summary>
        internal void Show(LockReason r, bool quit = false)
        { Show(r, TimeSpan.Zero, quit); }

        /// <summary>
        /// Blocks the caller until the blur form closes, because ShowDialog is modal. It returns
        /// without locking if a lock is active, File Explorer has been closed or the span is
        /// negative. When quit is true the program quits after unlocking.
        /// </summary>
        internal void Show(LockReason r, TimeSpan unlockSpan, bool quit = false) {

            #region Check settings

            if (Locked || Program.FileExplorerClosed || unlockSpan < TimeSpan.Zero)
            { return; }

            // Without an admin password there is nothing to unlock with, so the settings are
            // opened instead.
            if (!Program.Set.Users.GotAdminPass) {
                UI.Say(Trans.Get("The password was not set"), false, true, false);
                Program.ShowSettingsDelayed();
                return;
            }

            #endregion

            #region Init

            // Locked must be true before the sound thread starts, because PlayLockSound ends by
            // calling MuteSound, which does nothing unless Locked is set.
            Sett.StopUpdate = true;
            Locked = true;

            // With a lock sound file, muting is left to the sound thread so the sound is heard
            // first. Without one, muting happens here, except for previews.
            if (File.Exists(Program.LockSoundFile)) {
                if (ThreadLockSound == null || !ThreadLockSound.IsAlive) {
                    ThreadLockSound = new Thread(PlayLockSound);
                    ThreadLockSound.Start();
                }
            } else
            if (r != LockReason.preview)
            { MuteSound(); }

            // A zero span writes DateTime.MinValue. A positive span is written as the unlock time
            // only for the use reason, e.g. a 30-minute span at 14:00 writes 14:30. Other reasons
            // with a span write nothing.
            if (r != LockReason.preview) {
                if (unlockSpan == TimeSpan.Zero)
                { Program.WriteLockFile(DateTime.MinValue); }
                else if (r == LockReason.use)
                { Program.WriteLockFile(DateTime.Now + unlockSpan); }
            }

            #endregion

            // Keys registered as hotkeys for the whole lock; the same list is used to unregister
            // them after the dialog.
            List<Hotkey> blockedKeys = new List<Hotkey>() {
                new Hotkey(0) { KeyCode = Keys.LaunchApplication1 },
                new Hotkey(0) { KeyCode = Keys.LaunchApplication2 },
                new Hotkey(0) { KeyCode = Keys.LaunchMail },
                new Hotkey(0) { KeyCode = Keys.SelectMedia },
                new Hotkey(0) { KeyCode = Keys.Select },
                new Hotkey(0) { KeyCode = Keys.Tab },
                new Hotkey(0) { KeyCode = Keys.Home },
                new Hotkey(0) { KeyCode = Keys.End },
                new Hotkey(0) { KeyCode = Keys.Insert },
                new Hotkey(0) { KeyCode = Keys.Execute },
                new Hotkey(0) { KeyCode = Keys.Delete },
                new Hotkey(0) { KeyCode = Keys.Up },
                new Hotkey(0) { KeyCode = Keys.Down },
                new Hotkey(0) { KeyCode = Keys.Left },
                new Hotkey(0) { KeyCode = Keys.Right },
            };
            // Page Up and Page Down (Prior/Next) are blocked unless SwapPageKeys is set.
            if (!Program.SwapPageKeys)
            { blockedKeys.AddRange(new List<Hotkey>() {
                new Hotkey(0) { KeyCode = Keys.Prior },
                new Hotkey(0) { KeyCode = Keys.Next },
            }); }
            // Volume and media keys are blocked when muting is on, or when AllowMediaKeys.txt is
            // missing. The file keeps them usable only while muting is off.
            if (Program.Set.MuteSound || Files.Missing(Sett.File("AllowMediaKeys.txt", false, false)))
            { blockedKeys.AddRange(new List<Hotkey>() {
                new Hotkey(0) { KeyCode = Keys.VolumeMute },
                new Hotkey(0) { KeyCode = Keys.VolumeUp },
                new Hotkey(0) { KeyCode = Keys.VolumeDown },
                new Hotkey(0) { KeyCode = Keys.MediaPlayPause },
                new Hotkey(0) { KeyCode = Keys.MediaNextTrack },
                new Hotkey(0) { KeyCode = Keys.MediaPreviousTrack },
                new Hotkey(0) { KeyCode = Keys.MediaStop },
            }); }
            foreach (Hotkey h in blockedKeys)
            { h.Register(); }

            #region Lock

            // Previews skip disabling the menu, hiding windows and touching File Explorer; the
            // form is disposed when this block ends.
            using (FormBlur f = new FormBlur(r)) {

                if (r != LockReason.preview) {

                    Program.MenuQuick.Enabled = false;
                    if (unlockSpan > TimeSpan.Zero)
                    { f.SetUnlockSpan(unlockSpan); }

                    // Each action taken here is undone by the matching case after ShowDialog.
                    // closeFileExplorer has no restore case because StartFileExplorer runs after
                    // every non-preview lock.
                    switch (Program.Set.WhileLocked) {
                        case LockAction.hideNothing: break;
                        case LockAction.minimizeWindows:
                            // Errors are swallowed so the lock screen still appears if minimizing
                            // fails.
                            try {
                                FormWork.MinimizeWindows();
                                FormWork.HideDesktopIcons();
                            } catch { }
                            break;
                        case LockAction.hideWindows:
                            FormWork.HideVisibleWindows(f.Handle);
                            break;
                        case LockAction.closeFileExplorer:
                            if (r != LockReason.preview)
                            { Program.CloseFileExplorer(); }
                            break;
                    }

                }

                // Execution waits here until the form closes, for example when Unlock calls
                // CloseNow.
                f.ShowDialog();

                if (r != LockReason.preview) {

                    switch (Program.Set.WhileLocked) {
                        case LockAction.minimizeWindows:
                            try {
                                FormWork.RestoreMinimizedWindows();
                                FormWork.ShowDesktopIcons();
                            } catch (Exception ex) {
                                UI.Say(ex.Message, true, false, false);
                            }
                            break;
                        case LockAction.hideWindows:
                            FormWork.RestoreHiddenWindows();
                            break;
                        case LockAction.hideNothing:
                            break;
                    }

                    // Runs after every non-preview lock, whatever the WhileLocked action.
                    Program.StartFileExplorer();
                    Program.MenuQuick.Enabled = true;

                }

                // Also runs after previews; it does nothing unless MuteSound actually muted.
                UnmuteSound();

                if (File.Exists(Program.UnlockSoundFile)) {
                    if (ThreadUnlockSound == null || !ThreadUnlockSound.IsAlive) {
                        ThreadUnlockSound = new Thread(PlayUnlockSound);
                        ThreadUnlockSound.Start();
                    }
                }

            }

            #endregion

            // Cleared only after windows are restored and the form is disposed, so Unlock and
            // MuteSound see the lock until then.
            Sett.StopUpdate = false;
            Locked = false;
            foreach (Hotkey h in blockedKeys)
            { h.Unregister(); }
            // Passes true only for the use reason.
            Program.ResetWait(r == LockReason.use);
            if (quit)
            { Program.Quit(false); }
            else
            { GC.Collect(); }

        }

        internal void ShowDelayed(LockReason r = LockReason.demand, bool quit = false)
        { ShowDelayed(r, TimeSpan.Zero, quit); }

        /// <summary>
        /// Defers Show to a WinForms timer tick so the lock starts from the message loop once the
        /// current handler has returned. The timer is disabled on its first tick, so Show runs
        /// once.
        /// </summary>
        internal void ShowDelayed(LockReason r, TimeSpan unlockSpan, bool quit = false) {
            System.Windows.Forms.Timer timerLock = new System.Windows.Forms.Timer();
            timerLock.Tick += (sender, e) => {
                timerLock.Enabled = false;
                Show(r, unlockSpan, quit);
            };
            timerLock.Enabled = true;
        }

        /// <summary>
        /// Closes the blur form and returns true only when a lock is active and its reason is
        /// neither use nor preview. Any exception, such as no open FormBlur, yields false.
        /// </summary>
        internal bool Unlock() {
            try {
                if (Locked) {
                    FormBlur f = (FormBlur)Forms.Get(typeof(FormBlur));
                    if (f.Reason != LockReason.use && f.Reason != LockReason.preview) {
                        f.CloseNow();
                        return true;
                    }
                }
            } catch { }
            return false;
        }

        /// <summary>
        /// PlaySync blocks this background thread until the sound ends; only then is output muted,
        /// so muting does not cut the sound off.
        /// </summary>
        private void PlayLockSound() {
            try {
                using (SoundPlayer p = new SoundPlayer(Program.LockSoundFile)) {
                    p.PlaySync();
                }
            } catch { }
            MuteSound();
        }

        private void PlayUnlockSound() {
            try {
                using (SoundPlayer p = new SoundPlayer(Program.UnlockSoundFile)) {
                    p.PlaySync();
                }
            } catch { }
        }

        /// <summary>
        /// Acts only when muting is enabled, this class has not already muted and a lock is active.
        /// Before Vista it saves the volume and sets it to 0, and marks muted only if the volume
        /// was non-zero. Later systems mute the default render endpoint and mark muted only if it
        /// was not already muted, so a user's own mute is left as it was.
        /// </summary>
        internal void MuteSound() {
            try {
                if (Program.Set.MuteSound && !SoundVolumeMuted && Locked) {
                    if (OS.OSVersion < OS.Version.Vista) {
                        if ((SoundVolumeMuted = (SoundVolume = Sound.GetVolumeXp()) != 0))
                        { Sound.SetVolumeXp(0); }
                    } else {
                        MMDeviceEnumerator DevEnum = new MMDeviceEnumerator();
                        MMDevice d = DevEnum.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia);
                        if ((SoundVolumeMuted = !d.AudioEndpointVolume.Mute)) {
                            d.AudioEndpointVolume.Mute = true;
                        }
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Undoes only what MuteSound recorded. The flag is cleared after a successful restore; an
        /// exception leaves it set.
        /// </summary>
        private void UnmuteSound() {
            try {
                if (SoundVolumeMuted) {
                    if (OS.OSVersion == OS.Version.XP)
                    { Sound.SetVolumeXp(SoundVolume); }
                    else {
                        MMDeviceEnumerator DevEnum = new MMDeviceEnumerator();
                        MMDevice d = DevEnum.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia);
                        d.AudioEndpointVolume.Mute = false;
                    }
                    SoundVolumeMuted = false;
                }
            } catch { }
        }

    }

}
