/*
 * Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject) and, through it, the
 * Android side of the app. There is no Java: every call is logged for the host and tests to read,
 * and Call<T>/CallStatic<T>/GetStatic<T> answer default (an object of the same class for
 * AndroidJavaObject) unless the host set the phone's answer with SetAnswer. It never signs in and
 * never reports a purchase; the host delivers the Android side's messages through Adapter's public
 * receive methods, as UnitySendMessage does.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AndroidCall
	{
		public AndroidCall(string className, string method, object[] args)
		{
			ClassName = className;
			Method = method;
			Args = args ?? new object[0];
		}

		public string ClassName { get; private set; }
		public string Method { get; private set; }
		public object[] Args { get; private set; }

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (object a in Args)
			{
				byte[] b = a as byte[];
				parts.Add(b != null ? "[" + string.Join(",", b) + "]" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture));
			}
			return ClassName + "." + Method + "(" + string.Join(", ", parts) + ")";
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every call the game made to the Android side, in order.</summary>
		public static List<AndroidCall> Log { get; } = new List<AndroidCall>();
		private static readonly Dictionary<string, object> _answers = new Dictionary<string, object>();

		/// <summary>Host: what the phone answers when the game calls that method of that class.</summary>
		public static void SetAnswer(string className, string method, object value) { _answers[className + "#" + method] = value; }

		internal static void reset()
		{
			Log.Clear();
			_answers.Clear();
		}

		protected readonly string _className;

		public AndroidJavaObject(string className, params object[] args) { _className = className; }

		private T answer<T>(string method, object[] args)
		{
			Log.Add(new AndroidCall(_className, method, args));
			object value;
			if (_answers.TryGetValue(_className + "#" + method, out value)) return (T)value;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(_className);
			return default(T);
		}

		public void Call(string methodName, params object[] args) { answer<object>(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return answer<T>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return answer<T>(methodName, args); }
		public T GetStatic<T>(string fieldName) { return answer<T>(fieldName, null); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
