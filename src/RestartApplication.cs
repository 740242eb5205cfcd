/*
 * Shows an alert that the launcher was updated and must restart each time this object is enabled.
 */
using UnityEngine;

public class RestartApplication : MonoBehaviour
{
    void OnEnable()
    {
        PromptManager.AlertPrompt("The Launcher has been updated and must now restart");
    }
    void Restart()
    {
        Application.Quit();
    }
}
