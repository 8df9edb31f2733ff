/*
 * Drives the main menu: it swaps between the main and options panels, starts or quits the game,
 * and sets music and effects mixer volumes that can be saved to and reloaded from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu_Manager : MonoBehaviour
{
    public GameObject Option;
    public GameObject Principale;
    public GameObject ReturnButton;

    public AudioMixer audioMixer;
    public Slider musicSlider;
    public Slider SFXSlider;


    public void Return()
    {
        Option.SetActive(false);
        ReturnButton.SetActive(false);
        Principale.SetActive(true);
    }
    public void Options()
    {
        Principale.SetActive(false);
        Option.SetActive(true);
        ReturnButton.SetActive(true);

    }
    public void StartGame()
    {
        SceneManager.LoadScene(1); 
    }
    public void Quit()
    {
        Application.Quit();
    }
    public void OptionsMusic(float volume)
    {
        // The slider value goes straight to the exposed mixer parameter with no conversion, so the
        // slider range must match what the mixer accepts.
        audioMixer.SetFloat("MusicVolume", volume);
    }
    public void OptionsSFX(float volume)
    {
        audioMixer.SetFloat("SFXVolume", volume);
    }
    public void SaveVolume()
    {
        float volume;
        audioMixer.GetFloat("MusicVolume", out volume);
        PlayerPrefs.SetFloat("MusicVolume",volume);
        float volume2;
        audioMixer.GetFloat("SFXVolume", out volume2);
        PlayerPrefs.SetFloat("SFXVolume", volume2);
    }
    public void LoadVolume()
    {
        // With nothing saved yet, GetFloat returns 0, so both sliders start at 0.
        musicSlider.value = PlayerPrefs.GetFloat("MusicVolume");
        SFXSlider.value = PlayerPrefs.GetFloat("SFXVolume");
    }

}
