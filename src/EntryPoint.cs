/*
 * Awake sets the game-started flag and configures touch input. Unity then calls Start, which
 * switches the game manager to its Init state.
 */
using UnityEngine;

class EntryPoint : MonoBehaviour
{
    void Awake()
    {
        Debug.Log("EntryPoint: isGameStarted=true" );
        Debug.Log("Touch? = " + Input.touchSupported );
        GameManager.isGameStarted = true;
        Input.multiTouchEnabled = true;
        Input.simulateMouseWithTouches = false;
    }

    void Start()
    {
        GameManager.S.switchState( GameManager.State.Init );
    }
}
