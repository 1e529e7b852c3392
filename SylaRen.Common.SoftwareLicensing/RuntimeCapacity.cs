/*
 * Runtime capacity kinds numbered 0 to 2, each tagged with an RT_ Description string.
 */
using System.ComponentModel;

namespace SylaRen.Common.SoftwareLicensing
{
    public enum RuntimeCapacity
    {
        [Description("RT_ADDHISTLOG")]
        AddHistLog = 0,
        [Description("RT_POINT")]
        Point = 1,
        [Description("RT_ACTMSG")]
        Actmsg = 2,
    }
}
