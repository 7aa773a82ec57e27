/*
 * Tracks deaths and play time for the scene and carries both between scenes through PlayerPrefs:
 * they are read in Start and written only just before another scene loads. It also runs the
 * respawn sequence after a death. It owns the list of RoomAction objects, hides every room's
 * contents at start, and lets RoomLoader show or hide single rooms by their GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager ins;

    public float waitToRespawn;
    public int deaths;
    public float timeInGame;
    
    public RoomAction[] roomActions;

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        // A missing key returns 0, so a fresh run starts at zero deaths and zero seconds.
        deaths = PlayerPrefs.GetInt("player_deaths");
        timeInGame = PlayerPrefs.GetFloat("time_completed");

        PlayerInput.ins.inputState = PlayerInput.InputState.Playing;
        AudioManager.ins.PlayBGM();

        roomActions = FindObjectsOfType<RoomAction>();
        // Every room starts hidden, and RoomLoader loads the ones near it on its next Update.
        UnloadAllRooms();
    }

    private void Update()
    {
        timeInGame += Time.deltaTime;
    }

    public void RespawnPlayer()
    {
        UIController.ins.StartSceneWipeTransition();
        StartCoroutine(RespawnWait());
    }

    public void LoadOtherScene(string sceneToLoad)
    {
        StartCoroutine(FadeToNextScene(sceneToLoad));
    }

    /// <summary>
    /// Waits waitToRespawn seconds while the wipe covers the screen. It then restores the player at
    /// the spawn point, opens the wipe and sets input back to Playing.
    /// </summary>
    IEnumerator RespawnWait()
    {
        yield return new WaitForSeconds(waitToRespawn);
        Player.ins.ReactivatePlayer();
        UIController.ins.EndSceneWipeTransition();
        PlayerInput.ins.inputState = PlayerInput.InputState.Playing;
        DamageActor.ins.hasDied = false;
    }

    IEnumerator FadeToNextScene(string sceneToLoad)
    {
        // A realtime wait still ends when Time.timeScale is 0. The scale is then set back to 1 so
        // the next scene does not start frozen.
        yield return new WaitForSecondsRealtime(2f);
        Time.timeScale = 1f;
        PlayerPrefs.SetInt("player_deaths", deaths);
        PlayerPrefs.SetFloat("time_completed", timeInGame);
        SceneManager.LoadScene(sceneToLoad);
    }

    public void UnloadAllRooms()
    {
        foreach (var room in roomActions)
        {
            room.LoadUnloadRoom(false);
        }
    }

    /// <summary>
    /// Compares GameObjects directly, so room must be the object that carries the RoomAction.
    /// Passing any other object changes nothing.
    /// </summary>
    public void SpawnRoom(GameObject room, bool load)
    {
        foreach (var rm in roomActions)
        {
            if (rm.gameObject == room)
            {
                rm.LoadUnloadRoom(load);
            }
        }
    }

    /// <summary>
    /// Shakes the camera of each room marked current. When rooms overlap, more than one camera can
    /// shake.
    /// </summary>
    public void FindCurrentRoom()
    {
        foreach (var item in roomActions)
        {
            if (item.currentRoom)
            {
                item.CallCamShake();
            }
        }
    }
}
