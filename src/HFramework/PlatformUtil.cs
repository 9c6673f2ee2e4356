using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace HFramework
{
    // What the game asks of the device it runs on: its kind, and an ID made once per install (the guest account).
    public static class PlatformUtil
    {
        private const string SaveKey_DeviceID = "s_DeviceID";   // the key VGameSetting.DeleteAll_SaveData keeps

        // 1 Android, 2 iOS, 0 anything else.
        public static int MobileType
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android: return 1;
                    case RuntimePlatform.IPhonePlayer: return 2;
                }
                return 0;
            }
        }

        public static string PlatformType
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android: return "Android";
                    case RuntimePlatform.IPhonePlayer: return "IOS";
                }
                return "PC";
            }
        }

        public static string DeviceUniqueId
        {
            get
            {
                string deviceID = PlayerPrefs.GetString(SaveKey_DeviceID, string.Empty);
                if (string.IsNullOrEmpty(deviceID))
                    deviceID = SetCreateDeviceID();
                return deviceID;
            }
        }

        // A new device ID (a new guest account from now on).
        public static string SetCreateDeviceID()
        {
            string deviceID = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(SaveKey_DeviceID, deviceID);
            PlayerPrefs.Save();
            return deviceID;
        }

        // The MD5 (hex) the server checks the account with; off Android there is no package signature to add.
        public static string ReturnMD5CrossAndroidSign(string _accountID)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_accountID ?? string.Empty));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
