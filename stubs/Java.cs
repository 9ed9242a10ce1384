// Stand-in for the Android Java bridge (UnityEngine.AndroidJavaObject) and for the Java classes
// that the ad and Play Games scripts create. No Android runtime, ad or sign-in service is reached:
// each class prints what it is asked and keeps what a later call reads.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly object instance;

		/// <summary>
		/// Builds a C# object of the type with that full name from this assembly, unlike Unity,
		/// which creates an instance of the Java class through JNI on Android.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			Type type = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (type == null) throw new TypeLoadException("Java class not found: " + className);
			instance = Activator.CreateInstance(type, args);
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)Invoke(methodName, args);
		}

		/// <summary>
		/// The method is found by name alone and called by reflection, unlike Unity, which picks
		/// the Java method from a signature built from the arguments.
		/// </summary>
		private object Invoke(string methodName, object[] args)
		{
			MethodInfo m = instance.GetType().GetMethod(methodName);
			if (m == null) throw new MissingMethodException(instance.GetType().FullName, methodName);
			return m.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}

namespace com.EvmeRex.GPGS
{
	public class PlayAdsIntersitial
	{
		private readonly string key;

		public PlayAdsIntersitial(string key, string[] testDevices)
		{
			this.key = key;
		}

		public bool isLoaded()
		{
			return true;
		}

		public void displayInterstitial()
		{
			Console.WriteLine("ad: interstitial " + key + " shown");
		}
	}

	public class PlayAdsBanner
	{
		private readonly string key;

		public PlayAdsBanner(string key, int position, bool isSmartBanner, int[] margins, string[] testDevices)
		{
			this.key = key;
			Console.WriteLine("ad: banner " + key + " shown at 0x" + position.ToString("x") + (isSmartBanner ? " smart" : "") + ", margins " + string.Join(",", margins));
		}

		public void HideBanner()
		{
			Console.WriteLine("ad: banner " + key + " hidden");
		}
	}

	public class MyServices
	{
		private readonly Dictionary<int, string> states = new Dictionary<int, string>();
		private bool signedIn;
		private bool downloaded;

		private static void Print(string what)
		{
			Console.WriteLine("play games: " + what);
		}

		public void EnableDebug() { Print("debug on"); }
		public void OnStart() { Print("start"); }
		public void OnStop() { Print("stop"); }
		public void SignIn() { signedIn = true; Print("signed in"); }
		public void SignOut() { signedIn = false; Print("signed out"); }
		public bool IsSignedIn() { return signedIn; }
		public void UnlockAchievement(string id) { Print("achievement " + id + " unlocked"); }
		public void IncrementAchievement(string id, long count) { Print("achievement " + id + " +" + count); }
		public void ShowAchievements() { Print("achievements shown"); }
		public void SubmitScore(string id, long score) { Print("score " + score + " sent to " + id); }
		public void ShowLeaderboard(string id) { Print("leaderboard " + id + " shown"); }
		public void ShowLeaderboards() { Print("leaderboards shown"); }
		public void SaveState(int key, string data) { states[key] = data; Print("saved " + key); }
		public void LoadState(int key, bool resolveFromServer) { downloaded = true; Print("loaded " + key); }
		public bool IsDownloaded() { return downloaded; }

		public string GetData(int key)
		{
			return states.TryGetValue(key, out string data) ? data : null;
		}
	}
}
