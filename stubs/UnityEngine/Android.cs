// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject). No Java runs here: the
// player's current activity is the device stand-in (stubs/Android), called by Java method name.
namespace UnityEngine
{
    /// <summary>
    /// Only UnityPlayer.currentActivity is served here; any other static field logs a warning and
    /// gives default(T), where Unity reads the real Java field.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly System.Func<string, object[], object> target;

        internal AndroidJavaObject(System.Func<string, object[], object> target) { this.target = target; }

        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { target(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = target(methodName, args);
            return result is T ? (T)result : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            object value = null;
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                value = new AndroidJavaObject(AndroidDevice.Activity.Call);
            else
                Debug.LogWarning("No Java static field " + className + "." + fieldName);
            return value is T ? (T)value : default(T);
        }
    }
}
