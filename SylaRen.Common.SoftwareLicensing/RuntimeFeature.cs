/*
 * Lists runtime features numbered 0 to 6, each tagged with an RT_ Description string read through
 * System.ComponentModel. A Description lookup yields that string, not the member name.
 */
using System.ComponentModel;

namespace SylaRen.Common.SoftwareLicensing
{
    public enum RuntimeFeature
    {
        [Description("RT_DEVICE_TEST_REPORT")]
        DeviceTestReport = 0,
        [Description("RT_DISABLEDEVICE_REPORT")]
        DisableDeviceReport = 1,
        [Description("RT_TRUEALERT_REPORT")]
        TrueAlertReport = 2,
        [Description("RT_GRNDFAULT_REPORT")]
        GrndFaultReport = 3,
        [Description("RT_ADDUSERS")]
        AddUsers = 4,
        [Description("RT_DACT_EVENT_REPORT")]
        DactEventReport = 5,
        [Description("RT_DACT_POINT_REPORT")]
        DactPointReport = 6,
    }
}
