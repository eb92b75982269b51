using System.Reflection;

/// <summary>
/// Assembly information file for obmeno.clientlite.
/// </summary>

[assembly: AssemblyTitle("GTS Lite Client")]
[assembly: AssemblyProduct("Global Trak System")]
[assembly: AssemblyDescription("Client interface to GTS Lite (no maps)")]
[assembly: AssemblyCompany("Example Systems")]
[assembly: AssemblyCopyright("Copyright 2011-2014 by Example Systems.")]
[assembly: AssemblyVersion("1.11.5.25")]
