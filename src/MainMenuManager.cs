/*
 * Handles the main menu. Start copies saved volumes from PlayerPrefs into the mixer, using -20
 * when a key is unset; ArenaMode loads scene index 1, and Exit quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Audio;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField] AudioMixer mixer;
    void Start()
    {
        mixer.SetFloat("musicVolume", PlayerPrefs.GetFloat("musicVolume", -20));
        mixer.SetFloat("fxVolume", PlayerPrefs.GetFloat("FXVolume", -20));
    }

    public void ArenaMode()
    {
        //start game in level 1
        SceneManager.LoadScene(1);
    }

    public void Exit()
    {
        //quit game
        Application.Quit();
    }
}
