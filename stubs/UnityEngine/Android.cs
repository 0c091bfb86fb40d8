// Stand-in for Unity's Android JNI bridge (UnityEngine AndroidJavaClass/AndroidJavaObject): the host answers java.util.Locale
// from its own culture; other Java calls are logged and answer default values.
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		protected static T Answer<T>(string className, string method)
		{
			object result = (className, method) switch
			{
				("java.util.Locale", "getDefault") => new AndroidJavaObject("java.util.Locale"),
				("java.util.Locale", "getLanguage") => CultureInfo.CurrentCulture.TwoLetterISOLanguageName,
				_ => null,
			};
			if (result == null) Debug.LogWarning("Java call " + className + "." + method + " is not available on this host");
			return result is T t ? t : default;
		}
		public T Call<T>(string methodName, params object[] args) => Answer<T>(className, methodName);
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(className, methodName);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
