/*
 * Returns Unity's SystemInfo device identifier as the SDK's unique ID.
 */
using UnityEngine;

namespace ALLATRO.SDK
{
    public static class SDKUtil
    {
        public static string GetUniqueID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
