/*
 * Plays interface sounds from a list of clips through one persistent instance. Awake keeps the
 * first instance across scene loads and destroys the GameObject of any later one. The static Play
 * finds the instance if needed and plays the numbered clip, with its volume scaled by float slot 0
 * of MUI_data.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MUI_Sound : MonoBehaviour
{
    [Serializable]
    public class SoundParameters
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
    }

    public SoundParameters[] soundParam;

    private static MUI_Sound instance;
    private int clipToPlay = -1;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        instance = this;
    }

    static void FindInstance()
    {
        if (instance) return;
        MUI_Sound[] objs = FindObjectsOfType(typeof(MUI_Sound)) as MUI_Sound[];
        if (objs.Length > 0)
            instance = objs[0];

        return;
    }

    public static void Play(int num)
    {

		if( !MUI_data.Get( 0 ) ) // sound is off
			return;

		FindInstance ();
        if (!instance)
        {
            return;
        }
        instance.clipToPlay = num;
        instance.Play();
    }

    private void Play()
    {
        // Clip numbers outside the list are ignored.
        if (clipToPlay < 0 || clipToPlay >= soundParam.Length) return;

        audio.clip = soundParam[clipToPlay].clip;
        audio.volume = soundParam[clipToPlay].volume * MUI_data.GetFloat(0);
        audio.pitch = soundParam[clipToPlay].pitch;

        audio.Play();
    }
}
