/*
 * Carries level, score, health, credits and ability flags across scene loads. The first instance
 * persists. Each later copy passes its scene's gm and pc to that instance, which pushes its values
 * into them through SaveValues, and then the copy is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfoCarrier : MonoBehaviour
{
    private static InfoCarrier instance;
    public GameManager gm;
    public PlayerController pc;

    [Header("Information")]
    public int level = 0;
    public int score;
    public int health;
    public int credits;

    /// <summary>
    /// SaveValues hands this same dictionary to the player, so ability changes there show up here
    /// too.
    /// </summary>
    public Dictionary<string, bool> abilities = new Dictionary<string, bool>(){{"Reverse", false}, {"Scan", false}};

    public void SaveValues()
    {
        gm.info = this;
        gm.currentLevel = level;
        gm.score = score;
        gm.scanLevel = abilities["Scan"];
        gm.UpdateHealthUI(health);
        gm.UpdateCredits(credits);

        pc.abilities = abilities;
        pc.health = health;
        pc.credits = credits;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            instance.gm = gm;
            instance.pc = pc;
            instance.SaveValues();
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
}
