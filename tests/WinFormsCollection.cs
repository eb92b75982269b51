/*
 * How the tests run: one after another (the client keeps its session, host, port, caches and forms in
 * statics: AppInfo, ClientInfo, ObjectRepository, Application.OpenForms), and the "WinForms" collection
 * shares a watchdog that closes a modal dialog no test step answers, so a stray box fails a test
 * instead of hanging the run.
 * Mono's file dialog starts in the folder it last used (kept in ~/.mono/mwf_config) and hangs on Save
 * when that folder is gone, e.g. a test folder of an earlier run: such a folder is forgotten first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	[CollectionDefinition("WinForms")]
	public class WinFormsCollection : ICollectionFixture<DialogWatchdog>
	{
	}

	public class DialogWatchdog : IDisposable
	{
		const int LIMIT_MS = 30000;
		Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
		System.Threading.Timer timer;

		public DialogWatchdog()
		{
			string l_config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono/mwf_config");
			if (File.Exists(l_config) && new FileInfo(l_config).Length > 0)
			{
				XmlDocument l_doc = new XmlDocument();
				l_doc.Load(l_config);
				XmlNode l_last = l_doc.SelectSingleNode("//FileDialog/value[@name='LastFolder']");
				if (l_last != null && !Directory.Exists(l_last.InnerText))
				{
					l_last.ParentNode.RemoveChild(l_last);
					l_doc.Save(l_config);
				}
			}
			timer = new System.Threading.Timer(check, null, 5000, 5000);
		}

		void check(object a_state)
		{
			List<Form> l_forms;
			try
			{
				l_forms = new List<Form>();
				foreach (Form f in Application.OpenForms)
					if (f.Modal && f.Visible) l_forms.Add(f);
			}
			catch (InvalidOperationException)
			{
				return;   // the forms changed meanwhile: next round
			}
			lock (seen)
			{
				foreach (Form f in new List<Form>(seen.Keys))
					if (!l_forms.Contains(f)) seen.Remove(f);
				foreach (Form f in l_forms)
				{
					if (!seen.ContainsKey(f)) seen[f] = DateTime.Now;
					else if ((DateTime.Now - seen[f]).TotalMilliseconds > LIMIT_MS)
					{
						Console.Error.WriteLine("watchdog: closing the unanswered dialog \"" + f.Text + "\"");
						Form l_form = f;
						try
						{
							l_form.BeginInvoke((MethodInvoker)delegate { l_form.DialogResult = DialogResult.Abort; });
						}
						catch (InvalidOperationException)
						{
						}
						seen.Remove(f);
					}
				}
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
