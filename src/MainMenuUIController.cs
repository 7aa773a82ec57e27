/*
 * Runs the main menu. On load it hides the start prompt, keeps the event system off and resets
 * saved death and time stats. After 1.5 seconds it shows the prompt and sets the menu input to
 * Start. A select press then calls MenuSlideDown, and navigation begins once TurnOnEventSystem is
 * called. The panel buttons open and close the sub-panels and move the selection to the matching
 * button. StartGame blocks navigation, silences the menu input, plays the wipe and loads
 * startLevel three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class MainMenuUIController : MonoBehaviour
{
    public static MainMenuUIController ins;

    public EventSystem eventSystem;
    public Button pressToStart;
    public Button startButton;
    public Button controlsButton;
    public Button aboutButton;
    public Button exitButton;
    public Button aboutBack;
    public Button controlsBack;
    public GameObject controlsPanel;
    public GameObject aboutPanel;
    public GameObject mainPanel;
    public GameObject transitionPanel;
    public Animator sceneTransitionAnim;
    public Animator pressToStartAnim;

    public string startLevel;

    private void Awake()
    { 
        ins = this;
    }

    void Start()
    {
        // The coroutine's first step is a wait, so hiding the prompt on the next line still
        // happens before the coroutine shows it again.
        StartCoroutine(GameBootWaitTime());
        pressToStart.gameObject.SetActive(false);
        AudioManager.ins.PlayBGM();
        // With the event system off, nothing can be navigated yet, and the label swappers skip
        // their updates until TurnOnEventSystem runs.
        eventSystem.gameObject.SetActive(false);
        mainPanel.SetActive(true);
        aboutPanel.SetActive(false);
        controlsPanel.SetActive(false);
        // Both stats go back to zero each time the main menu scene starts.
        PlayerPrefs.SetInt("player_deaths", 0);
        PlayerPrefs.SetFloat("time_completed", 0);
    }

    //Buttons
    public void StartGame()
    {
        // Stops navigation so the selection cannot move while the transition plays.
        eventSystem.sendNavigationEvents = false;
        mainPanel.SetActive(false);
        AudioManager.ins.StopAllAudio();
        AudioManager.ins.PlaySFXOnce(5);

        // Sleep keeps a later select press from triggering MenuSlideDown during the transition.
        MainMenuInput.ins.inputState = MainMenuInput.InputState.Sleep;
        sceneTransitionAnim.SetTrigger("transitionStart");
        StartCoroutine(LoadMainLevel());
    }

    public void QuitGame()
    { 
        Application.Quit();
    }

    //Scripted events
    public void TurnOnEventSystem()
    {
        eventSystem.gameObject.SetActive(true);
    }

    public void MenuSlideDown()
    {
        pressToStart.gameObject.SetActive(false);
        pressToStartAnim.SetTrigger("pressToStart");
        MainMenuInput.ins.inputState = MainMenuInput.InputState.Sleep;
    }

    public void OpenAbout()
    {
        AudioManager.ins.PlaySFXOnce(7);
        aboutPanel.SetActive(true);
        // Clearing first makes the next call a real change of selection, because setting the
        // object that is already selected does nothing.
        eventSystem.SetSelectedGameObject(null);
        eventSystem.SetSelectedGameObject(aboutBack.gameObject);
    }
       
    public void CloseAbout()
    {
        AudioManager.ins.PlaySFXOnce(8);
        aboutPanel.SetActive(false);
        eventSystem.SetSelectedGameObject(null);
        eventSystem.SetSelectedGameObject(aboutButton.gameObject);
    }
    
        
    public void OpenControls()
    {
        AudioManager.ins.PlaySFXOnce(7);
        controlsPanel.SetActive(true);
        eventSystem.SetSelectedGameObject(null);
        eventSystem.SetSelectedGameObject(controlsBack.gameObject);
    }
    
    public void CloseControls()
    {
        AudioManager.ins.PlaySFXOnce(8);
        controlsPanel.SetActive(false);
        eventSystem.SetSelectedGameObject(null);
        eventSystem.SetSelectedGameObject(controlsButton.gameObject);
    }
    
    public void StartSceneWipeTransition()
    {
        sceneTransitionAnim.SetTrigger("transitionStart");
    }
    
    public void EndSceneWipeTransition()
    {
        sceneTransitionAnim.SetTrigger("transitionEnd");
    }

    IEnumerator GameBootWaitTime()
    {
        yield return new WaitForSeconds(1.5f) ;
        pressToStart.gameObject.SetActive(true);
        MainMenuInput.ins.inputState = MainMenuInput.InputState.Start;
    }


    IEnumerator LoadMainLevel()
    {
        // The delay gives the wipe animation time to play before the scene is replaced.
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(startLevel);
    }
}
