/*
 * Shows the frame rate from the last frame's time, so 0.02 s shows 50.
 */
using UnityEngine;
using TMPro;

public class DebugMenu : MonoBehaviour
{
    public TextMeshProUGUI FPS;

    private void Update()
    {
        FPS.text = string.Format("FPS: {0}", (int)(1.0f / Time.deltaTime));
    }
}
