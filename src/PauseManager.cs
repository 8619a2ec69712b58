/*
 * Base pause-settings component that wires the music and effects sliders to their value-change
 * handlers in Start.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class PauseManager : MonoBehaviour
{
	
	public Slider sliderMusic;
	public Slider sliderFx;

    void Start()
    {
		sliderMusic.onValueChanged.AddListener(delegate { OnValueChangedMusic(); });
		sliderFx.onValueChanged.AddListener (delegate { OnValueChangedFX ();});
    }

	void OnValueChangedMusic()
	{

	}

	void OnValueChangedFX()
	{

	}


	
}
