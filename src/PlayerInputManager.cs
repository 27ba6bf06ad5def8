/*
 * Exposes, through a singleton, whether the left mouse button went down this frame.
 */
using UnityEngine;

public class PlayerInputManager : MonoBehaviour
{
    public static PlayerInputManager Singleton;

    public bool IsGameViewClicked => Input.GetMouseButtonDown(0);

    private void Awake()
    {
        Singleton = this;
    }
}
