using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace XBLFriends
{
    /// <summary>
    /// Gives back the memory freed by a refresh: a full collection, then, on Windows, the working
    /// set is trimmed.
    /// </summary>
    public class XBLMemoryManagement
    {
        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumSize, IntPtr maximumSize);

        public void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // kernel32 is there only on Windows.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }
    }
}
