using System;
using System.Reflection;

namespace SylaRen.Tools
{
    /// <summary>
    /// This class gets information about the program (for About boxes, etc).
    /// </summary>
    public static class AssemblyInfo
    {
        /// <summary>
        /// Gets the title of the program.
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                return GetInfo(Info.Title);
            }
        }

        /// <summary>
        /// Gets the version of the program.
        /// </summary>
        public static string AssemblyVersion
        {
            get
            {
                return GetInfo(Info.Version);
            }
        }

        /// <summary>
        /// Gets the copyright for the program.
        /// </summary>
        public static string AssemblyCopyright
        {
            get
            {
                return GetInfo(Info.Copyright);
            }
        }

        /// <summary>
        /// Gets the product abbreviation.
        /// </summary>
        public static string AssemblyDefaultAlias
        {
            get
            {
                return GetInfo(Info.DefaultAlias);
            }
        }

        /// <summary>
        /// Gets the type of information.
        /// </summary>
        private enum Info
        {
            Title,
            Version,
            Copyright,
            DefaultAlias
        }

        /// <summary>
        /// Performs the logic to get the information.
        /// </summary>
        /// <param name="id">One of the Info enum elements.</param>
        /// <returns>The requested information, or an empty string.</returns>
        private static string GetInfo(Info id)
        {
            string strReturn = string.Empty;
            Assembly assembly = Assembly.GetEntryAssembly();

            // Use reflection to figure out what attributes the .exe file has
            if (null != assembly)
            {
                switch (id)
                {
                    // Product Title
                    case Info.Title:
                        AssemblyTitleAttribute titleAttribute =
                            Attribute.GetCustomAttribute(
                                assembly,
                                typeof(AssemblyTitleAttribute)) as
                                    AssemblyTitleAttribute;
                        strReturn = null != titleAttribute ?
                            titleAttribute.Title :
                            string.Empty;

                        break;

                    // Version
                    case Info.Version:
                        strReturn = assembly.GetName().Version.ToString(4);

                        break;

                    // Copyright
                    case Info.Copyright:
                        AssemblyCopyrightAttribute copyrightAttribute =
                            Attribute.GetCustomAttribute(
                                assembly,
                                typeof(AssemblyCopyrightAttribute)) as
                                    AssemblyCopyrightAttribute;
                        strReturn = null != copyrightAttribute ?
                            copyrightAttribute.Copyright :
                            string.Empty;

                        break;

                    // Default Alias
                    case Info.DefaultAlias:
                        AssemblyDefaultAliasAttribute aliasAttribute =
                            Attribute.GetCustomAttribute(
                                assembly,
                                typeof(AssemblyDefaultAliasAttribute)) as
                                    AssemblyDefaultAliasAttribute;
                        strReturn = null != aliasAttribute ?
                            aliasAttribute.DefaultAlias :
                            string.Empty;

                        break;
                }
            }

            return strReturn;
        }
    }
}
