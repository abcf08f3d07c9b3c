/*
 * Win screen: VictoryWasHad swaps the "{id}" placeholder for the winner number, and LoadLevel
 * changes scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Victory : MonoBehaviour
{
    public TMP_Text victoryText;

    public void VictoryWasHad(int winner)
    {
        victoryText.text = victoryText.text.Replace("{id}", winner.ToString());
    }

    public void LoadLevel(string name)
    {
        print("Loading Scene: " + name);
        SceneManager.LoadScene(name);
    }
}
