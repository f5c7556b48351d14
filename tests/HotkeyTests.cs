using System;
using System.Diagnostics;
using System.Windows.Forms;
using IDS.API;
using Xunit;

namespace Tests
{
    public class HotkeyTests
    {
        static void Press(string keys) => Process.Start("xdotool", "key " + keys).WaitForExit();

        static void Pump(Func<bool> until, int ms = 3000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void A_registered_hotkey_fires_when_pressed_on_the_display()
        {
            Hotkey h = new Hotkey(0) { Ctrl = true, Alt = true, KeyCode = Keys.K };
            int fired = 0;
            h.HotkeyPressed += (s, e) => fired++;
            Assert.True(h.Register());
            Press("ctrl+alt+k");
            Pump(() => fired > 0);
            h.Unregister();
            Assert.Equal(1, fired);
        }
    }
}
