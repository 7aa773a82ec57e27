// The engine's remaining part: the three scenes as Unity's scene files would hold them, with every field
// that the inspector sets filled, the UI input module, and the input that the host feeds through Rewired.
using System;
using System.Linq;
using Cinemachine;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public const int PlayerLayer = 8, GroundLayer = 9, RoomLayer = 10;

    // Starts the engine afresh with the scene built and awake.
    public static void Boot(string scene)
    {
        Engine.Reset();
        Engine.Scenes["MainMenu"] = MainMenu;
        Engine.Scenes["Level"] = Level;
        Engine.Scenes["Ending"] = Ending;
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    // Holds the keys (left, right, up, down, jump, pause, cancel) for that long, then releases them for a
    // frame, so that the next line's keys are pressed anew.
    public static void Hold(float seconds, params string[] keys)
    {
        Press(keys);
        for (int i = 0; i < Math.Round(seconds / Time.frame) && !Application.quitRequested; i++)
        {
            Engine.Step();
        }
        Press();
        Engine.Step();
    }

    public static void Press(params string[] keys)
    {
        float Key(string k) => keys.Contains(k) ? 1 : 0;
        var player = ReInput.players.GetPlayer(0);
        player.SetAxis("Horizontal Movement", Key("right") - Key("left"));
        player.SetAxis("Vertical Movement", Key("up") - Key("down"));
        player.SetAxis("JumpEnter", Key("jump"));
        player.SetAxis("Pause", Key("pause"));
        player.SetAxis("DashCancel", Key("cancel"));
    }

    public static string Status()
    {
        var es = EventSystem.current;
        var selected = es && es.gameObject.activeInHierarchy && es.currentSelectedGameObject ? es.currentSelectedGameObject.name : "-";
        var line = $"[{Time.unscaledTime:0.00}] {Engine.Scene} | selected: {selected}";
        if (Engine.Scene == "Level")
        {
            var p = Player.ins;
            line += $" | hero {p.transform.position} velocity {(Vector2)p.GetPlayerVelocity()} grounded {p.GetPlayerGrounded()}"
                + $" facing {(p.sprRend.flipX ? "left" : "right")} dead {p.playerDead} | deaths {LevelManager.ins.deaths} time {LevelManager.ins.timeInGame:0.00}";
        }
        return line;
    }

    static void MainMenu()
    {
        Basics("Menu Music");
        var ui = Make("Main Menu UI").AddComponent<MainMenuUIController>();
        Make("Main Menu Input").AddComponent<MainMenuInput>();
        var canvas = Make("Menu");
        // The slide-down clip ends with an event that turns menu navigation on.
        var menuAnim = canvas.AddComponent<Animator>();
        canvas.AddComponent<EnableMenuNav>();
        menuAnim.AddEvent("pressToStart", 1f, () => EnableMenuNav.ins.ActivateEventSystem());
        ui.pressToStartAnim = menuAnim;
        ui.pressToStart = Make("Press To Start", canvas, 0, -2).AddComponent<Button>();

        var type = ButtonTextColorSwapper.SceneType.MainMenu;
        ui.mainPanel = Make("Main Panel", canvas);
        ui.startButton = MakeButton("Start", ui.mainPanel, 0, 0, ui.StartGame, type);
        ui.controlsButton = MakeButton("Controls", ui.mainPanel, 0, -1, ui.OpenControls, type);
        ui.aboutButton = MakeButton("About", ui.mainPanel, 0, -2, ui.OpenAbout, type);
        ui.exitButton = MakeButton("Exit", ui.mainPanel, 0, -3, ui.QuitGame, type);
        ui.aboutPanel = Make("About Panel", canvas);
        ui.aboutBack = MakeButton("About Back", ui.aboutPanel, 3, -5, ui.CloseAbout, type);
        ui.controlsPanel = Make("Controls Panel", canvas);
        ui.controlsBack = MakeButton("Controls Back", ui.controlsPanel, 3, -5, ui.CloseControls, type);
        ui.transitionPanel = Make("Transition", canvas);
        ui.sceneTransitionAnim = ui.transitionPanel.AddComponent<Animator>();
        ui.eventSystem = Events(ui.startButton);
        ui.startLevel = "Level";
    }

    static void Ending()
    {
        Basics("Ending Music");
        var ui = Make("Ending UI").AddComponent<EndingUIController>();
        var canvas = Make("Ending Canvas");
        ui.endingPanel = Make("Ending Panel", canvas);
        ui.endStatsAnim = ui.endingPanel.AddComponent<Animator>();
        ui.deathsDisplay = Make("Deaths", ui.endingPanel).AddComponent<Text>();
        ui.timeDisplay = Make("Time Played", ui.endingPanel).AddComponent<Text>();
        ui.backToMainMenu = MakeButton("Back To Menu", ui.endingPanel, 0, -3, ui.BackToMainMenu, ButtonTextColorSwapper.SceneType.EndGame);
        ui.transitionPanel = Make("Transition", canvas);
        ui.sceneTransitionAnim = ui.transitionPanel.AddComponent<Animator>();
        ui.eventSystem = Events(ui.backToMainMenu);
        ui.mainMenu = "MainMenu";
    }

    static void Level()
    {
        Basics("Level Music");
        Make("Checkpoint Manager").AddComponent<CheckpointManager>().levelStart = Make("Level Start", null, 2, 1.5f);
        Make("Level Manager").AddComponent<LevelManager>().waitToRespawn = 1.5f;

        var ui = Make("Level UI").AddComponent<UIController>();
        var canvas = Make("Level Canvas");
        var type = ButtonTextColorSwapper.SceneType.InGame;
        ui.pausePanel = Make("Pause Panel", canvas);
        ui.resumeButton = MakeButton("Resume", ui.pausePanel, 0, 1, ui.PauseUnpause, type);
        ui.exitMainMenuButton = MakeButton("Exit To Menu", ui.pausePanel, 0, 0, ui.OpenExitConfirm, type);
        ui.exitConfirmPanel = Make("Exit Confirm Panel", canvas);
        ui.exitYes = MakeButton("Yes", ui.exitConfirmPanel, -1, -2, ui.ExitToMainMenu, type);
        ui.exitNo = MakeButton("No", ui.exitConfirmPanel, 1, -2, ui.CloseExitConfirm, type);
        ui.transitionPanel = Make("Transition", canvas);
        ui.sceneTransitionAnim = ui.transitionPanel.AddComponent<Animator>();
        ui.eventSystem = Events(ui.resumeButton);
        ui.mainMenu = "MainMenu";

        var hero = Make("Hero", null, 2, 1.5f);
        hero.tag = "Player";
        hero.layer = PlayerLayer;
        hero.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1);
        hero.AddComponent<CharacterController2D>().collisionMask = 1 << GroundLayer;
        var loader = hero.AddComponent<RoomLoader>();
        loader.checkRadius = 4;
        loader.whatIsRoom = 1 << RoomLayer;
        hero.AddComponent<PlayerInput>();
        var player = hero.AddComponent<Player>();
        hero.AddComponent<DamageActor>();
        player.wallJumpClimb = new Vector2(4, 7);
        player.wallJumpOff = new Vector2(5, 4);
        player.wallLeap = new Vector2(8, 8);
        var sprite = Make("Hero Sprite", hero, 2, 1.5f);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>();
        player.dustPoint = Make("Dust Point", hero, 2, 1);
        player.jumpDustPrefab = Prefab("Jump Dust");
        player.landingDustPrefab = Prefab("Landing Dust");
        player.deathExplosionPrefab = Prefab("Death Explosion");

        // Room A: the start, a sign, a one-way ledge, a checkpoint and spikes, between a tall wall and room B.
        var a = Room("Room A", 0, RoomAction.RoomType.Horizontal, hero);
        Solid("Ground A", a, -1, 0, 20, 1);
        Solid("Left Wall", a, -1, 1, 0, 12);
        Solid("Ledge", a, 6, 2.25f, 9, 2.5f).tag = "Through";
        var sign = Make("Sign", a, 4.5f, 1.5f).AddComponent<TutorialController>();
        sign.checkRadius = 1;
        sign.whatIsPlayer = 1 << PlayerLayer;
        sign.anim = Make("Sign Message", sign.gameObject).AddComponent<Animator>();
        Trigger("Checkpoint", a, 10.75f, 0.75f, 11.25f, 2.25f).AddComponent<Checkpoint>();
        Trigger("Spikes", a, 13, 1, 14, 1.4f).tag = "Hazard";

        // Room B: a second checkpoint, a mound too steep to climb, the exit, and the right wall.
        var b = Room("Room B", 20, RoomAction.RoomType.FreeCam, hero);
        Solid("Ground B", b, 20, 0, 41, 1);
        Trigger("Checkpoint B", b, 21.75f, 0.75f, 22.25f, 2.25f).AddComponent<Checkpoint>();
        Solid("Right Wall", b, 40, 1, 41, 12);
        var mound = Make("Steep Mound", b);
        mound.layer = GroundLayer;
        mound.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(24, 1), new Vector2(24.75f, 2.5f), new Vector2(25.5f, 1) };
        Trigger("Exit", b, 37, 1, 38, 3).AddComponent<LevelEnd>().sceneToLoad = "Ending";
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform);
        g.transform.position = new Vector3(x, y);
        return g;
    }

    static void Basics(string music)
    {
        Make("Main Camera", null, 10, 6).AddComponent<Camera>().gameObject.tag = "MainCamera";
        var audio = Make("Audio Manager").AddComponent<AudioManager>();
        audio.bgm = Make(music, audio.gameObject).AddComponent<AudioSource>();
        audio.soundEffects = Enumerable.Range(0, 9).Select(i => Make("Sound " + i, audio.gameObject).AddComponent<AudioSource>()).ToArray();
    }

    static Button MakeButton(string name, GameObject panel, float x, float y, Action onClick, ButtonTextColorSwapper.SceneType type)
    {
        var button = Make(name, panel, x, y).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        var swapper = button.gameObject.AddComponent<ButtonTextColorSwapper>();
        swapper.sceneType = type;
        swapper.objText = Make(name + " Label", button.gameObject, x, y);
        swapper.objText.AddComponent<Text>();
        return button;
    }

    static EventSystem Events(Button first)
    {
        var es = Make("Event System").AddComponent<EventSystem>();
        es.firstSelectedGameObject = first.gameObject;
        es.gameObject.AddComponent<UIInputModule>();
        return es;
    }

    static GameObject Prefab(string name)
    {
        var g = Make(name);
        g.AddComponent<SpriteRenderer>();
        g.SetActive(false);
        return g;
    }

    static GameObject Room(string name, float x, RoomAction.RoomType type, GameObject hero)
    {
        var g = Make(name, null, x, 0);
        g.tag = "Room";
        g.layer = RoomLayer;
        var shape = g.AddComponent<PolygonCollider2D>();
        shape.isTrigger = true;
        shape.points = new[] { new Vector2(0, 0), new Vector2(20, 0), new Vector2(20, 12), new Vector2(0, 12) };
        var room = g.AddComponent<RoomAction>();
        room.roomType = type;
        room.player = hero;
        room.roomCam = Make(name + " Camera", g);
        room.roomCam.AddComponent<CinemachineVirtualCamera>();
        room.roomCam.AddComponent<CameraShake>();
        room.roomCam.SetActive(false);
        room.followPoint = Make(name + " Follow Point", g);
        room.levelContainer = Make(name + " Level", g);
        return room.levelContainer;
    }

    static GameObject Box(string name, GameObject parent, float x0, float y0, float x1, float y1)
    {
        var box = Make(name, parent, (x0 + x1) / 2, (y0 + y1) / 2).AddComponent<BoxCollider2D>();
        box.size = new Vector2(x1 - x0, y1 - y0);
        return box.gameObject;
    }

    static GameObject Solid(string name, GameObject parent, float x0, float y0, float x1, float y1)
    {
        var g = Box(name, parent, x0, y0, x1, y1);
        g.layer = GroundLayer;
        return g;
    }

    static GameObject Trigger(string name, GameObject parent, float x0, float y0, float x1, float y1)
    {
        var g = Box(name, parent, x0, y0, x1, y1);
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        return g;
    }
}

