/*
 * Serializable descriptor of a file or folder, holding its name, URL, local path, last
 * modification time and whether it was added at runtime.
 */
using System;

namespace lib.util
{	
	[Serializable]
	public class Resource 
	{
		private string _Name;
		private string _Url;
		private string _FilePath;
		private bool _IsFolder;
		private DateTime _LastModified;
		/// <summary>
		/// Plain flag with no logic attached; nothing in this class sets it, so it stays false
		/// unless a caller assigns it.
		/// </summary>
		private bool _AddedAtRuntime;
		
		public string Name
		{
			get { return _Name; }			
			set { _Name = value; }
		}
		public string Url
		{
			get { return _Url; }			
			set { _Url = value; }
		}
		public string FilePath
		{
			get { return _FilePath; }			
			set { _FilePath = value; }
		}

		public bool IsFolder
		{
			get { return _IsFolder; }			
			set { _IsFolder = value; }
		}

		public DateTime LastModified
		{
			get { return _LastModified; }			
			set { _LastModified = value; }
		}

		public bool AddedAtRuntime
		{
			get { return _AddedAtRuntime; }			
			set { _AddedAtRuntime = value; }
		}
	}

}
