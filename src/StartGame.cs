/*
 * Shows the saved coin count on the menu, destroys any leftover NowPlaying object, and loads the
 * Slope scene when play is chosen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartGame : MonoBehaviour {
    public Text coins;

	// Use this for initialization
	void Start () {
        coins.text = PlayerPrefs.GetInt("coins").ToString();

        NowPlaying NP = FindObjectOfType<NowPlaying>();
        if (NP != null) Destroy(NP.gameObject);
	}

    public void PlayGame()
    {
        SceneManager.LoadScene("Slope", LoadSceneMode.Single);
    }
}
