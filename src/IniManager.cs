/*
 * Reads settings.txt, an INI file, through INIParser, loading it once on the first getter call.
 * The file's location depends on the platform. Each getter reads one section and key with a
 * default. The flag getters return true only when the stored value is 1.
 */
using UnityEngine;

public class IniManager : MonoBehaviour
{
    private static string iniFileName = "settings.txt";
		private static bool initialized = false;
		private static INIParser ini;
		private static string iniPath;

		public static void loadIni()
		{
				// initialized is set only after the file opens, so an exception while loading
				// leaves it false and the next call tries again.
				if(initialized)
						return;

				ini = new INIParser();

				if ( Application.platform == RuntimePlatform.IPhonePlayer)
				{
						// On iOS, streaming assets sit under the Raw folder of the data path.
						iniPath = Application.dataPath + "/Raw/" + iniFileName;
						ini.Open(iniPath);	
				}
				else if ( Application.platform == RuntimePlatform.Android)
				{
						// On Android, streaming assets are inside the packaged archive, so they
						// are read through WWW and not by opening a file path.
						string androidPath = "jar:file://" + Application.dataPath + "!/assets/settings.txt";
						WWW reader = new WWW(androidPath);
						// This loop blocks the calling thread until the download completes.
						while (!reader.isDone)
						{
						}
						Debug.Log("Content: " + reader.text);
						ini.OpenFromString(reader.text);
				}
				else
				{
						// Other platforms read the file from the StreamingAssets folder under the
						// data path.
						iniPath = Application.dataPath + "/StreamingAssets/" + iniFileName;
						ini.Open(iniPath);
				}

				initialized = true;
		}

		public static string getValue(string sectionName, string name, string defaultValue)
		{
				if(!initialized)
						loadIni ();
				return ini.ReadValue(sectionName, name, defaultValue);
		}

		public static string highscoreURL(string defaultValue = "http://google.com")
		{
				if(!initialized)
						loadIni ();
				return ini.ReadValue("General", "highscore_url", defaultValue);
		}

		public static string gamestatusURL(string defaultValue = "http://google.com")
		{
				if(!initialized)
						loadIni ();
				return ini.ReadValue("General", "gamestatus_url", defaultValue);
		}

		public static float highscoreDuration(string defaultValue = "10")
		{
				if(!initialized)
						loadIni ();
				// Invalid text throws.
				return float.Parse(ini.ReadValue("HighScoreScene", "duration", defaultValue), System.Globalization.CultureInfo.InvariantCulture);
		}

		public static double introHighscoreDuration(float defaultValue = 5f)
		{
				if(!initialized)
						loadIni ();
				return ini.ReadValue("Intro", "intro_highscore_duration", defaultValue);
		}

		public static bool isServer()
		{
				if (!initialized)
						loadIni ();
				// For isserver, 1 means server and 0 means client, so any other value makes both
				// isServer and isClient return false.
				if (ini.ReadValue("Player Info", "isserver", 0) == 1)
						return true;
				else
						return false;
		}
		public static bool isClient()
		{
				if (!initialized)
						loadIni ();
				if (ini.ReadValue("Player Info", "isserver", 0) == 0)
						return true;
				else
						return false;
		}

		public static bool isLocal()
		{
				if (!initialized)
						loadIni ();
				// A missing islocal key reads as 2, so only an explicit 1 returns true.
				if (ini.ReadValue("Player Info", "islocal", 2) == 1)
						return true;
				else
						return false;
		}

		public static bool singleplayer()
		{
				if (!initialized)
						loadIni ();
				if (ini.ReadValue("General", "singleplayer", 0) == 1)
						return true;
				else
						return false;
		}

		public static bool usehighscore()
		{
				if (!initialized)
						loadIni ();
                
				// A missing key reads as 0, so the feature is off unless the file sets it to 1.
				if (ini.ReadValue("General", "usehighscore", 0) == 1)
						return true;
				else
						return false;
		}

		public static bool usegamestatus()
		{
				if (!initialized)
						loadIni ();
				if (ini.ReadValue("General", "usegamestatus", 0) == 1)
						return true;
				else
						return false;
		}
}
