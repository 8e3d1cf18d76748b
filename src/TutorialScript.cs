/*
 * Keeps one persistent object holding health and experience, shows both as on-screen labels, and
 * saves or loads them as JSON in playerInfo.dat under the persistent data path.
 */
using UnityEngine;
using System;
using System.IO;

public class TutorialScript : MonoBehaviour
{

    public static TutorialScript control;
    public float health;
    public float experience;


    private void Awake() 
    {
        // The first instance becomes control; any later instance on a different object destroys
        // its own game object.
        if (control == null)
        {
            control = this;
        } else if (control != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }


    private void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 100, 30), "Health: " + health);
        GUI.Label(new Rect(10, 40, 150, 30), "Experience: " + experience); 
    }


    public void Save()
    {
        PlayerData data = new PlayerData();
        data.health = health;
        data.experience = experience;
        File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(data));
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            PlayerData data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat"));
            // Fields are overwritten only when the file exists and parses to a non-null object.
            if (data != null)
            {
                health = data.health;
                experience = data.experience;
            }
        }
    }
}


[Serializable]
class PlayerData
{
    public float health;
    public float experience;
}
