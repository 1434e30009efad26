using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace Colposcopy
{
    /// <summary>
    /// Machine identifiers a license is bound to. UUID and BoardSn come from WMI and throw where
    /// WMI is missing; the callers report it.
    /// </summary>
    public static class ComputerID
    {
        public static string UUID()
        {
            return wmi("Win32_ComputerSystemProduct", "UUID");
        }

        public static string BoardSn()
        {
            return wmi("Win32_BaseBoard", "SerialNumber");
        }

        /// <summary>
        /// 64 hex characters: SHA-256 of the machine name and the network adapters' addresses.
        /// </summary>
        public static string GetHardwareFingerprint()
        {
            string ids = Environment.MachineName + ";" + string.Join(";", NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString()).OrderBy(a => a));
            using (SHA256 sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(ids)).Select(b => b.ToString("X2")));
        }

        private static string wmi(string wmiClass, string property)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                foreach (ManagementObject o in searcher.Get())
                    return o[property].ToString().Trim();
            return "";
        }
    }
}
