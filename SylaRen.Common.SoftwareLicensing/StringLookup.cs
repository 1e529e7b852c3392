/*
 * Stand-in for the code's hidden-string lookup. The strings that the ids stand for are not in these
 * files, and none is decoded or written here: every id gives string.Empty.
 */
namespace SylaRen.Common.SoftwareLicensing
{
    internal static class StringLookup
    {
        internal static string DecryptString(int id)
        {
            return string.Empty;
        }
    }
}
