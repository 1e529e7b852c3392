/*
 * License kinds with explicit values 0, 1 and 10, so stored numbers keep mapping to the same
 * member.
 */
namespace SylaRen.Common.SoftwareLicensing
{
    public enum LicenseType
    {
        Unlicensed = 0,
        FullNonExpiring = 1,
        TimeLimited = 10,
    }
}
