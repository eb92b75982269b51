/*
 * Holds an assembly's version number and formats it as text, either with three fields or with all
 * four.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace lib.util
{
	/// <summary>
	/// version of an assembly: Major.Minor.Build, and with the revision
	/// </summary>
	public class AssemblyVersionInfo
	{
		private Version version;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyVersionInfo(Assembly a_assembly)
		{
			version = a_assembly.GetName().Version;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string getVersionNo()
		{
			return version.ToString(3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string getVersionNoAndRevisionNo()
		{
			return version.ToString();
		}
	}
}
