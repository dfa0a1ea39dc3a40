using System.Reflection;

namespace CommonLib.Shared
{
    public static class DiagnosticInfo
    {
        /// <summary>
        /// The product name of the started program.
        /// </summary>
        public static string ProductTitleByDesign
        {
            get { return Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyProductAttribute>().Product; }
        }
    }
}
