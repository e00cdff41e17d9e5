/*
 * Menu audio singleton whose Instance is set in Start, so it is null until then. Start also
 * applies the saved sound1 volume, defaulting to 1, to the global listener. PlayClickSnd plays the
 * click source, and playBgSound starts the background source after half a second.
 */
using UnityEngine;
using System.Collections;

public class MenuSndController : MonoBehaviour
{
	public AudioSource clickSource;
	public AudioSource bgSource;

    private static MenuSndController _instance;
    public static MenuSndController Instance
    {
        get
        {
            return _instance;
        }
    }

	void Start(){
		_instance = this;
        SoundInit();
    }

    // Update is called once per frame
    void Update()
    {
    }
	void SoundInit()
	{
        float vol = PlayerPrefs.GetFloat("sound1", 1f);
        AudioListener.volume = vol;
	}

	IEnumerator playBgSound(){
		yield return new WaitForSeconds (0.5f);
		bgSource.Play ();
	}

    public void PlayClickSnd() {
        clickSource.Play();
    }
}
