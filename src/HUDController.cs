/*
 * Drives the in-game HUD and its overlay screens. It writes the health, ammo, remaining-enemy and
 * wave text, toggles a pause menu from the Menu input action, shows the death and win screens, and
 * passes slider values to audio mixer parameters. Pausing and winning stop time by setting
 * Time.timeScale to 0 and raise OnPause. Resuming and both scene-loading buttons set timeScale
 * back to 1. While the death or win screen is showing, pausing is blocked, and the input actions
 * are live only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.Audio;
using UnityEngine.AI;
using UnityEngine.EventSystems;


public class HUDController : MonoBehaviour
{
    [SerializeField]
    private GameObject activeScreen;
    [SerializeField]
    private GameObject deathScreen;
    [SerializeField]
    private GameObject winScreen;
    [SerializeField]
    private GameObject player;
    [SerializeField]
    private GameObject GunCam;

    //weapon info
    [SerializeField]
    private GameObject waveText;
    [SerializeField]
    private GameObject remainingText;
    [SerializeField]
    private GameObject healthText;
    [SerializeField]
    private GameObject ammoText;

    //wave alert time
    [SerializeField]
    float waveTextTime;

    [SerializeField]
    private GameObject pauseMenu;

    [SerializeField]
    private UnityEvent OnPause;
    [SerializeField]
    private UnityEvent OnResume;

    [SerializeField] AudioMixer mixer;


    /// <summary>
    /// Built in Awake, which runs before OnEnable enables it; the Menu callback is attached once
    /// there.
    /// </summary>
    private InputMaster controls;

    void Awake()
    {
        controls = new InputMaster();

        controls.StandardPlayer.Menu.performed += _ => PauseMenu();
    }

    public void TryAgain()
    {
        // Reset first because pausing or winning leaves timeScale at 0, and that value carries
        // into the newly loaded scene.
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    public void ReturnToMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void PauseMenu()
    {
        if(!deathScreen.activeSelf && !winScreen.activeSelf) //prevent trying to pause after dying or winning
        {
            print("pausing");
            if(pauseMenu.activeSelf)
            {
                OnResume.Invoke();
                Time.timeScale = 1;
                //re-lock mouse
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
            else
            {
                OnPause.Invoke();
                Time.timeScale = 0;
                //free mouse
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }

            // Reads the pause menu's state before the toggle below. If the menu was open
            // (resuming), the HUD is shown again; if it was closed, the HUD is hidden as the menu
            // opens.
            activeScreen.SetActive(pauseMenu.activeSelf);
            pauseMenu.SetActive(!pauseMenu.activeSelf);
        }
    }

    /// <summary>
    /// Unlike OnWin, this leaves timeScale and OnPause untouched, so the game keeps running behind
    /// the death screen.
    /// </summary>
    public void OnDeath()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        activeScreen.SetActive(false);
        deathScreen.SetActive(true);
        
    }

    public void OnWin()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        activeScreen.SetActive(false);
        winScreen.SetActive(true);
        OnPause.Invoke();
        Time.timeScale = 0;
        Debug.Log("Game won!");
        
    }

    public void OnHealthChange(float amount)
    {
        // Health is truncated for display, so 29.7 shows as 29.
        healthText.GetComponent<TextMeshProUGUI>().SetText(((int)amount).ToString());        
    }

    public void OnAmmoChange(int amount)
    {
        ammoText.GetComponent<TextMeshProUGUI>().SetText(amount.ToString());        
    }

    IEnumerator ShowWave()
    {
        //display wave message
        waveText.SetActive(true);
        //wait so they can read it
        yield return new WaitForSeconds(waveTextTime);
        //remove it
        waveText.SetActive(false);
    }

    /// <summary>
    /// Sets the text first, then starts the timed coroutine by its string name. Each call starts
    /// another coroutine that hides the text after waveTextTime seconds.
    /// </summary>
    public void ShowWave(int wave)
    {
        waveText.GetComponent<TextMeshProUGUI>().SetText("Wave " + wave);
        
        //start coroutine to show wave alert
        StartCoroutine("ShowWave");
    }

    public void SetRemaining(int amount)
    {
        //update amount of remaining enemies
        remainingText.GetComponent<TextMeshProUGUI>().SetText(amount.ToString());
        
    }

    public void OnMusicVolume(float amount)
    {
        print("setting music volume");
        // The value goes straight to the exposed mixer parameter, with no conversion and no
        // saving.
        mixer.SetFloat("musicVolume", amount);
    }

    public void OnFXVolume(float amount)
    {
        print("setting fx volume");
        mixer.SetFloat("fxVolume", amount);
    }

    void OnEnable()
    {
        controls.Enable();
    }
    void OnDisable()
    {
        controls.Disable();
    }
}
