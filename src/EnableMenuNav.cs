/*
 * Forwards a call to switch on the main menu controller's event system, enabling menu navigation.
 */
using UnityEngine;

public class EnableMenuNav : MonoBehaviour
{
    public static EnableMenuNav ins;

    private void Awake()
    {
        ins = this;
    }

    public void ActivateEventSystem()
    {
        MainMenuUIController.ins.TurnOnEventSystem();
    }
}
