/*
 * Main menu screen that resets time and the loading overlay on start, quits on Escape, and opens
 * the next scene or the rate and more-games links from button handlers.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject Loading;

    public string NextSceenName;

    public string RateUsLink;
    public string MoreGameLink;
 

    // Use this for initialization
    void Start()
    {
        // Restores normal speed, undoing any pause (time scale 0) that a previous scene may have
        // left.
        Time.timeScale = 1;
      AdManager.instence.InitialAds();
   
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //Never Sleep Mode

        // Loading is optional, so it is null-checked here and in PlayBtn.
        if (Loading)
        {
            Loading.SetActive(false);
        }
    }

    void Update()
    {
        // Unity also reports the Android back button as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }



    public void PlayBtn()
    {

        AdManager.instence.ShowChartBoost();
        if (Loading)
        {
            Loading.SetActive(true);
        }
       

        // Loads the scene by the name set in the Inspector.
        Application.LoadLevel(NextSceenName);
        
    }

    public void RateUs()
    {
        Application.OpenURL(RateUsLink);
    }


    public void MoreGame()
    {
        Application.OpenURL(MoreGameLink);
    }


}
