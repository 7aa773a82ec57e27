using UnityEngine;

public class LevelEnd : MonoBehaviour
{
    public static LevelEnd ins;

    public string sceneToLoad;

    private void Awake()
    {
        ins = this;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Input stops and LevelManager saves the run's deaths and time before the next scene loads.
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            PlayerInput.ins.inputState = PlayerInput.InputState.LevelEnd;
            UIController.ins.StartSceneWipeTransition();
            LevelManager.ins.LoadOtherScene(sceneToLoad);
        }
    }
}
