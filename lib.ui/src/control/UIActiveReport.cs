/*
 * Holds a report object whose document the report preview loads from the server's report data,
 * then shows, prints or exports.
 */
using System;
using DataDynamics.ActiveReports;

namespace lib.ui.control
{
	public class UIActiveReport
	{
		public ActiveReport3 activeReport = new ActiveReport3();
	}
}
