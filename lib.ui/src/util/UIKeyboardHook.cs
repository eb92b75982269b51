/*
 * Blocks the PrintScreen key while the main form runs (feature BlockPrintScreen) through a
 * low-level keyboard hook. The hook exists on Windows only; elsewhere start and stop do nothing.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace lib.ui.util
{
	public static class UIKeyboardHook
	{
		private const int WH_KEYBOARD_LL = 13;

		private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr GetModuleHandle(string lpModuleName);

		// kept in a field so the collector does not free the callback while the hook is set
		private static LowLevelKeyboardProc hookProc = new LowLevelKeyboardProc(hookCallback);
		private static IntPtr hookId = IntPtr.Zero;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartKeyboardHook()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT || hookId != IntPtr.Zero)
			{
				return;
			}
			using (ProcessModule module = Process.GetCurrentProcess().MainModule)
			{
				hookId = SetWindowsHookEx(WH_KEYBOARD_LL, hookProc, GetModuleHandle(module.ModuleName), 0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopKeyboardHook()
		{
			if (hookId != IntPtr.Zero)
			{
				UnhookWindowsHookEx(hookId);
				hookId = IntPtr.Zero;
			}
		}

		private static IntPtr hookCallback(int nCode, IntPtr wParam, IntPtr lParam)
		{
			// the first field of KBDLLHOOKSTRUCT is the virtual key code
			if (nCode >= 0 && (Keys)Marshal.ReadInt32(lParam) == Keys.PrintScreen)
			{
				return (IntPtr)1;
			}
			return CallNextHookEx(hookId, nCode, wParam, lParam);
		}
	}
}
