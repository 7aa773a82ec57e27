/*
 * Runs the in-game pause menu. Pausing shows the panel, stops scaled time, sets the player input
 * to Paused, pauses audio and selects Resume. Unpausing hides both panels, restores time and
 * audio, and returns the input to Playing only after a short delay. The exit flow opens a confirm
 * panel that defaults to No. Confirming plays the wipe, blocks navigation and hands the scene load
 * to LevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIController : MonoBehaviour
{
    public static UIController ins;
    public EventSystem eventSystem;
    public Button resumeButton;
    public Button exitMainMenuButton;
    public Button exitYes;
    public Button exitNo;
    public GameObject pausePanel;
    public GameObject exitConfirmPanel;
    public GameObject transitionPanel;
    public Animator sceneTransitionAnim;
    public string mainMenu;

    private void Awake()
    { 
        ins = this;
    }

    void Start()
    {
       pausePanel.SetActive(false);
       exitConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// Whether the pause panel is active decides the direction, so the same call both pauses and
    /// resumes.
    /// </summary>
    public void PauseUnpause()
    {
        if(pausePanel.activeInHierarchy == false)
            {
                pausePanel.SetActive(true);
                // A time scale of zero freezes scaled time, including WaitForSeconds in
                // coroutines.
                Time.timeScale = 0f;
                PlayerInput.ins.inputState = PlayerInput.InputState.Paused;
                AudioManager.ins.PauseAllAudio();
                AudioManager.ins.PlaySFXOnce(7);
                eventSystem.SetSelectedGameObject(null);
                eventSystem.SetSelectedGameObject(resumeButton.gameObject);
            }       
            else
            {
                pausePanel.SetActive(false);
                // Also closes the exit confirm panel, so resuming from inside that dialog does not
                // leave it open next time.
                exitConfirmPanel.SetActive(false);
                Time.timeScale = 1f;
                // Time scale is set back to 1 just before, so this scaled-time wait can finish.
                // The player input stays Paused for 0.1 seconds after the panel closes.
                StartCoroutine(UnpauseChangePlayerInputStateBuffer());
                AudioManager.ins.UnpauseAllAudio();
            }
    }

    public void OpenExitConfirm()
    {
        AudioManager.ins.PlaySFXOnce(5);
        exitConfirmPanel.SetActive(true);
        eventSystem.SetSelectedGameObject(null);
        // Selects No, so an accidental confirm press does not leave the level.
        eventSystem.SetSelectedGameObject(exitNo.gameObject);
    }

    public void CloseExitConfirm()
    {
        AudioManager.ins.PlaySFXOnce(6);
        exitConfirmPanel.SetActive(false);
        eventSystem.SetSelectedGameObject(null);
        eventSystem.SetSelectedGameObject(exitMainMenuButton.gameObject);
    }

    public void ExitToMainMenu()
    {
        StartSceneWipeTransition();
        AudioManager.ins.PlaySFXOnce(5);
        // Blocks menu navigation while the wipe and the scene load run.
        eventSystem.sendNavigationEvents = false;
        LevelManager.ins.LoadOtherScene(mainMenu);        
    }

    public void StartSceneWipeTransition()
    {
        sceneTransitionAnim.SetTrigger("transitionStart");
    }
        
    public void EndSceneWipeTransition()
    {
        sceneTransitionAnim.SetTrigger("transitionEnd");
    }

    IEnumerator UnpauseChangePlayerInputStateBuffer()
    {
        // This wait counts scaled seconds, so it would never finish if the time scale were zero
        // again.
        yield return new WaitForSeconds(0.1f);
        PlayerInput.ins.inputState = PlayerInput.InputState.Playing;
    }
}
