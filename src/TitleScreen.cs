/*
 * Handles title menu actions: loading "SampleScene", quitting, and storing a name both in a static
 * field and in PlayerPrefs under "PlayerName".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour
{
    /// <summary>
    /// Being static, the value survives scene loads within the same run.
    /// </summary>
    private static string PlayerName = "BeforeSet";

    public void LoadPlayground(){
        SceneManager.LoadScene("SampleScene");
    }
    public void QuitGame(){
        Application.Quit();

    }
    public void SavePlayerName(string newName){
        PlayerName = newName;
        Debug.Log(PlayerName);
        PlayerPrefs.SetString("PlayerName", PlayerName);
    }
}
