/*
 * Wraps a single Java services object in static calls for sign-in, achievements, leaderboards and
 * cloud saves. Init must run first: it creates the object once and enables its debug mode. Only
 * IsSignedIn and IsDownloaded check for a missing object and return false; the other methods call
 * it directly.
 */
using UnityEngine;

public class MyGPGS : MonoBehaviour 
{
    static AndroidJavaObject jo;
	static int initialized = 0;

	public static void Init()
	{
		// initialized never goes back to 0, so the Java object is built only once per run.
		if (initialized > 0) return;
		initialized = 1;

		jo = new AndroidJavaObject("com.EvmeRex.GPGS.MyServices");
		jo.Call("EnableDebug");

	}

    /// <summary>
    /// Pausing calls OnStop on the Java side and resuming calls OnStart.
    /// </summary>
    public static void OnApplicationPause(bool on)
    {
        if (on)
            jo.Call("OnStop");
        else
            jo.Call("OnStart");
    }

	public static void SignIn()
	{
		jo.Call ("SignIn");
	}

    public static void SignOut()
    {
        jo.Call("SignOut");
    }

    public static bool IsSignedIn()
    {
        if (jo == null)
        {
            return false;
        }
        return jo.Call<bool>("IsSignedIn");
    }

	public static void UnlockAchievement(string id)
	{
        jo.Call("UnlockAchievement", id);
	}

    public static void IncrementAchievement(string id, long count)
    {
        jo.Call("IncrementAchievement", id, count);
    }

    public static void ShowAchievements()
    {
        jo.Call("ShowAchievements");
    }

    public static void SubmitScore(string id, long count)
    {
        jo.Call("SubmitScore", id, count);
    }

    public static void ShowLeaderboard(string id)
    {
        jo.Call("ShowLeaderboard", id);
    }

    public static void ShowLeaderboards()
    {
        jo.Call("ShowLeaderboards");
    }

    public static void SaveToCloud(int key, string data)
    {
        jo.Call("SaveState", key, data);
    }

    public static void LoadFromCloud(int key, bool resolveFromServer)
    {
        jo.Call("LoadState", key, resolveFromServer);
    }

    public static string GetData(int key)
    {
        return jo.Call<string>("GetData", key);
    }

    public static bool IsDownloaded()
    {
        if (jo == null)
        {
            return false;
        }
        return jo.Call<bool>("IsDownloaded");
    }
}
