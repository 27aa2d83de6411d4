namespace SPrello
{
    static class AssemblyInfo 
    {
        internal const string AssemblyFileVersion = "1.0.5.0";
    }
}
