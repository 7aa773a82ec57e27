/*
 * Runs the ending screen. It reads the death count and play time that LevelManager saved to
 * PlayerPrefs, redraws them every frame, and keeps UI input off until the stats animation has had
 * eight seconds. Choosing to go back to the main menu blocks further navigation, plays a sound,
 * starts the wipe animation and the music fade, and loads the menu scene three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class EndingUIController : MonoBehaviour
{
    public static EndingUIController ins;

    public EventSystem eventSystem;

    public Button backToMainMenu;

    public GameObject endingPanel, transitionPanel;

    public Animator sceneTransitionAnim, endStatsAnim;

    public Text deathsDisplay, timeDisplay;

    public string mainMenu;

    private int deathTotal;
    private float timePlayed;
    private System.TimeSpan convertedTime;

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        StartCoroutine(DisplayEndScreenStats());
        AudioManager.ins.PlayBGM();
        // UI input stays off so the button cannot be used until DisplayEndScreenStats turns the
        // EventSystem back on.
        eventSystem.gameObject.SetActive(false);
        deathTotal = PlayerPrefs.GetInt("player_deaths");
        timePlayed = PlayerPrefs.GetFloat("time_completed");
        // The seconds become a TimeSpan for hh:mm:ss display. The hh part is only the hours
        // component, so it wraps at a full day. Example: 90061 seconds (1 day, 1 h, 1 min, 1 s)
        // shows as 01:01:01.
        convertedTime = System.TimeSpan.FromSeconds(timePlayed);
    }

    private void Update()
    {
        deathsDisplay.text = "DEATHS: " + deathTotal;
        timeDisplay.text = "TIME PLAYED: " + convertedTime.ToString("hh':'mm':'ss");
    }

    public void BackToMainMenu()
    {
        // Turns off move, submit and cancel events, so the menu takes no further input during the
        // three-second wait.
        eventSystem.sendNavigationEvents = false;
        AudioManager.ins.PlaySFXOnce(8);
        StartSceneWipeTransition();
        StartCoroutine(AudioManager.ins.FadeOutBGM(1.5f, 0f));
        StartCoroutine(LoadMainMenu());
    }

    public void TurnOnEventSystem()
    {
        eventSystem.gameObject.SetActive(true);
    }

    public void StartSceneWipeTransition()
    {
        sceneTransitionAnim.SetTrigger("transitionStart");
    }

    public void EndSceneWipeTransition()
    {
        sceneTransitionAnim.SetTrigger("transitionEnd");
    }

    IEnumerator DisplayEndScreenStats()
    {
        endStatsAnim.SetTrigger("queueStats");

        yield return new WaitForSeconds(8f);

        TurnOnEventSystem();
    }

    IEnumerator LoadMainMenu()
    {
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(mainMenu);
    }
}
