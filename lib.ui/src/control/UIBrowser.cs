/*
 * WebBrowser that hands the native browser object out (Application) and raises StartNewWindow when
 * a page asks for a new window (NewWindow2), so the handler can open the page in a browser of its
 * own by setting AutomationObject. Where the browser is no ActiveX control (Mono), Application is
 * null and StartNewWindow is not raised.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace lib.ui.control
{
	public class UIBrowserNavigatingEventArgs : CancelEventArgs
	{
		public object AutomationObject { get; set; }
		public Uri Url { get; set; }
	}

	public class UIBrowser : WebBrowser
	{
		public event EventHandler<UIBrowserNavigatingEventArgs> StartNewWindow;

		private AxHost.ConnectionPointCookie cookie;

		/// <summary>
		/// The native IWebBrowser2.Application object; null where there is none.
		/// </summary>
		public object Application
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				try
				{
					object browser = this.ActiveXInstance;
					return browser == null ? null : browser.GetType().InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, browser, null);
				}
				catch (NotSupportedException)
				{
					return null;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnStartNewWindow(UIBrowserNavigatingEventArgs e)
		{
			if (StartNewWindow != null)
			{
				StartNewWindow(this, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CreateSink()
		{
			base.CreateSink();
			try
			{
				cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, new BrowserEvents(this), typeof(DWebBrowserEvents2));
			}
			catch (Exception)
			{
				cookie = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void DetachSink()
		{
			if (cookie != null)
			{
				cookie.Disconnect();
				cookie = null;
			}
			base.DetachSink();
		}

		[ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
		private interface DWebBrowserEvents2
		{
			[DispId(251)]
			void NewWindow2([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool cancel);
		}

		[ClassInterface(ClassInterfaceType.None)]
		private class BrowserEvents : StandardOleMarshalObject, DWebBrowserEvents2
		{
			private UIBrowser browser;

			public BrowserEvents(UIBrowser a_browser)
			{
				browser = a_browser;
			}

			public void NewWindow2(ref object ppDisp, ref bool cancel)
			{
				UIBrowserNavigatingEventArgs e = new UIBrowserNavigatingEventArgs();
				browser.OnStartNewWindow(e);
				ppDisp = e.AutomationObject;
				cancel = e.Cancel;
			}
		}
	}
}
