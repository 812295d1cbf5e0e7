/*
 * Holds the setting lock state: whether locking is allowed, whether it is on, and a last-update
 * time that starts at DateTime.MinValue; a null copy source keeps these defaults.
 */
using System;

namespace EvriLio.Settings
{
    [Serializable]
    public class SecSettingLock
    {
        public bool Lockable { get; set; }
        public bool Locked { get; set; }
        public DateTime LastUpdate { get; set; } = DateTime.MinValue;

        public SecSettingLock() { }

        public SecSettingLock(SecSettingLock src)
        {
            if (src != null)
            {
                Lockable = src.Lockable;
                Locked = src.Locked;
                LastUpdate = src.LastUpdate;
            }
        }
    }
}
