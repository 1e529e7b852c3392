/*
 * SMA states with explicit values; InvalidSMA is 0, so it is also default(SMAState).
 */
namespace SylaRen.Common.SoftwareLicensing
{
    public enum SMAState
    {
        InvalidSMA = 0,
        InactiveSMA = 1,
        ActiveSMA = 2,
        ExpiredSMA = 3,
    }
}
