// Stand-in for the anti-cheat plug-in's obscured types (CodeStage.AntiCheat.ObscuredTypes); not its code. Values are kept and stored plainly.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        private int _value;
        public static implicit operator ObscuredInt(int v) => new ObscuredInt { _value = v };
        public static implicit operator int(ObscuredInt v) => v._value;
        public static ObscuredInt operator ++(ObscuredInt v) => v._value + 1;
        public override string ToString() => _value.ToString();
    }

    public struct ObscuredBool
    {
        private bool _value;
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool { _value = v };
        public override string ToString() => _value.ToString();
    }

    public static class ObscuredPrefs
    {
        /// <summary>
        /// Each call passes straight to PlayerPrefs with the key unchanged, whereas the plug-in
        /// encrypts keys and values before storing them.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteAll() => PlayerPrefs.DeleteAll();
    }
}
