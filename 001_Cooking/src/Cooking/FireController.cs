using Cyletix;
using UnityEngine;
using DG.Tweening;
using Cooking.Audio;
using FMOD.Studio;

namespace Cooking{
public class FireController : MonoBehaviour{
    public float temperature;
    public GameObject fire;
    public float onTemperature = 200;
    public BoltController bolt;
    public bool isOn;
    protected EventInstance fireAudio;


    // Start is called before the first frame update
    void Start(){
        // Silent applies the initial state without the turn-off sound.
        SetFire(isOn, true);
        // The knob drives the flame; ToggleFire changes the flame without moving the knob.
        bolt.isOn.onChange += (on, _) => {
            SetFire(on);
        };
    }

    public void ToggleFire(){
        SetFire(!isOn);
    }
    public void SetFire(bool on, bool silent = false){
        if (on)
        {
            temperature = onTemperature;
            // A fire already on has its sound replaced, so the old one is stopped first.
            fireAudio.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            fireAudio = AudioManager.Play(FMODConstants.Events.Frying.FireOn, transform);
            fire.SetActive(true);
        }
        else
        {
            temperature = 0;
            // The flame and off sound lag the fire-on sound's fade by 0.12 seconds; temperature
            // drops at once. A fire turned on again meanwhile keeps its flame.
            fireAudio.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            Timer.Register(.12f, () => {
                if(isOn) return;
                if(!silent){
                    AudioManager.Play(FMODConstants.Events.Frying.FireOff, transform);
                }
                fire.SetActive(false);
            });
        }
        isOn = on;
        this.Watch("Fire", $"{(isOn ? "On" : "Off")}, {temperature}°C");
    }
    void OnDestroy()  => fireAudio.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
}
}
