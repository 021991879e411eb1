// Stand-in for IIS's management assembly, which is not on this machine. InstallInfoGenerator only
// loads it by name (Microsoft.Web.Administration, Version=7.0.0.0) to learn that IIS can be asked
// for its port, so this is an assembly of that name and version and nothing more.
