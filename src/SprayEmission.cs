/*
 * Switches the particle emission of sprayEmitter on, playing the spray sound, or off again; it
 * keeps no other state.
 */
using UnityEngine;

public class SprayEmission : MonoBehaviour
{
    public GameObject sprayEmitter;

    public void EnableSprayEmite()
    {
        sprayEmitter.transform.particleSystem.enableEmission = true;
        AudioManager.Instance.PlaySound(AudioManager.AudioType.S_Spray);
    }

    public void DisableSprayEmite()
    {
        sprayEmitter.transform.particleSystem.enableEmission = false;
    }
}
