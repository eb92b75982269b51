/*
 * Names of the server services: the remoting object URIs and the naming service lookup keys.
 */
namespace lib.info
{
	public class ServiceNames
	{
		public const string NAMING = "NamingService";
		public const string SECURITY = "SecurityService";
		public const string DB_ENGINE = "DBEngine";
		public const string REPORT = "ReportService";
		public const string SEQ_GENERATOR = "SeqGenerator";
		public const string EMAIL = "EmailService";
		public const string FAX = "FaxService";
		public const string BROADCAST = "BroadcastCentre";
	}
}
