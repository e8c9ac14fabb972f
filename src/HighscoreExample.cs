/*
 * Demo UI for the highscore service. Start wires the add, load and clear buttons, subscribes to
 * the connect and update events, and connects. The first connection and every update notification
 * trigger a fetch. The Get callback replaces the shared list under a lock and marks it as new.
 * Update renders the list into text when it is marked new and then marks it as shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HighscoreService))]
public class HighscoreExample : MonoBehaviour
{
    public Button AddHighscoreButton;
    public Button LoadHighscoreButton;
    public Button ClearHighscoreButton;
    public Text HighscoreList;

    private HighscoreService highscoreService;
    /// <summary>
    /// This list is both the data and the lock object, so it is never replaced, only cleared and
    /// refilled.
    /// </summary>
    private List<HighscoreEntry> highscore = new List<HighscoreEntry>();
    /// <summary>
    /// True means the current list is already shown; false marks new data to render.
    /// </summary>
    private bool highscoreUpdated;

    private void Start()
    {
        highscoreService = GetComponent<HighscoreService>();

        if (AddHighscoreButton)
        {
            AddHighscoreButton.onClick.AddListener(OnAddButtonPressed);
        }

        if (LoadHighscoreButton)
        {
            LoadHighscoreButton.onClick.AddListener(OnGetButtonPressed);
        }

        if (ClearHighscoreButton)
        {
            ClearHighscoreButton.onClick.AddListener(OnClearButtonPressed);
        }

        highscoreService.ConnectedToSocket += OnConnected;
        highscoreService.UpdateAvailable += OnUpdateAvailable;
        highscoreService.Connect();
    }

    private void Update()
    {
        // The flag starts false, so the first frame renders only the "Highscore" header before any
        // data arrives.
        if (HighscoreList == null || highscore == null || highscoreUpdated)
        {
            return;
        }

        string result = "Highscore";
        // Reads the list under the lock that the Get callback takes while writing it.
        lock (highscore)
        {
            // The flag is set inside the lock, so a Get callback that runs later resets it to
            // false and causes another render.
            highscoreUpdated = true;
            foreach (var entry in highscore)
            {
                // For example, an entry at position 1 named "abc" with score 12 adds the line "1.
                // abc: 12".
                result += "\n" + entry.position + ". " + entry.name + ": " + entry.score;
            }
        }

        HighscoreList.text = result;
    }

    private void OnConnected()
    {
        // Only the first connection fetches automatically.
        highscoreService.ConnectedToSocket -= OnConnected;
        FetchHighscore();
    }

    private void OnClearButtonPressed()
    {
        Debug.Log("Clear button pressed");

        try
        {
            highscoreService.Clear(() =>
            {
                Debug.Log("Highscore cleared");
            });
        }
        catch (SocketNotConnectedException e)
        {
            Debug.Log("Cannot load entries. Reason: " + e.Message);
        }
    }

    private void OnUpdateAvailable(int entries)
    {
        Debug.Log("Highscore update with " + entries + " entries available.");
        // Each notification triggers a full refetch; the entry count is only logged.
        FetchHighscore();
    }

    private void OnGetButtonPressed()
    {
        Debug.Log("Get button pressed");
        FetchHighscore();
    }

    private void OnAddButtonPressed()
    {
        Debug.Log("Add button Pressed");

        try
        {
            highscoreService.Add(HighscoreEntry.CreateRandom(), () =>
            {
                Debug.Log("Entry added.");
            });
        }
        catch (SocketNotConnectedException e)
        {
            Debug.Log("Entry not added. Reason: " + e.Message);
        }
    }

    private void FetchHighscore()
    {
        try
        {
            // The callback only swaps data under the lock and clears the flag, leaving the UI work
            // to Update.
            highscoreService.Get(data => {
                Debug.Log("Received " + data.Length + " entries");

                lock(highscore)
                {
                    highscoreUpdated = false;
                    highscore.Clear();
                    highscore.AddRange(data);
                }
            });
        }
        catch (SocketNotConnectedException e)
        {
            // Before throwing, the service's Get has already started a reconnect, so a later fetch
            // may succeed.
            Debug.Log("Cannot load entries. Reason: " + e.Message);
        }
    }
}
