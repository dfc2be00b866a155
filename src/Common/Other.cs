/*
 * Collects static helpers for the Windows Forms code: integer powers, byte array equality, waits
 * that keep the message loop running, checks of a form's position against the screens' working
 * areas, and a ping reachability test.
 */
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System;

namespace Common
{
    class Other
    {
        public static void DoNothing() { }
                

        /// <summary>
        /// A negative pow becomes a large unsigned exponent through the cast.
        /// </summary>
        public static int IntPow(int x, int pow)
        { return IntPow(x, (uint)pow); }


        /// <summary>
        /// Squares x and halves pow on each step, multiplying x into the result for each set bit.
        /// For x=3 and pow=5 (binary 101), ret becomes 3 and then 3*81=243. In an unchecked context
        /// an overflow wraps.
        /// </summary>
        public static int IntPow(int x, uint pow)
        {
            int ret = 1;
            while (pow != 0)
            {
                if ((pow & 1) == 1)
                    ret *= x;
                x *= x;
                pow >>= 1;
            }
            return ret;
        }

        public static bool ByteArrayCompare(byte[] b1, byte[] b2)
        {
            if (b1.Length != b2.Length) return false;
            int L = b1.Length;
            for (int i = 0; i < L; i++)
                if (b1[i] != b2[i]) return false;
            return true;
        }

        /// <param name="C">Waiting control</param>
        public static void waitControlEnabled(Control C)
        {
            // Pumps messages so a handler can enable the control; the loop never returns if
            // nothing does.
            if (C != null) while (!C.Enabled) Application.DoEvents();
        }

        /// <param name="T">Waiting timer</param>
        public static void waitTimerEnabled(Timer T)
        {
            if (T != null) while (!T.Enabled) Application.DoEvents();
        }

        /// <summary>
        /// True only when all four edges lie within the working area; edges that touch its border
        /// count as inside.
        /// </summary>
        public static bool WindowWithinScreen(Form window, Screen screen)
        {
            if (window.Left >= screen.WorkingArea.Left)
                if (window.Right <= screen.WorkingArea.Right)
                    if (window.Top >= screen.WorkingArea.Top)
                        if (window.Bottom <= screen.WorkingArea.Bottom)
                            return true;
            return false;
        }

        /// <summary>
        /// True when any corner lies strictly inside the working area. A corner on the border does
        /// not count, and neither does a window that covers the whole area with every corner
        /// outside it.
        /// </summary>
        public static bool WindowVisibleAtScreen(Form window, Screen screen)
        {
            if ((window.Left > screen.WorkingArea.Left) &&
                (window.Left < screen.WorkingArea.Right) &&
                (window.Top > screen.WorkingArea.Top) &&
                (window.Top < screen.WorkingArea.Bottom))
                return true;

            if ((window.Left > screen.WorkingArea.Left) &&
                (window.Left < screen.WorkingArea.Right) &&
                (window.Bottom > screen.WorkingArea.Top) &&
                (window.Bottom < screen.WorkingArea.Bottom))
                return true;

            if ((window.Right > screen.WorkingArea.Left) &&
                (window.Right < screen.WorkingArea.Right) &&
                (window.Bottom > screen.WorkingArea.Top) &&
                (window.Bottom < screen.WorkingArea.Bottom))
                return true;

            if ((window.Right > screen.WorkingArea.Left) &&
                (window.Right < screen.WorkingArea.Right) &&
                (window.Top > screen.WorkingArea.Top) &&
                (window.Top < screen.WorkingArea.Bottom))
                return true;

            return false;
        }

        public static bool WindowVisible(Form window)
        {
            foreach (var si in Screen.AllScreens)
                if (Other.WindowVisibleAtScreen(window, si))
                    return true;

            return false;
        }

        /// <summary>
        /// Returns false for a non-success status and for any exception thrown by Send, such as a
        /// host name that can't be resolved.
        /// </summary>
        public static bool LivePing(string Ip)
        {
            Ping P = new Ping();
            try
            {
                return (P.Send(Ip).Status == IPStatus.Success);               
            }
            catch
            {
                return false;
            }
            finally
            {
                P.Dispose();
            }
        }        

        /// <param name="Ms">Millisec</param>
        public static void Wait(int Ms)
        {
            // Spins on DoEvents for at least Ms milliseconds, so the UI stays responsive while the
            // CPU stays busy.
            DateTime Begin = DateTime.Now;
            while (DateTime.Now <= Begin.AddMilliseconds(Ms))
                Application.DoEvents();
        }

        public static void Wait0()
        {
            Application.DoEvents();
        }
    }
}
