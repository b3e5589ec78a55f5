/*
 * Uses Win32 calls through WinAPI for three jobs: centering another process's main window on a
 * chosen monitor, finding a process's parent with NtQueryInformationProcess, and giving a WPF
 * window a dialog frame without an icon. Lookup and positioning failures are reported as false or
 * null.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace RalneRex.Collaborator.SDK
{
    public static class WinAPIHelper
    {
        public static bool MoveToMonitor(Process process, Screen monitor, int waitMsec)
        {
            int now = Environment.TickCount;
            // Polls every 100 ms until the process shows a main window or waitMsec has passed.
            while((process.MainWindowHandle == IntPtr.Zero) && (Environment.TickCount < now + waitMsec))
            {
                System.Threading.Thread.Sleep(100);
            }
            if (process.MainWindowHandle == IntPtr.Zero)
            {
                return false;
            }
            WinAPI.RECT rect;
            if (!WinAPI.GetWindowRect(process.MainWindowHandle, out rect))
            {
                return false;
            }
            // Centers within the working area, e.g. width 1920 at X=1920 and a window 800 wide:
            // (1920-800)/2+1920 = 2480. SWP_NOSIZE and SWP_NOZORDER make the zero size and zero
            // insert-after handle be ignored.
            return WinAPI.SetWindowPos(process.MainWindowHandle, IntPtr.Zero,
                (monitor.WorkingArea.Width - rect.Width) / 2 + monitor.WorkingArea.Location.X,
                (monitor.WorkingArea.Height - rect.Height) / 2 + monitor.WorkingArea.Location.Y,
                0, 0, WinAPI.SWP_NOZORDER | WinAPI.SWP_NOSIZE);
        }

        public static Process GetParentProcess(Process childProcess)
        {
            if (childProcess == null)
            {
                return null;
            }
            return GetParentProcess(childProcess.Handle);
        }

        public static Process GetParentProcess(IntPtr handle)
        {
            WinAPI.PROCESS_BASIC_INFORMATION pbi = new WinAPI.PROCESS_BASIC_INFORMATION();
            Int32 outOfProcess;
            // Information class 0 is ProcessBasicInformation. Any nonzero NTSTATUS is treated as
            // failure.
            int status = WinAPI.NtQueryInformationProcess(handle, 0, ref pbi, System.Runtime.InteropServices.Marshal.SizeOf(pbi), out outOfProcess);
            if (status != 0)
            {
                return null;
            }
            try
            {
                // GetProcessById throws ArgumentException when no process with that id is running,
                // e.g. the parent has exited.
                return Process.GetProcessById(pbi.InheritedFromUniqueProcessId.ToInt32());
            }
            catch (ArgumentException)
            {
                // not found
                return null;
            }
        }

        public static void DisableButtons(Window window)
        {
            // The handle is zero until the window's source exists, so call this from
            // SourceInitialized or later, as WizardView does.
            IntPtr handle = new WindowInteropHelper(window).Handle;
            /* set the extended window style for disable of frame buttons */
            WinAPI.SendMessage(handle, WinAPI.WM_SETICON, IntPtr.Zero, IntPtr.Zero);
            int extendedWindowStyle = WinAPI.GetWindowLong(handle, WinAPI.GWL_EXSTYLE);
            // Adding WS_EX_DLGMODALFRAME gives the frame a dialog look with no icon.
            extendedWindowStyle |= WinAPI.WS_EX_DLGMODALFRAME;
            WinAPI.SetWindowLong(handle, WinAPI.GWL_EXSTYLE, extendedWindowStyle);
            // SWP_FRAMECHANGED makes the changed style take effect; the other flags keep position,
            // size and z-order.
            WinAPI.SetWindowPos(handle, IntPtr.Zero, 0, 0, 0, 0, WinAPI.SWP_FRAMECHANGED | WinAPI.SWP_NOMOVE | WinAPI.SWP_NOSIZE | WinAPI.SWP_NOZORDER);
        }
    }
}
