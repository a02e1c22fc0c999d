using UnityEngine;

/// <summary>
/// Background music kept across scenes. Clips is indexed by (int)ClipType, and the object needs an
/// AudioSource.
/// </summary>
public class Music : MonoBehaviour
{
    public enum ClipType
    {
        None,
        Home,
        Game
    }

    public static Music I;

    public AudioClip[]  Clips;

    /// <summary>
    /// Only the first call creates the music object; every call, first or not, switches to the
    /// calling scene's clip.
    /// </summary>
    public static AudioSource Init(GameObject MusicSourcePrefab, ClipType type)
    {
        if (I == null)
        {
            I = Instantiate<GameObject>(MusicSourcePrefab).GetComponent<Music>();
            DontDestroyOnLoad(I.gameObject);
        }

        I.SetClipType(type);
        return I.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip of type in a loop. None stops the music, and a clip already playing keeps
    /// playing without starting over.
    /// </summary>
    public void SetClipType(ClipType type)
    {
        AudioSource audio   = GetComponent<AudioSource>();
        if (type == ClipType.None)
        {
            audio.Stop();
            return;
        }

        AudioClip clip      = Clips[(int)type];
        if (audio.clip == clip && audio.isPlaying)
            return;

        audio.clip          = clip;
        audio.loop          = true;
        audio.Play();
    }
}