// The scenes' UI input module: a direction press moves the selection to the nearest active button that
// way, a jump press clicks the selected button if it is active.
public class UIInputModule : MonoBehaviour
{
    private Vector2 lastDirection;

    private void Update()
    {
        var es = GetComponent<EventSystem>();
        var player = ReInput.players.GetPlayer(0);
        if (!es.sendNavigationEvents)
        {
            return;
        }

        float Snap(float v) => v > 0.5f ? 1 : v < -0.5f ? -1 : 0;
        var direction = new Vector2(Snap(player.GetAxis("Horizontal Movement")), Snap(player.GetAxis("Vertical Movement")));
        var selected = es.currentSelectedGameObject;
        if (direction != lastDirection && direction != Vector2.zero && selected != null)
        {
            Vector2 Offset(Button b) => b.transform.position - selected.transform.position;
            var next = FindObjectsOfType<Button>().Where(b => b.gameObject != selected && Vector2.Dot(Offset(b).normalized, direction) > 0.7f)
                .OrderBy(b => Offset(b).sqrMagnitude).FirstOrDefault();
            if (next != null)
            {
                es.SetSelectedGameObject(next.gameObject);
            }
        }
        lastDirection = direction;

        selected = es.currentSelectedGameObject;
        if (player.GetButtonDown("JumpEnter") && selected != null && selected.activeInHierarchy)
        {
            selected.GetComponent<Button>().onClick.Invoke();
        }
    }
}
