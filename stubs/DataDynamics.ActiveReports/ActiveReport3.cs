/*
 * Stand-in for the vendor's ActiveReports report component: the program only takes its Document,
 * into which it loads a finished report; no report is run on the client.
 */
using System.ComponentModel;

namespace DataDynamics.ActiveReports
{
	public class ActiveReport3 : Component
	{
		private readonly Document.Document document = new Document.Document("ARNet Document");

		public Document.Document Document
		{
			get { return document; }
		}
	}
}
