/*
 * Wires this object's Button click to toggle Time.timeScale: 0 becomes 1, and any other scale
 * becomes 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButtonScript : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(TogglePause);
    }

    public void TogglePause()
    {
        Time.timeScale = Mathf.Approximately(Time.timeScale, 0f) ? 1f : 0f;

    }
}
