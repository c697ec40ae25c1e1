/*
 * Plays a persistent Spine explosion each time the object is enabled, copying the BoomHolder
 * object's pose every frame; the animation's "middle" event restarts gameplay with its intro and
 * the "end" event disables the object.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Event = Spine.Event;

public class Boom : MonoBehaviour {

    [SerializeField] SkeletonAnimation boom;
    [SerializeField] AudioSource boomSound;

    void Awake()
    {
        DontDestroyOnLoad(this);
        // Subscribed once in Awake, so the handler stays attached across disable and enable
        // cycles.
        boom.state.Event += HandleEvent;
    }

    void Update () {
        transform.position = GameObject.Find("BoomHolder").transform.position;
        transform.rotation = GameObject.Find("BoomHolder").transform.rotation;
    }

    void OnEnable()
    {
        boom.AnimationState.ClearTracks();
        boom.AnimationState.AddAnimation(0, "appear_planet", false, 0f);
        boomSound.Play();
    }

    void HandleEvent(TrackEntry trackEntry, Event e)
    {
        if (e.Data.Name == "middle")
        {
            Gameplay.Instance.RestartWithIntro();
        }
        else if (e.Data.Name == "end")
        {
            gameObject.SetActive(false);
        }


    }

}
