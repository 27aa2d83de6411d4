using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: ComVisible(false)]
[assembly: CLSCompliant(false)]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion(SPrello.AssemblyInfo.AssemblyFileVersion)]
