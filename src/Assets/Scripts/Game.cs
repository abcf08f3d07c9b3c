/*
 * Persistent manager that survives scene loads and holds the state shared across scenes. Its
 * static per-player slots for body, face, jump face and color are written by CharacterSelect and
 * read by Player. It also holds the scoring constants, the sprite option lists and the music
 * source. On Start the newest Game wins, then four empty slots are appended to each static list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    public static Game instance;

    public static float pointsToWin = 10;
    public static float tickRate = 0.1f;

    public List<Color> possibleColors;

    public List<Sprite> possibleBodies;
    public List<Sprite> possibleFaces;
    public List<Sprite> possibleJumpFaces;

    public static List<Sprite> bodies = new List<Sprite>();
    public static List<Sprite> faces = new List<Sprite>();
    public static List<Sprite> jumpFaces = new List<Sprite>();
    public static List<Color> colors = new List<Color>();
    public static int playerCount = 2;

    public AudioSource aSource;
    public AudioClip mainMenuMusic;
    public AudioClip inGameMusic;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // The newer Game replaces an older one, destroying the older one immediately.
            DestroyImmediate(instance.gameObject);
            instance = this;
        }

        // Four slots serve playerId 0 to 3. The lists are static and are not cleared here, so each
        // Game that starts appends four more.
        for (int i = 0; i < 4; i++)
        {
            bodies.Add(null);
            faces.Add(null);
            jumpFaces.Add(null);
            colors.Add(default(Color));
        }
        print(bodies.Count);

        aSource = GetComponent<AudioSource>();
    }

    public void LoadLevel(string name)
    {
        print("Loading Scene: " + name);
        SceneManager.LoadScene(name);
    }

    private void OnLevelWasLoaded(int level)
    {
        // Time.timeScale is restored because Player.AddPoint sets it to 0 on a win.
        Time.timeScale = 1;

        if (aSource != null)
        {
            // Only the scene named "Main Menu" gets menu music; every other scene gets in-game
            // music.
            if (SceneManager.GetActiveScene().name == "Main Menu")
            {
                aSource.clip = mainMenuMusic;
            }
            else
            {
                aSource.clip = inGameMusic;
            }
            aSource.Play();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void PlaySound(AudioClip clip)
    {
        aSource.PlayOneShot(clip);
    }
}
