/*
 * Stores eight on/off flags and eight values in the range 0 to 1 in static arrays, and saves them
 * to PlayerPrefs as one string. Until Init or Load runs, the flags read false and the values 0.
 * Indices out of range read as on and 1, and writes to them are ignored. Load fills only as many
 * entries as the stored string holds, so running Init first gives defaults for the rest.
 */
using UnityEngine;

public class MUI_data : MonoBehaviour
{

    private static bool[] statesB = new bool[countB];
    private static float[] statesF = new float[countF];

    private const int countB = 8;
    private const int countF = 8;
    private const int verNum = 1;

    public static bool Get(int i)
    {
        if (i < 0 || i >= countB) return true; // default turned on

        return statesB[i];
    }

    public static void Switch(int i)
    {
        if (i < 0 || i >= countB) return;

        statesB[i] = !statesB[i];
    }


    public static float GetFloat(int i)
    {
        if (i < 0 || i >= countF) return 1; // default scale

        return statesF[i];
    }

    public static void SetFloat(int i, float v)
    {
        if (i < 0 || i >= countF) return;

        v = Mathf.Clamp(v, 0, 1);

        statesF[i] = v;
    }


    public static void Save()
    {
        string s = string.Empty;

        // The string holds one digit per flag, a '|', then the values separated by 'x', for
        // example 10000000|1x0.5x1x1x1x1x1x1.
        for (int i = 0; i < countB; i++)
        {
            if (statesB[i])
                s += '1';
            else
                s += '0';
        }

        s += '|';

        for (int i = 0; i < countF; i++)
        {
            s += statesF[i].ToString();
            if (i < countF - 1)
            {
                s += 'x';
            }
        }

        PlayerPrefs.SetString("MUI_data" + verNum, s);
        PlayerPrefs.Save();

        if (Debug.isDebugBuild) Debug.Log("Save: " + s);
    }


    public static bool CanLoad()
    {
        return PlayerPrefs.HasKey("MUI_data" + verNum);
    }

    public static void Init()
    {
        for (int i = 0; i < countB; i++)
        {
            statesB[i] = true;
        }

        for (int i = 0; i < countF; i++)
        {
            statesF[i] = 1;
        }
    }

    public static void Load()
    {
        // The stored string needs the '|' separator that Save writes; CanLoad reports whether a
        // stored string exists.
        string s = PlayerPrefs.GetString("MUI_data" + verNum);

        // bool
        string[] ss = s.Split('|');
        s = ss[0];
        int c = Mathf.Min(countB, s.Length);
        for (int i = 0; i < c; i++)
        {
            statesB[i] = s[i] == '1';
        }

        // float
        s = ss[1];
        ss = s.Split('x');
        c = Mathf.Min(countF, ss.Length);
        for (int i = 0; i < c; i++)
        {
            statesF[i] = float.Parse(ss[i]);
        }

    }

}
