/*
 * Declares the Win32 signatures the program calls through P/Invoke, along with a POINT struct
 * whose layout matches the native one. They cover registering and sending window messages, reading
 * and changing window styles and position, setting the DLL search folder, and reading and writing
 * INI-style profile files. Callers pass plain ints to the public SendMessageTimeout overload,
 * which turns them into pointers for the private extern.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SolteRen
{
    /// <summary>
    /// 滑鼠座標
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        /// <summary>
        /// Sequential layout keeps X before Y as two 32-bit ints, matching the native POINT when
        /// marshalled.
        /// </summary>
        public int X;
        public int Y;
    }

    /// <summary>
    /// Win32 API 宣告
    /// </summary>
    internal static class Win32Api
    {
        /// <summary>
        /// Sending to this handle delivers the message to every top-level window.
        /// </summary>
        public static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);
        public const uint SMTO_NORMAL = 0x0000;
        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDOWN = 0x0201;
        public const int WM_LBUTTONUP = 0x0202;

        /// <summary>
        /// SetLastError lets a caller read the failure code with Marshal.GetLastWin32Error after a
        /// false return.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// The same string yields the same message id in every process of the session.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam,
            uint fuFlags, uint uTimeout, IntPtr lpdwResult);

        // wParam、lParam 與結果指標以整數傳入
        public static IntPtr SendMessageTimeout(IntPtr hWnd, uint Msg, int wParam, int lParam,
            uint fuFlags, uint uTimeout, int lpdwResult)
        {
            // Every argument is now an IntPtr, so this call resolves to the private extern rather
            // than recursing.
            return SendMessageTimeout(hWnd, Msg, new IntPtr(wParam), new IntPtr(lParam), fuFlags, uTimeout, new IntPtr(lpdwResult));
        }

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// Copies at most nSize characters into lpReturnedString, returns the count copied and
        /// falls back to lpDefault when the key is absent.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault,
            StringBuilder lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);
    }
}
