/*
 * Copies a folder given by URL (a local path or a file:// URL) with all its files and sub folders
 * into a local folder, reporting each copied file through LogMessage.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace lib.util
{
	public delegate void WebFileLoaderEventHandler(object a_sender, WebFileLoaderEventArgs a_arg);

	public class WebFileLoader : Component
	{
		public event WebFileLoaderEventHandler LogMessage;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebFileLoader() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebFileLoader(IContainer a_container)
		{
			a_container.Add(this);
		}

		/// <summary>
		/// copy the folder a_url into a_local_dir; a_overwrite: replace files that exist
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyDirectory(string a_url, string a_local_dir, bool a_overwrite)
		{
			string l_source = a_url;
			if (Uri.IsWellFormedUriString(a_url, UriKind.Absolute))
			{
				Uri l_uri = new Uri(a_url);
				if (!l_uri.IsFile) throw new NotSupportedException("CopyDirectory: " + a_url);
				l_source = l_uri.LocalPath;
			}
			copyFolder(l_source, a_local_dir.Replace('\\', Path.DirectorySeparatorChar), a_overwrite);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void copyFolder(string a_source, string a_dest, bool a_overwrite)
		{
			Directory.CreateDirectory(a_dest);
			foreach (string l_file in Directory.GetFiles(a_source))
			{
				string l_dest = Path.Combine(a_dest, Path.GetFileName(l_file));
				if (a_overwrite || !File.Exists(l_dest))
				{
					File.Copy(l_file, l_dest, true);
					log("copy " + l_file + " -> " + l_dest);
				}
			}
			foreach (string l_dir in Directory.GetDirectories(a_source))
				copyFolder(l_dir, Path.Combine(a_dest, Path.GetFileName(l_dir)), a_overwrite);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void log(string a_msg)
		{
			Library.debugOut(this, a_msg);
			if (LogMessage != null) LogMessage(this, new WebFileLoaderEventArgs(a_msg));
		}
	}
}
