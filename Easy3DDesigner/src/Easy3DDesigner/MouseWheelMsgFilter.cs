/*
 * Sends each vertical or horizontal mouse-wheel message to the window under the cursor instead of
 * the window that received it. A message already aimed at that window passes on unchanged.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Easy3DDesigner
{
    // Zarucuje to, ze se budou scrollovat dokumenty v predkone nezavisle na tom zda jsou aktivni
    // http://stackoverflow.com/questions/1000279/mouse-scroll-wheel-event-break-other-controls
    class MouseWheelMsgFilter : IMessageFilter
    {

        #region Imports

        private const int WM_MOUSEWHEEL = 0x020A;
        private const int WM_MOUSEHWHEEL = 0x020E;

        [DllImport("user32.dll")]
        static extern IntPtr WindowFromPoint(System.Drawing.Point p);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        #endregion

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEWHEEL || m.Msg == WM_MOUSEHWHEEL)
            {
                // The message's lParam holds the cursor's screen x in its low 16 bits and y in its
                // high 16 bits, and the Point(int) constructor splits it the same way.
                IntPtr hControlUnderMouse = WindowFromPoint(new System.Drawing.Point((int)m.LParam.ToInt64()));
                if (hControlUnderMouse == m.HWnd)
                    return false;

                uint uMsg = Convert.ToUInt32(m.Msg);
                SendMessage(hControlUnderMouse, uMsg, m.WParam, m.LParam);

                // Returning true drops the original message, so only the copy sent to the window
                // under the cursor is handled.
                return true;
            }
            else
                return false;
        }
    }
}
