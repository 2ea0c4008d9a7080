/*
 * Drives the CameraShake on the same object from combo events and stops the shake once 2600 ms
 * pass without a new SetCombo. Start publishes the instance through the static Instanse.
 */
namespace Assets.Game.Enviroments
{
using System;
using UnityEngine;
public class Modifier : MonoBehaviour
{
    public static Modifier Instanse;
    private DateTime _lastModifierChanged;
    private CameraShake _shaker;
    public bool ResetPositionOnStop;

    /// <summary>
    /// UnityEngine.Start is called before the first frame update
    /// </summary>
    private void Start()
    {
        Instanse = this;
        if (this._shaker == null)
        {
            this._shaker = base.gameObject.GetComponent<CameraShake>();
        }

        this._lastModifierChanged = DateTime.Now;
    }

    private void Update()
    {
        // Once the 2600 ms idle limit is passed, Stop runs on every frame, not once. With
        // ResetPositionOnStop set, that pins localPosition to zero on each frame until the next
        // combo.
        if ((DateTime.Now - this._lastModifierChanged).TotalMilliseconds > 2600)
        {
            this.Stop();
        }
    }

    public void Stop()
    {
        this._shaker.Stop();
        if (ResetPositionOnStop)
        {
            base.gameObject.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Restarts the idle timer, so shaking continues as long as combos arrive less than 2600 ms
    /// apart.
    /// </summary>
    public void SetCombo(int comboIndex)
    {
        this._shaker.Shake(comboIndex);
        this._lastModifierChanged = DateTime.Now;
    }
}
}
