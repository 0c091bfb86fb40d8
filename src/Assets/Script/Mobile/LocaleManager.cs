/*
 * Returns the device's default language code by calling
 * java.util.Locale.getDefault().getLanguage() through Unity's Android Java bridge.
 */
using UnityEngine;

public class LocaleManager {
    
    
    public static string DeviceLocale() {
        AndroidJavaClass jc = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getDefault");
        var language =  jo.Call<string>("getLanguage");
        return language;
    }
    
    
}
