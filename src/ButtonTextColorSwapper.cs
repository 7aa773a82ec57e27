/*
 * Recolors this button's label every frame depending on whether this object is the EventSystem's
 * current selection: the fixed dark color while selected, white otherwise. The scene type picks
 * which controller's event system must be active first. If that event system's object is inactive,
 * the frame is skipped and the label keeps its last color. The colorChanged flag stops the dark
 * color from being reassigned every frame while selected, but white is reassigned on each frame
 * the button is not selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonTextColorSwapper : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so with several swappers in a scene it points to whichever one
    /// woke last.
    /// </summary>
    public static ButtonTextColorSwapper ins;

    public enum SceneType {MainMenu, InGame, EndGame};
    public SceneType sceneType;

    public GameObject objText;
    /// <summary>
    /// True while the dark color is applied; it is cleared again as soon as another object becomes
    /// selected.
    /// </summary>
    bool colorChanged = false;

    private void Awake()
    {
        ins = this;
    }

    private void Update() {
        switch(sceneType)
        {
            default:
                break;
            case SceneType.MainMenu:                
                // Returns rather than breaks, so no color change happens while menu navigation is
                // still switched off.
                if(!MainMenuUIController.ins.eventSystem.gameObject.activeInHierarchy)
                {
                    return;
                }
                // The active check above uses the controller's event system, but the comparison
                // uses EventSystem.current.
                if(gameObject == EventSystem.current.currentSelectedGameObject && !colorChanged)
                {
                    objText.GetComponent<Text>().color = new Color32(14,7,27,255);
                    colorChanged = true;
                }
                else if(gameObject != EventSystem.current.currentSelectedGameObject)
                {
                    objText.GetComponent<Text>().color = Color.white;
                    colorChanged = false;
                }
                break;
            case SceneType.InGame:
                if(!UIController.ins.eventSystem.gameObject.activeInHierarchy)
                {
                    return;
                }
                if(gameObject == EventSystem.current.currentSelectedGameObject && !colorChanged)
                {
                    objText.GetComponent<Text>().color = new Color32(14,7,27,255);
                    colorChanged = true;
                }
                else if(gameObject != EventSystem.current.currentSelectedGameObject)
                {
                    objText.GetComponent<Text>().color = Color.white;
                    colorChanged = false;
                }
                break;
            case SceneType.EndGame:
                if(!EndingUIController.ins.eventSystem.gameObject.activeInHierarchy)
                {
                    return;
                }
                if(gameObject == EventSystem.current.currentSelectedGameObject && !colorChanged)
                {
                    objText.GetComponent<Text>().color = new Color32(14,7,27,255);
                    colorChanged = true;
                }
                else if(gameObject != EventSystem.current.currentSelectedGameObject)
                {
                    objText.GetComponent<Text>().color = Color.white;
                    colorChanged = false;
                }
                break;
        }         
    }
}
