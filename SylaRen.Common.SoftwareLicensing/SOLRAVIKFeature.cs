/*
 * Lists SOLRAVIK feature names numbered 0 to 10, where each Description repeats its member name
 * exactly.
 */
using System.ComponentModel;

namespace SylaRen.Common.SoftwareLicensing
{
    /// <summary>
    /// Values are explicit, so a new member must take an unused number rather than shift the
    /// existing ones.
    /// </summary>
    public enum SOLRAVIKFeature
    {
        [Description("DACR")]
        DACR = 0,
        [Description("RemoteClientAllowed")]
        RemoteClientAllowed = 1,
        [Description("ControlEnabled")]
        ControlEnabled = 2,
        [Description("ThirdPartyClientAllowed")]
        ThirdPartyClientAllowed = 3,
        [Description("SOLRAVIKVersion")]
        SOLRAVIKVersion = 4,
        [Description("SuppTraffic")]
        SuppTraffic = 5,
        [Description("SerialNumber")]
        SerialNumber = 6,
        [Description("MobileConnectionsAllowed")]
        MobileConnectionsAllowed = 7,
        [Description("SMAActive")]
        SMAActive = 8,
        [Description("SMAEndDate")]
        SMAEndDate = 9,
        [Description("SOLRAVIKInvalid")]
        SOLRAVIKInvalid = 10,
    }
}
