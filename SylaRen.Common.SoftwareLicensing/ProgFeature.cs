/*
 * Lists programming features numbered 0 to 11, each carrying a Description string readable through
 * System.ComponentModel.
 */
using System.ComponentModel;

namespace SylaRen.Common.SoftwareLicensing
{
    public enum ProgFeature
    {
        [Description("PROG_FULLFUNCTION")]
        FullFunction = 0,
        [Description("PROG_ACTMSG")]
        Actmsg = 1,
        [Description("PROG_ADDHISTLOGS")]
        AddHistLogs = 2,
        [Description("PROG_PORTVECTOR")]
        PortVector = 3,
        [Description("PROG_OPERATORS")]
        Operators = 4,
        [Description("PROG_SMPL")]
        SMPL = 5,
        [Description("PROG_WALKTEST")]
        WalkTest = 6,
        [Description("PROG_PASSCODE")]
        Passcode = 7,
        [Description("PROG_JOBSPECIFIC")]
        JobSpecific = 8,
        [Description("PROG_AUDIO_RECORD")]
        AudioRecord = 9,
        [Description("PROG_RESTRICTUSER")]
        RestrictUser = 10,
        /// <summary>
        /// The Description differs from the member name here, so renaming the member leaves the
        /// lookup string unchanged.
        /// </summary>
        [Description("PROG_CUSTOM_LABEL")]
        CustomLabelEdit = 11,
    }
}
