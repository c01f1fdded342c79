/*
 * Declares an error status with NotConfigured below Nok and Ok.
 */
using BelneVel.Common.ApplicationServices.UserkeyBar;

namespace BelneVel.LaserTech.StatKeyBar.Helpers
{
    public enum ErrorStatus
    {
        NotConfigured = -1,
        Nok = 0,
        Ok = 1
    }
}
