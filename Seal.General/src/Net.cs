/*
 * Converts an IPAddress to a UInt32 whose most significant byte is the address's first octet.
 */
using System;
using System.Linq;
using System.Net;

namespace Seal.General
{
    public class Net
    {
        public static UInt32 IPAddresToUInt32(IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress", "Invalid parameter at IPAddressToUInt32!");
            }

            byte[] ipBytes = ipAddress.GetAddressBytes().Reverse().ToList().ToArray();
            byte[] getInt32 = new byte[4 * 2];

            Array.Copy(ipBytes, getInt32, ipBytes.Length);

            return BitConverter.ToUInt32(getInt32.ToArray(), 0);
        }


    }
}
