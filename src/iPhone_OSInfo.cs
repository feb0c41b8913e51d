/*
 * Gives the rest of the game device and OS facts, all held in static state. DeviceVersion resolves
 * the device model lazily and falls back to ipad_4 while the public deviceVersion field is still
 * undefined. The weak-device and orientation checks both read that model. A persistent identifier
 * is generated once, stored under the PlayerPrefs key "ID", and reused by GetGUID and
 * GetAdvertisingIdentifier. The OS version values are only returned as stored.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public enum EDeviceVersion
{
    undefined,
    iphone_4S,
    iphone_5,
    iphone_5C,
    iphone_5S,
    iphone_6,
    iphone_6_Plus,
    iphone_6S,
    iphone_6S_Plus,
    ipod_Touch5,
    ipod_old,
    iphone_old,
    ipad_old,
    ipad_3,
    ipad_4
}

/// <summary>
/// EN starts at 1 so that the default value 0 is undefined; FR is 2, DE 3, and so on.
/// </summary>
public enum Locale {
	EN=1,
	FR,
	DE,
	IT,
	JA,
	KORE,
	NL,
	PT,
	RU,
	ES,
	SV,
	undefined=0
	}

public class OSInfo
{
    /// <summary>
    /// Models listed here make IsCurrentDeviceWeak true; ipad_4, iphone_5S and the iPhone 6 and 6S
    /// models are not in it.
    /// </summary>
    private static List<EDeviceVersion> weakDevices = new List<EDeviceVersion>() {
        EDeviceVersion.ipod_Touch5,
        EDeviceVersion.iphone_4S,
        EDeviceVersion.iphone_5,
        EDeviceVersion.iphone_5C,
        EDeviceVersion.ipod_old,
        EDeviceVersion.iphone_old,
        EDeviceVersion.ipad_old,
        EDeviceVersion.ipad_3
    };

    public static bool IsCurrentDeviceWeak { get { return weakDevices.Contains(DeviceVersion); } }

    /// <summary>
    /// The empty string and -1 defaults mark values not yet set; the getters below return them as
    /// stored.
    /// </summary>
    protected static string osVersion = string.Empty;
    protected static int minorOsVersion = -1;
    protected static int majorOsVersion = -1;
    public static EDeviceVersion deviceVersion = EDeviceVersion.undefined;
    protected static string guid = null;
    protected static string bundleId = null;

    /// <summary>
    /// Reads or creates the stored ID on every access, unlike GetGUID, which caches it.
    /// </summary>
    public static string GetAdvertisingIdentifier { get { return GetUniqueID(); } }

    /// <summary>
    /// Stores the fallback in deviceVersion, so later reads return ipad_4 unless code assigns the
    /// public field first.
    /// </summary>
    private static EDeviceVersion DeviceVersion
    {
        get {
            if (deviceVersion != EDeviceVersion.undefined) {
                return deviceVersion;
            }
            deviceVersion = EDeviceVersion.ipad_4;
            return deviceVersion;
        }
    }

    public static bool IsNormalOrientation 
    {
        get {
            var device = DeviceVersion;
            // False only for iPhone 5S and the iPhone 6 and 6S models; the ipad_4 fallback gives
            // true.
            return (
                device != EDeviceVersion.iphone_6S &&
                device != EDeviceVersion.iphone_6_Plus && 
                device != EDeviceVersion.iphone_6S_Plus &&
                device != EDeviceVersion.iphone_6 &&
                device != EDeviceVersion.iphone_5S);
        }
    }

    public static string OsVersion {
        get 
        {
            return osVersion;
        }
    }

    public static int MajorOsVersion {
        get {
            return majorOsVersion;
        }
    }

    public static int MinorOsVersion {
        get {
            return minorOsVersion;
        }
    }

    /// <summary>
    /// Keeps the first GetUniqueID result for the rest of the process, so PlayerPrefs is read only
    /// once.
    /// </summary>
    public static string GetGUID() {
        if (guid == null) {
			guid = GetUniqueID();
        }
		
        return guid;
    }

    public static string GetUniqueID() {
        string keyName = "ID";
        string uniqueID = string.Empty;

        if (PlayerPrefs.HasKey(keyName))
        {
            uniqueID = PlayerPrefs.GetString(keyName);
        }
        else
        {
            // Builds language-device-hex seconds since epochStart-hex microseconds since
            // startup-hex random; for example, Time.time 1.5 becomes 1500000, written 16E360.
            System.Random rand_generator = new System.Random();
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
            uniqueID = Application.systemLanguage + "-" + DeviceVersion + '-' +
            String.Format("{0:X}", Convert.ToInt32(timestamp)) + '-' +
            String.Format("{0:X}", Convert.ToInt64(Time.time * 1000000)) + '-' +
            String.Format("{0:X}", rand_generator.Next(1000000000));
            Debug.Log("Generated Unique ID: " + uniqueID);

            // Save writes the key to disk now, so the same ID is read back on later launches.
            PlayerPrefs.SetString(keyName, uniqueID);
            PlayerPrefs.Save();
        }
        return uniqueID;
    }

    /// <summary>
    /// Replaces null with an empty string, so callers never receive null.
    /// </summary>
    public static string GetBundleID() {
        if (bundleId == null) {
            bundleId = string.Empty;
        }
        return bundleId;
    }

}
