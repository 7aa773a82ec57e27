/*
 * Plays the example's scenes end to end. Each test boots a scene through Scenes.Boot, then holds
 * named keys either for a span or until a condition, stepping the engine frame by frame. It
 * asserts on the singletons reached through ins, on PlayerPrefs, on audio sources and on the event
 * system's selection. Parallel runs are switched off for the whole assembly, because the engine,
 * its current scene, the singletons and PlayerPrefs are static state shared by every test.
 */
using System;
using System.Linq;
using Cinemachine;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs, played through the example's scenes with input fed through Rewired.
public class JobTests
{
    static void Hold(float seconds, params string[] keys) => Scenes.Hold(seconds, keys);
    /// <summary>
    /// The player's world position, with z dropped by the implicit Vector3 to Vector2 conversion.
    /// </summary>
    static Vector2 Hero => Player.ins.transform.position;
    static GameObject Selected => EventSystem.current.currentSelectedGameObject;
    /// <summary>
    /// Color32 converts by dividing each byte by 255. Color has no Equals override, so assertions
    /// compare its four floats exactly.
    /// </summary>
    static Color Dark => new Color32(14, 7, 27, 255);

    // Steps with the keys held until the condition holds, within ten seconds.
    static void Until(Func<bool> done, params string[] keys)
    {
        Scenes.Press(keys);
        // done is checked before each step, so a condition that is already true takes no frame.
        // The assert fails on the 600th check.
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < 600, "condition not reached");
            Engine.Step();
        }
        Scenes.Press();
    }

    static MainMenuUIController Menu()
    {
        // Waits past the title delay, presses jump to slide the menu in, then waits 1.2 s. The
        // title test shows that navigation turns on about a second after that press, so the start
        // button is selected when this returns.
        Scenes.Boot("MainMenu");
        Hold(2);
        Hold(0.1f, "jump");
        Hold(1.2f);
        return MainMenuUIController.ins;
    }

    static void Level()
    {
        Scenes.Boot("Level");
        Hold(0.1f);
    }

    // From the start, past the checkpoint and over the spikes into room B.
    static void ToRoomB()
    {
        Until(() => Hero.x > 11.3f, "right");
        Hold(0.6f, "right", "jump");
        Until(() => Hero.x > 21, "right");
    }

    static void OverTheMound()
    {
        // Jumps while running from x 23.25. After this, room A's container is unloaded, as the
        // room test checks.
        Until(() => Hero.x > 23.25f, "right");
        Hold(0.6f, "right", "jump");
    }

    [Fact]
    public void Title_PromptAfterDelay_PressSlidesMenuAndTurnsNavigationOn()
    {
        Scenes.Boot("MainMenu");
        // Written after boot, yet read back as 0 within the first second, so the menu clears the
        // saved run totals.
        PlayerPrefs.SetInt("player_deaths", 4);
        PlayerPrefs.SetFloat("time_completed", 9);
        var ui = MainMenuUIController.ins;
        // Jump held during the first second is ignored, and the prompt stays hidden.
        Hold(1, "jump");
        Assert.False(ui.pressToStart.gameObject.activeSelf);
        Assert.True(AudioManager.ins.bgm.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("player_deaths"));
        Assert.Equal(0, PlayerPrefs.GetFloat("time_completed"));
        // The prompt shows by 1.6 s. Pressing jump hides it and sets pressToStart, but the event
        // system is switched on only a second later, with the start button selected.
        Hold(0.6f);
        Assert.True(ui.pressToStart.gameObject.activeSelf);
        Assert.False(ui.pressToStartAnim.GetBool("pressToStart"));
        Hold(0.1f, "jump");
        Assert.False(ui.pressToStart.gameObject.activeSelf);
        Assert.True(ui.pressToStartAnim.GetBool("pressToStart"));
        Assert.False(ui.eventSystem.gameObject.activeSelf);
        Hold(1);
        Assert.True(ui.eventSystem.gameObject.activeSelf);
        Assert.Equal(ui.startButton.gameObject, Selected);
    }

    [Fact]
    public void MenuPanels_OpenAndClose_MovingTheSelection()
    {
        var ui = Menu();
        // From the start button, down selects controls and down again selects about. Sound effects
        // 7 and 8 are the open and close sounds.
        Hold(0.1f, "down");
        Hold(0.1f, "jump");
        Assert.True(ui.controlsPanel.activeSelf);
        Assert.Equal(ui.controlsBack.gameObject, Selected);
        Assert.True(AudioManager.ins.soundEffects[7].isPlaying);
        Hold(0.1f, "jump");
        Assert.False(ui.controlsPanel.activeSelf);
        Assert.Equal(ui.controlsButton.gameObject, Selected);
        Assert.True(AudioManager.ins.soundEffects[8].isPlaying);
        Hold(0.1f, "down");
        Hold(0.1f, "jump");
        Assert.True(ui.aboutPanel.activeSelf);
        Assert.Equal(ui.aboutBack.gameObject, Selected);
        Hold(0.1f, "jump");
        Assert.False(ui.aboutPanel.activeSelf);
        Assert.Equal(ui.aboutButton.gameObject, Selected);
    }

    [Fact]
    public void StartGame_WipesAndLoadsTheLevelThreeSecondsLater_QuitEndsTheProgram()
    {
        var ui = Menu();
        // Start hides the main panel, stops the music, plays effect 5 and begins the wipe. The
        // level loads between 2.7 and 3 s later.
        Hold(0.1f, "jump");
        Assert.False(ui.mainPanel.activeSelf);
        Assert.False(AudioManager.ins.bgm.isPlaying);
        Assert.True(AudioManager.ins.soundEffects[5].isPlaying);
        Assert.True(ui.sceneTransitionAnim.GetBool("transitionStart"));
        Hold(2.7f);
        Assert.Equal("MainMenu", Engine.Scene);
        Hold(0.3f);
        Assert.Equal("Level", Engine.Scene);

        Menu();
        Assert.False(Application.quitRequested);
        // Three downs from start pass controls and about and reach quit.
        Hold(0.1f, "down");
        Hold(0.1f, "down");
        Hold(0.1f, "down");
        Hold(0.1f, "jump");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ButtonLabels_DarkWhileSelected_UntouchedWhileNavigationIsOff()
    {
        Scenes.Boot("MainMenu");
        var ui = MainMenuUIController.ins;
        Text Label(Button b) => b.GetComponent<ButtonTextColorSwapper>().objText.GetComponent<Text>();
        // A colour set before navigation is on survives two seconds untouched. Afterwards only the
        // selected label is Dark and the others are white.
        Label(ui.startButton).color = new Color(1, 0, 0);
        Hold(2);
        Assert.Equal(new Color(1, 0, 0), Label(ui.startButton).color);
        Hold(0.1f, "jump");
        Hold(1.2f);
        Assert.Equal(Dark, Label(ui.startButton).color);
        Assert.Equal(Color.white, Label(ui.controlsButton).color);
        Hold(0.1f, "down");
        Assert.Equal(Color.white, Label(ui.startButton).color);
        Assert.Equal(Dark, Label(ui.controlsButton).color);
    }

    [Fact]
    public void Running_EasesToSpeed_StopsAtTheWall_FlipsFacing()
    {
        Level();
        // 0.05 s of holding right gives a speed between 1 and 4, and half a second more brings it
        // to 4.5–5.
        Hold(0.05f, "right");
        float eased = Player.ins.GetPlayerVelocity().x;
        Assert.InRange(eased, 1, 4);
        Hold(0.5f, "right");
        Assert.InRange(Player.ins.GetPlayerVelocity().x, 4.5f, 5);
        Assert.False(Player.ins.sprRend.flipX);
        Hold(1.5f, "left");
        Assert.True(Player.ins.sprRend.flipX);
        Assert.Equal(0.4f, Hero.x, 2);
        Assert.Equal(1.5f, Hero.y, 2);

        // Right after a jump, while the hero is airborne, the same 0.05 s of right gives at least
        // 0.5 less speed than it did on the ground.
        Hold(0.5f);
        Hold(0.1f, "jump");
        Hold(0.05f, "right");
        Assert.InRange(Player.ins.GetPlayerVelocity().x, 0.1f, eased - 0.5f);
    }

    [Fact]
    public void Jumps_FullCutDoubleAndCoyote_DropThroughTheLedge()
    {
        Level();
        // A full 0.5 s hold peaks between 3.1 and 3.3, starting from the floor at 1.5. A 0.1 s
        // tap, measured 0.2 s later, stays between 2.2 and 2.6.
        Hold(0.5f, "jump");
        Assert.InRange(Hero.y, 3.1f, 3.3f);
        Hold(1);
        Hold(0.1f, "jump");
        Hold(0.2f);
        Assert.InRange(Hero.y, 2.2f, 2.6f);
        Hold(1);
        // Two holds in a row, the second starting in the air, lift the hero above 4.
        Hold(0.4f, "jump");
        Hold(0.5f, "jump");
        Assert.True(Hero.y > 4);
        Hold(1.5f);

        Until(() => Hero.x > 6.1f, "right");
        // From x 6.1, a jump lands on the ledge at y 3. Down with jump then drops through it, back
        // to the floor at 1.5.
        Hold(0.8f, "jump");
        Assert.Equal(3, Hero.y, 1);
        Hold(0.1f, "down", "jump");
        Hold(0.6f);
        Assert.Equal(1.5f, Hero.y, 2);

        // Walking off the ledge's edge and pressing jump within 0.1 s still launches the hero
        // upward, and secondJump stays false.
        Hold(0.8f, "jump");
        Until(() => !Player.ins.GetPlayerGrounded(), "right");
        Hold(0.1f, "jump");
        Assert.True(Player.ins.GetPlayerVelocity().y > 0);
        Assert.False(Player.ins.secondJump);
    }

    [Fact]
    public void WallSlide_ThenClimbOffAndLeap()
    {
        Level();
        Hold(0.5f, "left");
        // Jumps into the left wall, then holds toward it. The slide speed settles at -0.25, with
        // the hero against the wall at x 0.4.
        Hold(0.3f, "jump", "left");
        Hold(0.3f, "jump", "left");
        Hold(0.4f, "left");
        Assert.Equal(-0.25f, Player.ins.GetPlayerVelocity().y, 3);
        Assert.Equal(0.4f, Hero.x, 2);

        Vector2 Kick(params string[] keys)
        {
            // Waits, holding left, until the hero is grounded above the floor height of 1.5. It
            // then reads the velocity on the frame the given keys go down.
            Until(() => Player.ins.GetPlayerGrounded() && Hero.y > 1.6f, "left");
            Scenes.Press(keys);
            Engine.Step();
            return Player.ins.GetPlayerVelocity();
        }
        Vector2 climb = Kick("jump", "left"), off = Kick("jump"), leap = Kick("jump", "right");
        // Pressing toward the wall, no direction, or away from it gives x of 3–4, 4–5 and 7–8 away
        // from the wall, with y rounding to 7, 4 and 8.
        Assert.InRange(climb.x, 3, 4);
        Assert.InRange(off.x, 4, 5);
        Assert.InRange(leap.x, 7, 8);
        Assert.Equal(new[] { 7f, 4f, 8f }, new[] { climb.y, off.y, leap.y }.Select(y => MathF.Round(y)));
    }

    [Fact]
    public void SteepSlope_SlidesDown_JumpGoesAlongItsNormal()
    {
        Level();
        ToRoomB();
        Hold(1);
        // Places the hero on room B's steep slope. After 0.3 s of settling, a 0.1 s span shows it
        // moving right and down while still counted as grounded, and its jump goes up and to the
        // right.
        Player.ins.transform.position = new Vector3(25.2f, 3);
        Hold(0.3f);
        var before = Hero;
        Hold(0.1f);
        Assert.True(Hero.x > before.x && Hero.y < before.y);
        Assert.True(Player.ins.GetPlayerGrounded());
        Scenes.Press("jump");
        Engine.Step();
        var v = Player.ins.GetPlayerVelocity();
        Assert.True(v.x > 3 && v.y > 2);
    }

    [Fact]
    public void Input_SnapsToFourDirectionsWithDeadZone_NoControlWhilePaused()
    {
        Level();
        var stick = ReInput.players.GetPlayer(0);
        void Tilt(float x, float y)
        {
            stick.SetAxis("Horizontal Movement", x);
            stick.SetAxis("Vertical Movement", y);
            for (int i = 0; i < 20; i++) Engine.Step();
        }
        // (0.3, 0.9) snaps to up and (0.2, 0.2) falls inside the dead zone, so x stays at its
        // starting value of 2. (0.9, 0.3) then snaps to right and moves the hero past 2.5.
        Tilt(0.3f, 0.9f);
        Tilt(0.2f, 0.2f);
        Assert.Equal(2, Hero.x, 3);
        Tilt(0.9f, 0.3f);
        Assert.True(Hero.x > 2.5f);
        Tilt(0, 0);

        Hold(0.1f, "pause");
        float x = Hero.x;
        Hold(0.5f, "right");
        Assert.Equal(x, Hero.x);
    }

    [Fact]
    public void Hazard_KillsCountsShakes_RespawnsAtCheckpointWithItsFacing()
    {
        Level();
        // Passes the checkpoint, steps back under 11.6, then walks right into the hazard.
        Until(() => Hero.x > 11.7f, "right");
        Until(() => Hero.x < 11.6f, "left");
        var cam = Camera.main.transform;
        var noise = LevelManager.ins.roomActions.First(r => r.currentRoom).roomCam.GetComponent<CinemachineVirtualCamera>()
            .GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        Until(() => Player.ins.playerDead, "right");
        float died = Time.time;
        Assert.Equal(1, LevelManager.ins.deaths);
        Assert.Equal(2, noise.m_AmplitudeGain);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(), s => s.gameObject.name == "Death Explosion(Clone)");
        Assert.True(UIController.ins.sceneTransitionAnim.GetBool("transitionStart"));
        var held = cam.position;
        var at = Hero;
        Hold(1.2f, "left");
        Assert.Equal(held, cam.position);
        Assert.Equal(at, Hero);
        Assert.Equal(0, noise.m_AmplitudeGain);
        Assert.True(Player.ins.playerDead);
        Until(() => !Player.ins.playerDead);
        // The respawn comes 1.5 s after the death, within about a frame, at the checkpoint's x of
        // 11, facing left.
        Assert.InRange(Time.time - died, 1.49f, 1.52f);
        Assert.Equal(11, Hero.x, 2);
        Assert.True(Player.ins.sprRend.flipX);
        Assert.True(UIController.ins.sceneTransitionAnim.GetBool("transitionEnd"));
    }

    [Fact]
    public void Checkpoints_TouchingOneSetsTheSpawnAndResetsTheOthers()
    {
        Level();
        Until(() => Hero.x > 11.3f, "right");
        // Single holds because only one Checkpoint is on an active object at this point. Reaching
        // x 21.5 in room B moves the spawn to 22 and turns the first checkpoint off.
        var first = UnityEngine.Object.FindObjectsOfType<Checkpoint>().Single();
        Assert.True(first.isActive);
        Assert.Equal(11, CheckpointManager.ins.spawnPoint.x);
        Hold(0.6f, "right", "jump");
        Until(() => Hero.x > 21.5f, "right");
        Assert.False(first.isActive);
        Assert.Equal(22, CheckpointManager.ins.spawnPoint.x);
    }

    [Fact]
    public void Pause_FreezesAndResumesWithBuffer_ExitConfirmThenMenuSavingTheRun()
    {
        Level();
        Hold(0.5f, "right");
        Hold(0.1f, "pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(UIController.ins.pausePanel.activeSelf);
        Assert.False(AudioManager.ins.bgm.isPlaying);
        Assert.Equal(UIController.ins.resumeButton.gameObject, Selected);
        // With timeScale at 0, timeInGame stays fixed across the next half second.
        float time = LevelManager.ins.timeInGame;
        Hold(0.5f);
        Assert.Equal(time, LevelManager.ins.timeInGame);

        // Jump presses the selected resume button. inputState stays Paused on that frame and
        // becomes Playing within 0.1 s.
        Scenes.Press("jump");
        Engine.Step();
        Assert.False(UIController.ins.pausePanel.activeSelf);
        Assert.True(AudioManager.ins.bgm.isPlaying);
        Assert.Equal(PlayerInput.InputState.Paused, PlayerInput.ins.inputState);
        Hold(0.1f);
        Assert.Equal(PlayerInput.InputState.Playing, PlayerInput.ins.inputState);

        Hold(0.1f, "pause");
        // Down selects the exit button, and jump opens the confirm panel with No selected. Jump on
        // No closes it and puts the selection back on exit. The second time, left and then jump
        // leave for the menu, saving timeInGame as time_completed with deaths at 0.
        Hold(0.1f, "down");
        Hold(0.1f, "jump");
        Assert.True(UIController.ins.exitConfirmPanel.activeSelf);
        Assert.Equal(UIController.ins.exitNo.gameObject, Selected);
        Hold(0.1f, "jump");
        Assert.False(UIController.ins.exitConfirmPanel.activeSelf);
        Assert.Equal(UIController.ins.exitMainMenuButton.gameObject, Selected);
        Hold(0.1f, "jump");
        Hold(0.1f, "left");
        Hold(0.1f, "jump");
        time = LevelManager.ins.timeInGame;
        Until(() => Engine.Scene == "MainMenu");
        Assert.Equal(time, PlayerPrefs.GetFloat("time_completed"), 3);
        Assert.Equal(0, PlayerPrefs.GetInt("player_deaths"));
    }

    [Fact]
    public void Rooms_CameraPerRoomAndType_NearRoomsLoaded()
    {
        Level();
        RoomAction a = LevelManager.ins.roomActions[0], b = LevelManager.ins.roomActions[1];
        Assert.True(a.roomCam.activeSelf && a.levelContainer.activeSelf);
        Assert.False(b.roomCam.activeSelf || b.levelContainer.activeSelf);
        Hold(0.5f, "jump");
        // In room A the camera follows the hero's x with y held at 6. In room B it follows the
        // hero on both axes, and switching room B to OneScreen pins it at (30, 6) from the next
        // step.
        Assert.Equal(new Vector2(Hero.x, 6), (Vector2)Camera.main.transform.position);
        ToRoomB();
        Hold(0.3f, "jump");
        Assert.True(b.roomCam.activeSelf && b.levelContainer.activeSelf);
        Assert.False(a.roomCam.activeSelf);
        Assert.Equal(Hero, (Vector2)Camera.main.transform.position);
        b.roomType = RoomAction.RoomType.OneScreen;
        Engine.Step();
        Assert.Equal(new Vector2(30, 6), (Vector2)Camera.main.transform.position);
        OverTheMound();
        Assert.False(a.levelContainer.activeSelf);
    }

    [Fact]
    public void TutorialSign_ShowsItsMessageWhileTheHeroIsNear()
    {
        Level();
        var sign = TutorialController.ins.anim;
        Assert.False(sign.GetBool("showMessage"));
        // The sign's message shows from x 3.5 and is hidden again by x 6.
        Until(() => Hero.x > 3.5f, "right");
        Assert.True(sign.GetBool("showMessage"));
        Until(() => Hero.x > 6, "right");
        Assert.False(sign.GetBool("showMessage"));
    }

    [Fact]
    public void LevelEnd_SavesTheRunAndLoadsTheEnding()
    {
        Level();
        // Dies once, then waits 2 s for the 1.5 s respawn, so the saved death count is 1. The
        // saved time lies between timeInGame at LevelEnd and 2.1 s after it.
        Until(() => Player.ins.playerDead, "right");
        Hold(2);
        ToRoomB();
        OverTheMound();
        Until(() => PlayerInput.ins.inputState == PlayerInput.InputState.LevelEnd, "right");
        float time = LevelManager.ins.timeInGame;
        Until(() => Engine.Scene == "Ending");
        Assert.Equal(1, PlayerPrefs.GetInt("player_deaths"));
        Assert.InRange(PlayerPrefs.GetFloat("time_completed"), time, time + 2.1f);
    }

    [Fact]
    public void Ending_ShowsTheTotals_ButtonLiveAfterEightSeconds_BackToMenu()
    {
        Scenes.Boot("Ending");
        // These values are written after boot but displayed by 7.5 s. 3725 s is 1 h 2 min 5 s,
        // shown as 01:02:05.
        PlayerPrefs.SetInt("player_deaths", 3);
        PlayerPrefs.SetFloat("time_completed", 3725);
        var ui = EndingUIController.ins;
        Hold(7.5f);
        Assert.Equal("DEATHS: 3", ui.deathsDisplay.text);
        Assert.Equal("TIME PLAYED: 01:02:05", ui.timeDisplay.text);
        // Jump at 7.5 s is ignored. After 8.1 s it starts the wipe, and the menu loads within 3 s.
        Hold(0.1f, "jump");
        Assert.False(ui.sceneTransitionAnim.GetBool("transitionStart"));
        Hold(0.5f);
        Hold(0.1f, "jump");
        Assert.True(ui.sceneTransitionAnim.GetBool("transitionStart"));
        Hold(3);
        Assert.Equal("MainMenu", Engine.Scene);
    }

    [Fact]
    public void Sounds_PitchRestartStopPauseAndFade()
    {
        Scenes.Boot("MainMenu");
        var audio = AudioManager.ins;
        var sound = audio.soundEffects[3];
        // A second PlaySFXPitch leaves the pitch at 1.5, while PlaySFXPitchOnce sets it to 0.5.
        // The random pitch lands in 0.9–1.1.
        audio.PlaySFXPitch(3, 1.5f);
        audio.PlaySFXPitch(3, 0.5f);
        Assert.Equal(1.5f, sound.pitch);
        audio.PlaySFXPitchOnce(3, 0.5f);
        Assert.Equal(0.5f, sound.pitch);
        audio.PlaySFXRandomPitch(3);
        Assert.InRange(sound.pitch, 0.9f, 1.1f);
        Assert.True(sound.isPlaying);
        audio.StopSFX(3);
        Assert.False(sound.isPlaying);
        // Playing an empty slot does not throw.
        audio.soundEffects[4] = null;
        audio.PlaySFX(4);

        audio.soundEffects[4] = sound;
        audio.PlaySFXOnce(3);
        audio.PlayBGM();
        audio.PauseAllAudio();
        Assert.False(sound.isPlaying || audio.bgm.isPlaying);
        audio.UnpauseAllAudio();
        Assert.True(sound.isPlaying && audio.bgm.isPlaying);
        // A one-second fade to 0 is about halfway at 0.5 s and exactly 0 after 1.1 s.
        audio.StartCoroutine(audio.FadeOutBGM(1, 0));
        Hold(0.5f);
        Assert.InRange(audio.bgm.volume, 0.4f, 0.55f);
        Hold(0.6f);
        Assert.Equal(0, audio.bgm.volume);
        audio.StopAllAudio();
        Assert.False(sound.isPlaying || audio.bgm.isPlaying);
    }
}
