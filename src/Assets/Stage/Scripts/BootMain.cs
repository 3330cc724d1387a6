/*
 * Boot entry point: sets 60 fps, stops the screen from sleeping, and loads the Title scene.
 */
using UnityEngine;

public class BootMain : MonoBehaviour
{
    public const int BASE_CANVAS_WIDTH = 540;
    public const int BASE_CANVAS_HEIGHT = 960;

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // タイトルシーンへ
        GameSceneManager.LoadScene(GameSceneManager.GameSceneType.Title);
    }
}
