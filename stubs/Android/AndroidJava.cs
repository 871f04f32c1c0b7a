// Stand-in for Unity's Android bridge (AndroidJNI, AndroidJavaObject, AndroidJavaClass): there is
// no Java here; every object, call and field read is handed to the phone stand-in (Phone.cs),
// which answers by class and method name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class AndroidJNI {
		public static int AttachCurrentThread() { return 0; }
	}

	public class AndroidJavaObject : IDisposable {
		public readonly string className;
		/// <summary>The Java object's fields, as Get reads them.</summary>
		public readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			Phone.Created(this, args);
		}
		internal AndroidJavaObject(string className, bool quiet) { this.className = className; }

		public void Call(string methodName, params object[] args) { Phone.Call(this, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Phone.To<T>(Phone.Call(this, methodName, args)); }
		public T Get<T>(string fieldName) {
			object v;
			return Phone.To<T>(fields.TryGetValue(fieldName, out v) ? v : null);
		}
		public T GetStatic<T>(string fieldName) { return Phone.To<T>(Phone.GetStatic(className, fieldName)); }
		public void Dispose() { }
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
