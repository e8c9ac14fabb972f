/*
 * Keeps a single GameControl across scene loads: the first instance is stored in control and
 * survives loading, and any later one destroys its own object. OnGUI draws health and experience
 * as labels.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{
	public static GameControl control;
	public float health;
	public float experience;


	void Awake()
	{
		if(control == null)
		{
			DontDestroyOnLoad(gameObject);
			control = this;
		}
		else if(control != this)
		{
			Destroy(gameObject);
		}
	}

	void OnGUI()
	{
		GUI.Label(new Rect(10,10,100,30),"Health"+health);
		GUI.Label(new Rect(10,40,150,30),"Experience"+experience);

	}
	public void Save()
	{
		FileStream file = File.Open(Application.persistentDataPath + "/playerinfo.dat", FileMode.OpenOrCreate);
		PlayerData data = new PlayerData();
		file.Close();
	}
}

[Serializable]
class PlayerData
{
	public int[] ID;
	public string[] name;
}
