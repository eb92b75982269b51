/*
 * Plain serializable record that ISecurityService.getLoginInfo returns and login takes back,
 * holding what is known before login.
 */
using System;
using System.Data.Common;
using System.Xml.Serialization;
using lib.service;
using lib.info;
using lib.util;
using lib.data;

namespace lib.security{
	[Serializable]
	public class SecurityServiceBeforeLoginInfo{
		public string site_id;
		public string user;
		public string hashMethod;
		public string sessionId;
		public string stationRemark;
		/// <summary>
		/// Local creation time as text, set when the object is built.
		/// </summary>
		public string createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

		public SecurityServiceBeforeLoginInfo(){
		}
	}
}
