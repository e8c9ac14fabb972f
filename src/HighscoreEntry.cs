/*
 * A record for one highscore entry, serialized to JSON for the server; the constructor stamps the
 * local creation time.
 */
using System;
using System.IO;

public class HighscoreEntry
{
    public string name;
    public int player;
    public int score;
    public int position;
    public DateTime time;

    public HighscoreEntry()
    {
        time = DateTime.Now;
    }

    public static HighscoreEntry CreateRandom()
    {
        System.Random r = new System.Random();

        return new HighscoreEntry
        {
            name = Path.GetRandomFileName().Replace(".", string.Empty).Substring(0, r.Next(6, 10)),
            score = r.Next(1, 50),
            player = r.Next(1, 4)
        };
    }
}
