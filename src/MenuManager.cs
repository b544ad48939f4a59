/*
 * Runs the main menu: it restores saved mixer volumes, mirrors them on the sliders, plays menu
 * music, and handles scene buttons and panel switching. Volumes live in three exposed AudioMixer
 * parameters and are saved to PlayerPrefs under matching lower-case keys. Each slider callback
 * sets one parameter and then saves all three. On the first run, detected by the missing
 * mainVolume key, defaults are written before anything is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;

public class MenuManager : MonoBehaviour
{

    public GameObject[] canvasses;
    public GameObject[] sliders;

    public AudioMixer mainVolumeMixer;

    private AudioManager audioManager;

    private void Start()
    {
        bool isFirstTime = !PlayerPrefs.HasKey("mainVolume");

        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        Cursor.lockState = CursorLockMode.Confined;

        if (isFirstTime)
        {
            // The defaults are main -10 and music and weapons 0, in the mixer parameters' own
            // units.
            PlayerPrefs.SetFloat("mainVolume", -10);
            PlayerPrefs.SetFloat("musicVolume", 0);
            PlayerPrefs.SetFloat("weaponsVolume", 0);
        }

        // Loading, slider sync and the music start are each deferred 0.01 s after Start.
        Invoke("LoadPlayerPrefs", 0.01f);

        Invoke("UpdateVolumeSliders", 0.01f);

        Invoke("StartMusic", 0.01f);
    }

    private void SetPlayerPrefs()
    {
        float value;

        // Values are read back from the mixer, not the slider, so what is saved is what the mixer
        // holds.
        mainVolumeMixer.GetFloat("MainVolume", out value);
        PlayerPrefs.SetFloat("mainVolume", value);

        mainVolumeMixer.GetFloat("MusicVolume", out value);
        PlayerPrefs.SetFloat("musicVolume", value);

        mainVolumeMixer.GetFloat("WeaponsVolume", out value);
        PlayerPrefs.SetFloat("weaponsVolume", value);
    }

    private void LoadPlayerPrefs()
    {
        mainVolumeMixer.SetFloat("MainVolume", PlayerPrefs.GetFloat("mainVolume"));
        mainVolumeMixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("musicVolume"));
        mainVolumeMixer.SetFloat("WeaponsVolume", PlayerPrefs.GetFloat("weaponsVolume"));
    }

    private void StartMusic()
    {
        FindObjectOfType<AudioManager>().PlaySound("MenuMusic1");
    }

    public void PlayButton()
    {
        // Stops the menu track before loading the game scene, since its source lives on the
        // persistent AudioManager.
        FindObjectOfType<AudioManager>().StopSound("MenuMusic1");
        SceneManager.LoadScene("SampleScene");
    }


    public void QuitButton()
    {
        Application.Quit();
    }

    public void SwitchMenu(GameObject x)
    {
        // Activates only the passed canvas and hides every other one in canvasses. If the passed
        // object is not in the array, all of them are hidden and it stays as it was.
        foreach (GameObject newObject in canvasses)
        {
            if (newObject != x)
            {
                newObject.SetActive(false);
            }
            else
            {
                newObject.SetActive(true);
            }
        }
    }

    public void UpdateMainVolume(float x)
    {
        mainVolumeMixer.SetFloat("MainVolume", x);
        SetPlayerPrefs();
    }

    public void UpdateMusicVolume(float x)
    {
        mainVolumeMixer.SetFloat("MusicVolume", x);
        SetPlayerPrefs();
    }

    public void UpdateWeaponsVolume(float x)
    {
        mainVolumeMixer.SetFloat("WeaponsVolume", x);
        SetPlayerPrefs();
    }

    private void UpdateVolumeSliders()
    {
        float value;

        mainVolumeMixer.GetFloat("MainVolume", out value);
        // Slider order is fixed: 0 is main, 1 is music, 2 is weapons.
        sliders[0].GetComponent<Slider>().value = value;


        mainVolumeMixer.GetFloat("MusicVolume", out value);
        sliders[1].GetComponent<Slider>().value = value;


        mainVolumeMixer.GetFloat("WeaponsVolume", out value);
        sliders[2].GetComponent<Slider>().value = value;
    }

    public void LoadCredits()
    {
        FindObjectOfType<AudioManager>().StopSound("MenuMusic1");
        SceneManager.LoadScene("Credits");
    }
}
