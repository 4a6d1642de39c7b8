/*
 * Throws an exception whose message starts with "ASSERT - " when bCondition is false and
 * bThrowException is true. When bThrowException is false, a failed assertion does nothing at all.
 */
using System;

namespace BririDex.Shared.Core.Diagnostics
{
    public static class
    DebugUtils
    {
        public static void
        Assert(bool bCondition,
                string sMessage = null,
                    string sDetailMessage = null,
                        bool bThrowException = true)
        {
            // A null message or detail becomes "Unknown", so two nulls produce the text "ASSERT -
            // Unknown Unknown".
            sMessage = sMessage == null ? "Unknown" : sMessage;
            sDetailMessage = sDetailMessage == null ? "Unknown" : sDetailMessage;

            if (bCondition == false)
            {
                if (bThrowException == true)
                {
                    throw new Exception("ASSERT - " + sMessage + " " + sDetailMessage);
                }
            }
        }
    }
}
