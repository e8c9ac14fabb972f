/*
 * Plays goal and miss clips through a static facade: goalHit and goalMiss forward to the instance
 * stored in Start, so they need a SoundManager whose Start has run.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
    private static SoundManager instance;

    public AudioClip sndGoalhit;
    public AudioClip sndGoalMiss;

    AudioSource audioSource;
    
    void Start () 
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

   public static void goalHit()
   {
       instance.playGoalHitSound();
   }

    void playGoalHitSound()
    {
        audioSource.PlayOneShot(sndGoalhit);
    }

    public static void goalMiss()
    {
        instance.playGoalMissSound();
    }

    void playGoalMissSound()
    {
        audioSource.PlayOneShot(sndGoalMiss);
    }
}
